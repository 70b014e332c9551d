/*
 * Edits a theme's named constants in a grid. SetDataGridValues turns a ThemeConstant dictionary
 * into Constant rows bound through a BindingSource, and the grid auto-generates one column per
 * Constant property. StoreDataGridValues later clears the same dictionary and refills it with the
 * rows that have a name, a unique key and a valid constant expression. While a cell is being
 * edited, validation only sets error text and never blocks the edit. IsDirty becomes true when an
 * edit ends or rows are added or removed, and is cleared after a full rebind.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Rdl.Themes;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ThemeEditor
{
    internal sealed partial class ConstantsEditor : UserControl
    {

        public bool IsDirty { get; private set; }

        private IExpressionEvaluatorService? _expressionEvaluator;
        private readonly IServiceProvider _serviceProvider;

        /// <summary>
        /// Fetched from the service provider on first use and cached. If no evaluator is offered it
        /// stays null, the lookup repeats on each access, and the checks below accept any
        /// expression that parses.
        /// </summary>
        private IExpressionEvaluatorService? ExpressionEvaluator
        {
            get
            {
                if (_expressionEvaluator == null && _serviceProvider != null)
                    _expressionEvaluator = (IExpressionEvaluatorService)_serviceProvider.GetService(typeof(IExpressionEvaluatorService));
                return _expressionEvaluator;
            }
        }

        public ConstantsEditor(IServiceProvider serviceProvider)
        {
            _serviceProvider = serviceProvider;
            InitializeComponent();
            // Attached after InitializeComponent because the grid is created there.
            this.dataGridView.EditingControlShowing += DataGridViewOnEditingControlShowing;
            this.dataGridView.CellValidating += DataGridViewOnCellValidating;

            this.dataGridView.AutoGenerateColumns = true;

            this.dataGridView.ColumnAdded += DataGridViewOnColumnAdded;
            this.dataGridView.DataBindingComplete += this.DataGridViewOnDataBindingComplete;
        }

        /// <summary>
        /// Any parse failure counts as not constant.
        /// </summary>
        private static bool IsConstantExpression(string value)
        {
            try
            {
                return ExpressionInfo.FromString(value).IsConstant;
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
                var expr = ExpressionInfo.FromString(value);
                return this.ExpressionEvaluator == null || this.ExpressionEvaluator.IsValid(expr);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Case-sensitive match against every other committed row's name. With rows "A" and "B",
        /// typing "A" into row 1 fails because row 0 already holds "A".
        /// </summary>
        private bool IsUniqueName(string name, int rowIndex)
        {
            var rows = from row
                    in this.dataGridView.Rows.Cast<DataGridViewRow>()
                       where !row.IsNewRow && row.Index != rowIndex && row.Cells[NameColumn].Value != null
                       select row.Cells[NameColumn].Value.ToString();
            return !rows.ToList()
                .Contains(name);
        }

        /// <summary>
        /// The pattern is anchored only at the end, so a name passes when it ends in one or more
        /// word characters. "my-const" passes, while "" and "a " fail.
        /// </summary>
        private static bool IsValidIdentifier(string name)
        {
            var identifier = new System.Text.RegularExpressions.Regex(@"\w+$",
                System.Text.RegularExpressions.RegexOptions.Compiled
                | System.Text.RegularExpressions.RegexOptions.Singleline
                | System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            return identifier.IsMatch(name);
        }

        /// <summary>
        /// Applies the same three checks the cell validation applies, so invalid rows that were
        /// kept during editing are filtered out on save.
        /// </summary>
        private bool IsValidRecord(ThemeConstant themeConstant)
        {
            return IsValidIdentifier(themeConstant.Key) &&
                (ExpressionEvaluator == null || ExpressionEvaluator.IsValid(themeConstant.Value)) &&
                themeConstant.Value.IsConstant;
        }

        public void ResetIsDirtyState()
        {
            IsDirty = false;
        }

        /// <summary>
        /// Clearing DataSource first forces a full rebind, which raises a Reset binding-complete
        /// and so clears IsDirty. The last generated column is set to Fill so it takes the
        /// remaining width.
        /// </summary>
        public void SetDataGridValues(Dictionary<string, ThemeConstant> dictionary)
        {
            this.dataGridView.DataSource = null;
            dataGridView.DataSource = new BindingSource(dictionary.Select(pair => new Constant(pair.Value)).ToList(), string.Empty);
            this.dataGridView.Columns.Cast<DataGridViewColumn>().Last().AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
        }

        public void StoreDataGridValues(Dictionary<string, ThemeConstant> dictionary)
        {
            // Leaves the dictionary untouched when the grid was never bound by SetDataGridValues.
            if (!(this.dataGridView.DataSource is BindingSource bindingSource))
                return;

            var values = bindingSource.DataSource as IEnumerable<Constant>;

            if (values == null)
                return;

            dictionary.Clear();
            
            
            // Rows with an empty name are dropped. On a duplicate key the first row wins: rows
            // "a"=1 and "a"=2 store only "a"=1. Rows that fail IsValidRecord are skipped silently.
            foreach (ThemeConstant constant in values.Where(c =>!string.IsNullOrEmpty(c.Name)).Select(c=>new ThemeConstant(c.Name,c.Value,c.Description)))
            {
                if (!dictionary.ContainsKey(constant.Key) && this.IsValidRecord(constant))
                {
                    dictionary.Add(constant.Key, constant);
                }
            }
        }

        /// <summary>
        /// Binding adds rows, and that sets IsDirty; clearing it after a Reset keeps a freshly
        /// loaded grid clean.
        /// </summary>
        private void DataGridViewOnDataBindingComplete(object? sender, DataGridViewBindingCompleteEventArgs e)
        {
            if (e.ListChangedType == System.ComponentModel.ListChangedType.Reset)
                ResetIsDirtyState();
        }

        private const string NameColumn = "Name";
        private const string ValueColumn = "Value";
        private const string DescriptionColumn = "Description";

        /// <summary>
        /// Only the header text is localized; the column Name keeps the property name, which
        /// lookups by NameColumn rely on.
        /// </summary>
        private static void DataGridViewOnColumnAdded(object? sender, DataGridViewColumnEventArgs e)
        {

            if (e.Column.HeaderText == NameColumn)
            {
                e.Column.HeaderText = ThemeEditorResources.ConstantsEditor_Name;
            }
            else if (e.Column.HeaderText == ValueColumn)
            {
                e.Column.HeaderText = ThemeEditorResources.ConstantsEditor_Value;
            }
            else if (e.Column.HeaderText == DescriptionColumn)
            {
                e.Column.HeaderText = ThemeEditorResources.ConstantsEditor_Description;
            }
        }

        private void DataGridViewOnEditingControlShowing(object? sender, DataGridViewEditingControlShowingEventArgs e)
        {
            // Removing the handler before adding it keeps a reused editing control from receiving
            // it twice.
            e.Control.PreviewKeyDown -= this.OnPreviewKeyDown;
            e.Control.PreviewKeyDown += this.OnPreviewKeyDown;
        }

        private void OnPreviewKeyDown(object? sender, PreviewKeyDownEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Escape:
                    // Cancelling before ending the edit restores the cell's previous value instead
                    // of committing the typed text.
                    this.dataGridView.CancelEdit();
                    this.dataGridView.EndEdit();
                    break;
            }
        }

        internal bool PerformIsValidIdentifier(string name)
        {
            return IsValidIdentifier(name);
        }

        internal DataGridView DataGridView => this.dataGridView;

        /// <summary>
        /// Validation also fires when the cell is only being left, so cells not in edit mode are
        /// skipped. Failures only set ErrorText and args.Cancel is never set, so the typed value is
        /// still committed.
        /// </summary>
        private void DataGridViewOnCellValidating(object sender, DataGridViewCellValidatingEventArgs args)
        {
            if(!this.dataGridView.IsCurrentCellInEditMode)
                return;
            
            var columnName = this.dataGridView.Columns[args.ColumnIndex].Name;
            var formattedValue = args.FormattedValue.ToString();
            switch (columnName)
            {
                case NameColumn:
                {
                    if (!IsValidIdentifier(formattedValue))
                        this.dataGridView.CurrentCell.ErrorText = ThemeEditorResources.NotValidName;
                    else if (!IsUniqueName(formattedValue, args.RowIndex))
                        this.dataGridView.CurrentCell.ErrorText = ThemeEditorResources.NotUniqueName;
                    else
                        this.dataGridView.CurrentCell.ErrorText = string.Empty;

                    break;
                }
                case ValueColumn:
                {
                    if (!IsValidExpression(formattedValue))
                        this.dataGridView.CurrentCell.ErrorText = ThemeEditorResources.NotValidExpressionValue;
                    else if (!IsConstantExpression(formattedValue))
                        this.dataGridView.CurrentCell.ErrorText = ThemeEditorResources.NotConstantExpressionValue;
                    else
                        this.dataGridView.CurrentCell.ErrorText = string.Empty;

                    break;
                }
            }
            // Editing another column of a row that has no name flags that row's name cell.
            var cell = this.dataGridView.Rows[args.RowIndex].Cells[NameColumn];
            if (columnName != NameColumn && (cell.Value == null || string.IsNullOrEmpty(cell.Value.ToString())))
                cell.ErrorText = ThemeEditorResources.NotValidName;
        }

        private void OnCellEndEdit(object? sender, DataGridViewCellEventArgs e)
        {
            IsDirty = true;
        }

        private void OnRowsAdded(object? sender, DataGridViewRowsAddedEventArgs e)
        {
            IsDirty = true;
        }

        private void OnRowsRemoved(object? sender, DataGridViewRowsRemovedEventArgs e)
        {
            IsDirty = true;
        }

        private void OnDataError(object? sender, DataGridViewDataErrorEventArgs e)
        {
            // Grid data errors are rethrown rather than handled here.
            throw e.Exception;
        }

        /// <summary>
        /// Mutable row model for the grid. Its parameterless constructor lets the binding create a
        /// new row when the user adds one.
        /// </summary>
        internal sealed class Constant
        {
            public Constant()
            {
            }

            public Constant(ThemeConstant constant)
            {
                this.Name = constant.Key;
                // The expression is cast to its string form so the grid shows and edits it as
                // text.
                this.Value = (string)constant.Value;
                this.Description = constant.Description;
            }


            public string? Name { get; set; }
            public string? Value { get; set; }
            public string? Description { get; set; }
        }
    }
}
