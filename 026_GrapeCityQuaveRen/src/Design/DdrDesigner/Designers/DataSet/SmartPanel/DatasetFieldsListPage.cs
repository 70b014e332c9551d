/*
 * Shows the data set's fields in a four-column list (type marker, name, "::" delimiter, value)
 * with a toolbar for adding and deleting, plus name and value editors below it. The list is
 * rebuilt from Designer.Fields whenever fields are loaded, added or removed, or an editor value
 * changes, and the previous selection is restored by index. Each selection change rebinds both
 * editors to the selected field's designer; with nothing selected they get an empty placeholder
 * and are disabled. Name edits are checked for emptiness and for case-insensitive duplicates, and
 * an invalid name disables the list. Layout runs once per layout pass, and _cachedSize records
 * that it has run.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DataWindowControls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;
using FieldCollection = GrapeCity.QuaveRen.PageReportModel.FieldCollection;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSet.SmartPanel
{
    using BorderStyle = System.Windows.Forms.BorderStyle;
    using TextBox = System.Windows.Forms.TextBox;
    internal sealed class DatasetFieldsListPage : DataSetBasePageWithSchemaUpdate, INonSortableCollectionWithAddEditor, ILayoutElement
    {
        /// <summary>
        /// Displayed in the third column of every row and measured to size that column.
        /// </summary>
        private const string Delimiter = "::";

        #region Fields
        private CollectionToolbar _toolbar;
        private ListViewEx _fieldsListView;
        private AssociatedControlGroup _fieldsListGroup;
        private TypedValueEditor _nameEditor;
        private TypedValueEditor _valueEditor;
        /// <summary>
        /// False until the child controls exist; DoLayout does nothing while false.
        /// </summary>
        private bool _initialized;
        /// <summary>
        /// Set during Delete so the rebuild does not restore the removed row's selection.
        /// </summary>
        private bool _deleteInProcess;
        /// <summary>
        /// Empty means layout still has to run; OnLayout clears it on each pass.
        /// </summary>
        private Size _cachedSize = Size.Empty;
        /// <summary>
        /// Memoized delimiter measurement; Size.Empty means not yet measured.
        /// </summary>
        private Size _delimiterSize = Size.Empty;
        #endregion

        #region Constructors
        public DatasetFieldsListPage(IServiceProvider serviceProvider, IDataSet dataSet)
            : base(serviceProvider, dataSet, "Fields_Panel")
        {
            // InitializeComponents must run first, because it creates the list view that
            // InitializeListViewControl fills.
            InitializeComponents();
            InitializeListViewControl();
        }
        #endregion

        #region Methods

        /// <summary>
        /// Replaces the designer's fields with wrappers for the given ones. When called off the UI
        /// thread, the list refresh is queued with BeginInvoke and runs later, not before this
        /// method returns.
        /// </summary>
        public void LoadFields(FieldCollection fields)
        {
            if (this.Designer.Fields.Count > 0)
                this.Designer.Fields.ClearWithNotify();
            if (fields.Count > 0)
                this.Designer.Fields.AddRangeWithNotify(fields.Cast<Field>().Select(f => new DataSetDesigner.DesignField(f)));

            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(InitializeListViewControl));
                return;
            }

            InitializeListViewControl();
        }

        /// <summary>
        /// Remembers the first selected index, rebuilds every row, then reselects with the index
        /// clamped. For example, if row 4 of 5 was selected and one field disappeared, the four
        /// remaining rows get row 3 selected. Rows follow Designer.Fields order, which
        /// SelectedField and Delete rely on.
        /// </summary>
        private void InitializeListViewControl()
        {
            var index = -1;
            if (_fieldsListView.SelectedIndices.Count > 0 && !_deleteInProcess)
                index = _fieldsListView.SelectedIndices[0];
            _fieldsListView.Items.Clear();
            foreach (DataSetDesigner.DesignFieldDesigner df in Designer.Fields)
            {
                // "@" marks a calculated field; every other field type shows "==".
                var fType = df.Component.FieldType == DataSetDesigner.FieldType.CalculatedField ? "@" : "==";
                var item = new ListViewItem(new[] { fType, df.Name, Delimiter, df.Value.ToString() });
                _fieldsListView.Items.Add(item);
            }
            if (index > -1 && _fieldsListView.Items.Count > 0) {
                if (index >= _fieldsListView.Items.Count)
                    index = _fieldsListView.Items.Count - 1;
                _fieldsListView.Items[index].Selected = true;
            }
        }

        /// <summary>
        /// Maps the first selected row to the designer field at the same index; null when nothing
        /// is selected or there are no fields.
        /// </summary>
        private DataSetDesigner.DesignFieldDesigner SelectedField
        {
            get
            {
                if (_fieldsListView.SelectedIndices == null ||
                    _fieldsListView.SelectedIndices.Count == 0)
                    return null;
                var index = _fieldsListView.SelectedIndices[0];
                if (Designer.Fields.Count == 0 ||
                    index > Designer.Fields.Count)
                    return null;
                if (index == -1 && Designer.Fields.Count > 0)
                    return Designer.Fields[0];
                return Designer.Fields[index];
            }
        }

        private void InitializeComponents()
        {
            _initialized = false;
            // toolbar
            _toolbar = new CollectionToolbar(this, DataSetSmartPanel.DataSetFields, ServiceProvider);
            // list
            _fieldsListView = new ListViewEx(ServiceProvider);
            // Column order must match the four sub-items built in InitializeListViewControl.
            _fieldsListView.Columns.Clear();
            _fieldsListView.Columns.Add(DataSetSmartPanel.Type);
            _fieldsListView.Columns.Add(DataSetSmartPanel.Name);
            _fieldsListView.Columns.Add(DataSetSmartPanel.Delimiter);
            _fieldsListView.Columns.Add(DataSetSmartPanel.Value);
            _fieldsListView.SelectedIndexChanged += (sender, e) => OnItemChanged();
            _fieldsListGroup = new AssociatedControlGroup(_toolbar, _fieldsListView, ServiceProvider);
            _fieldsListGroup.BorderStyle = BorderStyle.FixedSingle;
            // textboxes
            DataSetDesigner.DesignFieldDesigner withPropertiesObject = new DataSetDesigner.DesignFieldDesigner();
            _nameEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove,
                CommonSmartPanel.Name, withPropertiesObject, "Name");
            _valueEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove,
                ChartDataSmartPanel.Value, withPropertiesObject, "Value");
            // Hooked on the inner edit control so the name is checked on every keystroke as well
            // as on validation.
            _nameEditor.EditControl.Control.TextChanged += _nameEditor_TextChanged;
            _nameEditor.EditControl.Control.Validating += OnNameValidating;
            //Updating UI
            _nameEditor.ValueChanged += (sender, e) => UpdateUI();
            _valueEditor.ValueChanged += (sender, e) => UpdateUI();
            //Controls
            Controls.Clear();
            Controls.Add(_fieldsListGroup);
            Controls.Add(_nameEditor);
            Controls.Add(_valueEditor);
            // Set only after the controls are added; OnItemChanged then disables the editors,
            // since nothing is selected yet.
            _initialized = true;
            OnItemChanged();
        }

        /// <summary>
        /// While the typed name is invalid the list is disabled, so selection cannot move away from
        /// the field being renamed.
        /// </summary>
        private void _nameEditor_TextChanged(object sender, EventArgs e)
        {
            if (SelectedField == null)
                return;
            var textBox = sender as TextBox;
            if (textBox == null)
                return;
            _fieldsListView.Enabled = ValidateFieldName(textBox.Text);
        }

        /// <summary>
        /// Cancelling keeps focus in the name box until the name is valid.
        /// </summary>
        private void OnNameValidating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (SelectedField == null)
                return;
            var textBox = sender as TextBox;
            if (textBox == null)
                return;
            e.Cancel = !ValidateFieldName(textBox.Text);
        }

        /// <summary>
        /// Rejects an empty name, then any name equal to another field's name under a
        /// culture-aware, case-insensitive comparison; for example "Amount" is rejected when
        /// "amount" exists. On success it clears the message on the name box.
        /// </summary>
        private bool ValidateFieldName(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                ShowErrorMessage(DataSetSmartPanel.DataSetFieldNameCouldNotBeEmpty);
                return false;
            }
            if (Designer.Fields.Where(x => x != SelectedField)
                .Any(x => string.Compare(x.Name, name, true, System.Globalization.CultureInfo.CurrentCulture) == 0))
            {
                ShowErrorMessage(DataSetSmartPanel.DataSetFieldNameDuplicate);
                return false;
            }

            UserMessageProvider.SetMessage(new UserMessage(MessageKind.None, string.Empty, _nameEditor.EditControl.Control, true));
            return true;
        }

        private void UpdateUI()
        {
            // Skips the rebuild while the page is being disposed.
            if (this.Disposing) { return; }
            InitializeListViewControl();
        }
        #endregion

        #region Events
        /// <summary>
        /// Updates the editors before raising ItemChanged, so handlers see the new binding.
        /// </summary>
        private void OnItemChanged()
        {
            SetChildEnabledState();
            ItemChanged?.Invoke(this, new EventArgs());
        }

        private void SetChildEnabledState()
        {
            // Without a selection, the editors are bound to a fresh empty designer and disabled.
            bool enabled = SelectedField != null;
            object selectedField = enabled ? SelectedField : new DataSetDesigner.DesignFieldDesigner();
            SuspendLayout();
            this._nameEditor.Enabled = this._valueEditor.Enabled = enabled;
            this._nameEditor.ComponentProperty = ComponentProperty.Create(selectedField, "Name");
            this._valueEditor.ComponentProperty = ComponentProperty.Create(selectedField, "Value");
            ResumeLayout();
        }
        #endregion

        #region Help Methods
        /// <summary>
        /// The error is posted synchronously on the provider's thread, and only when the provider
        /// is a live Control with a handle and this page is active; otherwise it is dropped.
        /// </summary>
        private void ShowErrorMessage(string message)
        {
            var errorMessage = new UserMessage(MessageKind.Error, message, _nameEditor.EditControl.Control, true);
            var control = UserMessageProvider as Control;
            if (control != null && control.IsHandleCreated && !control.IsDisposed && IsActive)
            {
                control.Invoke(new MethodInvoker(() =>
                    UserMessageProvider.SetMessage(errorMessage)));
            }
        }
        #endregion

        public override Guid UserContext
        {
            get
            {
                return SmartPanelHelpConstants.DatasetSPFieldsContext;
            }
        }

        /// <summary>
        /// The page is disabled for the duration of the base class's update and re-enabled when it
        /// stops.
        /// </summary>
        protected override void OnUpdateStarted()
        {
            Enabled = false;
        }

        protected override void OnUpdateStopped()
        {
            Enabled = true;
        }

        /// <summary>
        /// Clears any name error and re-enables the list, which an invalid name may have disabled.
        /// It then removes the field at the first selected row and rebuilds the list without
        /// restoring the old selection. Finally it selects the same index, or the last row if that
        /// index is now past the end. For example, deleting row 2 of 3 selects row 1. The finally
        /// block always resets the flag.
        /// </summary>
        public void Delete()
        {
            if (!CanDelete)
                return;
            _deleteInProcess = true;
            UserMessageProvider.SetMessage(new UserMessage(MessageKind.None, string.Empty, _nameEditor.EditControl.Control, true));
            _fieldsListView.Enabled = true;
            try
            {
                var index = _fieldsListView.SelectedIndices[0];
                var fieldToRemove = Designer.Fields[index];
                Designer.Fields.RemoveWithNotify(fieldToRemove);
                InitializeListViewControl();
                if (_fieldsListView.Items.Count > 0 && index >= _fieldsListView.Items.Count)
                    SelectNewItem(_fieldsListView.Items.Count - 1);
                else if (_fieldsListView.Items.Count > 0)
                    SelectNewItem(index);
                OnItemChanged();
            }
            finally {
                _deleteInProcess = false;
            }
        }

        public bool CanDelete
        {
            get { return _fieldsListView != null && _fieldsListView.SelectedIndices != null && _fieldsListView.SelectedIndices.Count > 0; }
        }

        /// <summary>
        /// Returns the designer's live collection, not a copy.
        /// </summary>
        public ICollection GetEntries()
        {
            return Designer.Fields;
        }

        public event EventHandler ItemChanged;

        /// <summary>
        /// The new field is appended, so its row is the last one and gets selected.
        /// </summary>
        public void AddItem()
        {
            Designer.Fields.AddWithNotify();
            InitializeListViewControl();
            SelectNewItem(_fieldsListView.Items.Count - 1);
            OnItemChanged();
        }

        private void SelectNewItem(int index)
        {
            _fieldsListView.Focus();
            _fieldsListView.Items[index].Selected = true;
        }

        /// <summary>
        /// Clearing the cache makes DoLayout recompute on every layout pass; nothing is laid out
        /// while the data set or its fields are null.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            if (DataSet == null || DataSet.Fields == null)
                return;
            _cachedSize = Size.Empty;

            DoLayout();
        }

        private Size DelimiterSize
        {
            get
            {
                // Measured once with the list's font and widened by 15%, then reused.
                if (_delimiterSize != Size.Empty)
                {
                    return _delimiterSize;
                }
                using (var graph = _fieldsListView.CreateGraphics())
                {
                    var delimiterSizeF = graph.MeasureString(Delimiter, _fieldsListView.Font);
                    delimiterSizeF = new SizeF(delimiterSizeF.Width * 1.15f, delimiterSizeF.Height);
                    _delimiterSize = Size.Add(delimiterSizeF.ToSize(), new Size(0, 0));
                }
                return _delimiterSize;
            }
        }

        /// <summary>
        /// Column 0 is fixed at 20 pixels and column 2 takes the delimiter width; name and value
        /// split the rest evenly. For example, a 300-pixel list with a 25-pixel delimiter gives
        /// (300-20-25)/2 = 127 each, using integer division. The group and both editors share one
        /// indent and width, stacked top to bottom with the renderer's gaps.
        /// </summary>
        private void DoLayout()
        {
            if (!_initialized || _cachedSize != Size.Empty)
                return;

            using (new SuspendLayoutTransaction(this, true))
            {
                int indent = LayoutUtils.GetIndention(ControlRendering, _fieldsListGroup);
                _fieldsListGroup.SetBounds(indent, 0, ClientSize.Width - indent * 2, 0, BoundsSpecified.Width);
                _fieldsListView.Columns[0].Width = 20;
                _fieldsListView.Columns[2].Width = DelimiterSize.Width;
                _fieldsListView.Columns[1].Width = _fieldsListView.Columns[3].Width = (_fieldsListView.Width - _fieldsListView.Columns[0].Width - _fieldsListView.Columns[2].Width) / 2;
                int gap = LayoutUtils.GetGap(ControlRendering, _fieldsListGroup, _nameEditor);
                int bottom = _fieldsListGroup.Bottom + gap;
                _nameEditor.SetBounds(indent, bottom, ClientSize.Width - indent * 2, 0, BoundsSpecified.Width);
                bottom = _nameEditor.Bottom + LayoutUtils.GetGap(ControlRendering, _nameEditor, _valueEditor);
                _valueEditor.SetBounds(indent, bottom, ClientSize.Width - indent * 2, 0, BoundsSpecified.Width);

                // Records the width and the bottom of the last editor, which also marks layout as
                // done.
                _cachedSize = new Size(ClientSize.Width, _valueEditor.Bottom);
            }
        }
        #region ILayoutElement Members

        /// <summary>
        /// Width comes from the caller and height from the value editor's current bottom,
        /// regardless of _cachedSize.
        /// </summary>
        public Size GetDesiredSize(Size availableSize)
        {
            return new Size(availableSize.Width, _valueEditor.Bottom);
        }
        #endregion

    }
}
