/*
 * Shows a theme's constants as editable rows in a DataGridView, checks Name and Value cells while
 * the user edits them, and writes the rows back into a ThemeConstant dictionary. SetDataGridValues
 * binds a list of Constant rows, and the grid builds its columns from that type's properties.
 * Edits and added or removed rows set IsDirty, and a full rebind clears it. StoreDataGridValues
 * clears the target dictionary and refills it only with rows that pass the identifier, evaluator
 * and constant checks. The expression evaluator is fetched lazily from the service provider, and
 * its check is skipped when the service is unavailable.
 */
namespace GrapeCity.QuaveRen.Viewer.Win.Controls.ThemeEditor
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;
    using QuaveRen.Expressions;
    using Properties;
    using GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes;

    /// <summary>
    /// Grid editor for the constants of a theme.
    /// </summary>
    internal sealed partial class ConstantsEditor : UserControl
    {
        #region static fields

        private const string NameColumn = "Name";
        private const string ValueColumn = "Value";
        private const string DescriptionColumn = "Description";

        #endregion
        #region fields
        /// <summary>
        /// Filled on first use by ExpressionEvaluator.
        /// </summary>
        private IExpressionEvaluatorService _expressionEvaluator;
        private readonly IServiceProvider _serviceProvider;
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="ConstantsEditor"/> class.
        /// </summary>
        /// <param name="serviceProvider">The service provider used to get the expression evaluator.</param>
        public ConstantsEditor(IServiceProvider serviceProvider)
        {
            _serviceProvider = serviceProvider;
            InitializeComponent();

            dataGridView.EditingControlShowing += DataGridViewOnEditingControlShowing;
            dataGridView.CellValidating +=DataGridViewOnCellValidating;
            // Columns come from Constant's properties, and each one raises ColumnAdded, where its
            // header is localized.
            dataGridView.AutoGenerateColumns = true;
            dataGridView.ColumnAdded += DataGridViewOnColumnAdded;
            dataGridView.DataBindingComplete += DataGridViewOnDataBindingComplete;
        }

        /// <summary>
        /// When the provider is null or lacks the service, the field stays null and the lookup is
        /// repeated on every access; callers treat null as "accept any parsed expression".
        /// </summary>
        private IExpressionEvaluatorService ExpressionEvaluator => _expressionEvaluator ??= (IExpressionEvaluatorService)_serviceProvider?.GetService(typeof(IExpressionEvaluatorService));

        /// <summary>
        /// A parse failure counts as not constant, so validation only sets error text instead of
        /// throwing.
        /// </summary>
        private static bool IsConstantExpression(string value)
        {
            try
            {
                var expression = Enterprise.Data.Expressions.ExpressionInfo.FromString(value);
                return expression.IsConstant;
            }
            catch
            {
                return false;
            }
        }

        private bool IsValidExpression(string value)
        {
            try
            {
                var expressionToValidate = Enterprise.Data.Expressions.ExpressionInfo.FromString(value);

                // Without an evaluator, parsing alone decides validity.
                return ExpressionEvaluator == null || ExpressionEvaluator.IsValid(expressionToValidate);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Compares the text with every other committed row's name, skipping the new-row
        /// placeholder and empty names. The comparison is case-sensitive; with rows "A" and "B",
        /// renaming row 1 to "A" returns false, while renaming it to "a" returns true.
        /// </summary>
        private bool IsUniqueName(string name, int rowIndex)
        {
            return
                !dataGridView.Rows.Cast<DataGridViewRow>().Where(row => row.Index != rowIndex && !row.IsNewRow&&row.Cells[NameColumn].Value!=null)
                        .Select(row => row.Cells[NameColumn].Value.ToString()).ToList().Contains(name);
        }

        private static bool IsValidIdentifier(string name)
        {
            // Requires one or more word characters up to the very end: "Max_1" passes, but "max
            // value" and "" fail.
            var rgx = new Regex(@"^\w+\z", RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.Singleline);
            return rgx.IsMatch(name);
        }

        private bool IsValidRecord(ThemeConstant themeConstant)
        {
            // Repeats the cell checks when the data is stored, because cell validation only sets
            // ErrorText and never blocks leaving an invalid cell.
            return IsValidIdentifier(themeConstant.Key) && (ExpressionEvaluator == null || ExpressionEvaluator.IsValid(themeConstant.Value)) && themeConstant.Value.IsConstant;
        }

        /// <summary>
        /// Gets a value indicating whether the user has changed anything within the viewer
        /// </summary>
        public bool IsDirty { get; private set; }

        public void ResetIsDirtyState()
        {
            IsDirty = false;
        }

        /// <summary>
        /// Set the values in the UI so they match the values provided by the theme
        /// </summary>
        public void SetDataGridValues(Dictionary<string, ThemeConstant> dictionary)
        {
            // Clearing the source first makes the grid rebind from scratch, which raises the Reset
            // completion that clears IsDirty.
            dataGridView.DataSource = null;
            // An empty data member binds the list itself; new rows are created through Constant's
            // parameterless constructor.
            dataGridView.DataSource =
                new BindingSource(
                    dictionary.Select(
                        pair => new Constant(pair.Value)).ToList(), string.Empty);

            // The last generated column stretches to take the remaining width of the grid.
            dataGridView.Columns.Cast<DataGridViewColumn>().Last().AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
        }

        /// <summary>
        /// Write the UI back into the theme. Totally overwriting the existing data
        /// </summary>
        public void StoreDataGridValues(Dictionary<string, ThemeConstant> dictionary)
        {
            // If the grid was never bound by SetDataGridValues, the method returns and the
            // dictionary keeps its contents.
            if (!(dataGridView.DataSource is BindingSource binding))
            {
                return;
            }

            if (!(binding.DataSource is IEnumerable<Constant> constants))
            {
                return;
            }

            // The dictionary is cleared before it is refilled. Rows with empty names are dropped,
            // the first row with a given name wins, and invalid rows are silently skipped. For
            // example, rows "a"=1, "a"=2 and an unnamed row store only a→1.
            dictionary.Clear();
            foreach (var themeConstant in
                constants
                    .Where(c => !string.IsNullOrEmpty(c.Name))
                    .Select(c => new ThemeConstant(c.Name, c.Value, c.Description)))
            {
                if(dictionary.ContainsKey(themeConstant.Key)) continue;
                if(!IsValidRecord(themeConstant)) continue;

                dictionary.Add(themeConstant.Key, themeConstant);
            }
        }

        private void DataGridViewOnDataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
        {
            // Only a full rebind counts as loading, so the RowsAdded events raised while the list
            // is loaded do not leave the editor dirty.
            if (e.ListChangedType == System.ComponentModel.ListChangedType.Reset)
            {
                ResetIsDirtyState();
            }
        }

        /// <summary>
        /// Each header is still the property name at this point, so it is matched once and replaced
        /// with its localized text.
        /// </summary>
        private static void DataGridViewOnColumnAdded(object sender, DataGridViewColumnEventArgs e)
        {
            if (e.Column.HeaderText == NameColumn)
            {
                e.Column.HeaderText = ThemeEditorResources.ConstantsEditor_Name;
            }
            if (e.Column.HeaderText == ValueColumn)
            {
                e.Column.HeaderText = ThemeEditorResources.ConstantsEditor_Value;
            }
            if (e.Column.HeaderText == DescriptionColumn)
            {
                e.Column.HeaderText = ThemeEditorResources.ConstantsEditor_Description;
            }
        }

        private void DataGridViewOnEditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            // Editing controls can be reused across edits, so the handler is removed before it is
            // added again to keep it from stacking.
            e.Control.PreviewKeyDown -= OnPreviewKeyDown;
            e.Control.PreviewKeyDown += OnPreviewKeyDown;
        }

        private void OnPreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // Escape discards the typed text and leaves edit mode in one step.
            if (e.KeyCode == Keys.Escape)
            {
                dataGridView.CancelEdit();
                dataGridView.EndEdit();
            }
        }

        internal bool PerformIsValidIdentifier(string name)
        {
            return IsValidIdentifier(name);
        }

        internal DataGridView DataGridView => dataGridView;

        private void DataGridViewOnCellValidating(object sender, DataGridViewCellValidatingEventArgs args)
        {
            // Only cells the user is actually editing are checked; moving through cells without
            // editing them skips validation.
            if (!dataGridView.IsCurrentCellInEditMode)
            {
                return;
            }

            var colName = dataGridView.Columns[args.ColumnIndex].Name;
            var formattedValue = args.FormattedValue.ToString();
            // Only the Name and Value columns are checked, and Description is accepted as typed.
            // Errors only show an icon on the cell, because args.Cancel is never set.
            switch (colName)
            {
                case NameColumn:
                    if (!IsValidIdentifier(formattedValue))
                    {
                        dataGridView.CurrentCell.ErrorText = ThemeEditorResources.NotValidName;
                    }
                    else
                    {
                        if (!IsUniqueName(formattedValue, args.RowIndex))
                        {
                            dataGridView.CurrentCell.ErrorText = ThemeEditorResources.NotUniqueName;
                        }
                        else
                        {
                            dataGridView.CurrentCell.ErrorText = string.Empty;
                        }
                    }
                    break;
                case ValueColumn:
                    if (!IsValidExpression(formattedValue))
                    {
                        dataGridView.CurrentCell.ErrorText = ThemeEditorResources.NotValidExpressionValue;
                    }
                    else
                    {
                        if (!IsConstantExpression(formattedValue))
                        {
                            dataGridView.CurrentCell.ErrorText = ThemeEditorResources.NotConstantExpressionValue;
                        }
                        else
                        {
                            dataGridView.CurrentCell.ErrorText = string.Empty;
                        }
                    }
                    break;
            }

            // Editing Value or Description on a row that has no name flags the row's Name cell.
            // That mark is replaced when the Name cell itself is next validated.
            var nameCell = dataGridView.Rows[args.RowIndex].Cells[NameColumn];
            if (colName != NameColumn)
            {
                if (nameCell.Value == null || string.IsNullOrEmpty(nameCell.Value.ToString()))
                {
                    nameCell.ErrorText = ThemeEditorResources.NotValidName;
                }
            }
        }

        private void OnCellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            // Any finished edit marks the editor dirty, even when the value did not change.
            IsDirty = true;
        }

        private void OnRowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            IsDirty = true;
        }
        private void OnRowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
        {
            IsDirty = true;
        }

        private void OnDataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // Throws the grid's data error instead of letting the grid show its default error
            // dialog.
            throw e.Exception;
        }

        /// <summary>
        /// Row model for the grid. Its parameterless constructor lets the binding create rows the
        /// user adds.
        /// </summary>
        internal sealed class Constant
        {
            public Constant()
            {
            }

            public Constant(ThemeConstant constant)
            {
                Name = constant.Key;
                // The cast turns the stored constant's value into the text shown and edited in the
                // Value column.
                Value = (string)constant.Value;
                Description = constant.Description;
            }

            public string Name { get; set; }

            public string Value { get; set; }

            public string Description { get; set; }
        }
    }
}
