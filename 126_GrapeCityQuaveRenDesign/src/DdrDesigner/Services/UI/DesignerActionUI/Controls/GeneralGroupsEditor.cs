/*
 * Edits a single grouping: its name, an optional document-map label, an optional parent group and
 * a grid of group expressions, all bound to a GroupingWrapper. Every constructor funnels into the
 * six-argument one, which builds the child editors and binds the grid. Edits to any field and
 * changes to the expression list raise GroupingChanged, and name edits also raise
 * GroupingNameChanged first. Validation ties the name to the expressions, with a looser rule for
 * detail groupings. ResetGrouping swaps in a new wrapper and rebinds every editor and the grid to
 * it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Win.Internal;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls
{
    internal sealed class GeneralGroupsEditor : DesignerActionContainer, DesignerActionContainersFactory.IGroupsEditor
    {
        /// <summary>
        /// The map-label and parent-group editors stay null when excluded, so every later use of
        /// them is null-checked.
        /// </summary>
        private TypedValueEditor _typedValueName;
        private TypedValueEditor _typedValueDocumentMapLabel;
        private TypedValueEditor _typedValueParentGroup;

        /// <inheritdoc />
        public event EventHandler GroupingNameChanged;

        /// <inheritdoc />
        public event EventHandler GroupingChanged;
        /// <summary>
        /// Passes a null grouping, so the main constructor creates an empty wrapper, and uses the
        /// standard document-map caption.
        /// </summary>
        public GeneralGroupsEditor(IServiceProvider serviceProvider, bool isDetail) : this(serviceProvider, null, Resources.CommonSmartPanel.DocumentMapLabel, isDetail)
        {
        }

        public GeneralGroupsEditor(IServiceProvider serviceProvider, string labelCaption) : this(serviceProvider, null, labelCaption, false)
        {
        }

        public GeneralGroupsEditor(IServiceProvider serviceProvider, GroupingWrapper grouping, bool isDetail) : this(serviceProvider, grouping, Resources.CommonSmartPanel.DocumentMapLabel, isDetail)
        {
        }

        public GeneralGroupsEditor(IServiceProvider serviceProvider, GroupingWrapper grouping, string labelCaption, bool isDetail) : this(serviceProvider, grouping, labelCaption, isDetail, false, false)
        {
        }

        /// <summary>
        /// The single flag drives both exclusions, so the label and parent editors are either both
        /// shown or both omitted.
        /// </summary>
        public GeneralGroupsEditor(IServiceProvider serviceProvider, GroupingWrapper grouping, bool isDetail, bool excludeParentGroupAndMapLabel) : this(serviceProvider, grouping, Resources.CommonSmartPanel.DocumentMapLabel, isDetail, excludeParentGroupAndMapLabel, excludeParentGroupAndMapLabel)
        {
        }

        public GeneralGroupsEditor(IServiceProvider serviceProvider, GroupingWrapper grouping, string labelCaption, bool isDetail, bool excludeParentGroup, bool excludeMapLabel) : base(serviceProvider)
        {
            //expanded the grouping property should have a value
            if (grouping == null)
            {
                // A null grouping is replaced so the editors and the grid always have a source to
                // bind to.
                grouping = new GroupingWrapper();
            }

            AttachedGroupExpressionsEvents();
            _isDetail = isDetail;
            _grouping = grouping;
            _excludeParentGroup = excludeParentGroup;
            _excludeMapLabel = excludeMapLabel;
            // InitializeComponent reads _grouping and both exclude flags, so these fields must be
            // assigned before it runs.
            InitializeComponent(labelCaption);
            // Runs after InitializeComponent because it needs the grid and its single combo column
            // to exist.
            BindExpressionGrid();
        }

        /// <summary>
        /// Resets editors with new Grouping data source
        /// </summary>
        public void ResetGrouping(GroupingWrapper grouping)
        {
            // Unsubscribing before the swap stops the old expression list from raising
            // GroupingChanged for this editor; the new list is then subscribed.
            DetachGroupExpressionsEvents();
            _grouping = grouping;
            AttachedGroupExpressionsEvents();
            // The name at reset time becomes the fallback that OnExpressionValidating restores if
            // the name is later cleared.
            _initialGroupName = _grouping.Name;
            if (_typedValueDocumentMapLabel != null)
            {
                _typedValueDocumentMapLabel.ComponentProperty = ComponentProperty.Create(_grouping, nameof(grouping.Label));
            }

            if (_typedValueParentGroup != null)
            {
                _typedValueParentGroup.ComponentProperty = ComponentProperty.Create(_grouping, nameof(grouping.Parent));
            }

            _typedValueName.ComponentProperty = ComponentProperty.Create(_grouping, nameof(grouping.Name));

            BindExpressionGrid();
        }

        private void AttachedGroupExpressionsEvents()
        {
            if (_grouping != null &&
                _grouping.GroupExpressions != null)
            {
                _grouping.GroupExpressions.ListChanged += OnGroupExpressionsChanged;
            }
        }

        private void DetachGroupExpressionsEvents()
        {
            if (_grouping != null &&
                _grouping.GroupExpressions != null)
            {
                _grouping.GroupExpressions.ListChanged -= OnGroupExpressionsChanged;
            }
        }

        /// <summary>
        /// Fallback name written back when expressions exist but the name field is empty.
        /// </summary>
        private string _initialGroupName = string.Empty;
        public void SetInitialGroupName(string name)
        {
            _initialGroupName = name;
        }

        /// <summary>
        /// Shows the validation message in any case, but cancels the event only when canCancel is
        /// true, so callers can report an error without trapping focus.
        /// </summary>
        public void ValidateEditor(CancelEventArgs e, bool canCancel = true)
        {
            var umsg = Validate();
            UserMessageProvider.SetMessage(umsg);

            if (umsg.Kind != MessageKind.None)
            {
                if (canCancel)
                {
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Builds the child editors and the expressions grid inside a suspended layout, wires their
        /// events, and adds the controls in order: name, then grid group, then map label, then
        /// parent group. Row height is the preferred height of a hidden ComboBox plus one pixel,
        /// recomputed on font change so the combo cell editor fits.
        /// </summary>
        [SuppressMessage("Reliability", "CA2000:Dispose objects before losing scope", Justification = "ExpressionPanel")]
        private void InitializeComponent(string labelCaption)
        {
            _typedValueName = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, Resources.CommonSmartPanel.Name,
                _grouping, nameof(_grouping.Name));
            _labelGroupOn = new LabelEx(ServiceProvider, null);
            _gridGroupExpressions = DataGridEx.SmartPanelGrid(ServiceProvider);
            ComponentsToDispose.Add(_gridGroupExpressions);

            if (!_excludeMapLabel)
            {
                _typedValueDocumentMapLabel = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, labelCaption,
                _grouping, nameof(_grouping.Label));
            }

            if (!_excludeParentGroup)
            {
                _typedValueParentGroup = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, Resources.CommonSmartPanel.ParentGroup,
                                  _grouping, nameof(_grouping.Parent));
            }

            using (new SuspendLayoutTransaction(this, true))
            {
                Controls.Clear();

                _typedValueName.ValueChanged += NameValueChanged;
                _typedValueName.Validating += OnNameChanging;
                _typedValueName.TabIndex = 0;

                if (!_excludeMapLabel)
                {
                    _typedValueDocumentMapLabel.ValueChanged += OnValueChanged;
                }

                if (!_excludeParentGroup)
                {
                    _typedValueParentGroup.ValueChanged += OnValueChanged;
                }

                _labelGroupOn.Text = Resources.CommonSmartPanel.GroupOn;
                _labelGroupOn.TabStop = false;

                _gridGroupExpressions.BorderStyle = BorderStyle.None;
                _gridGroupExpressions.TabIndex = 0;
                _gridGroupExpressions.Validating += OnExpressionValidating;
                _gridGroupExpressions.RowHeadersVisible = false;
                _comboBox = new ComboBox { Visible = false };
                FontChanged += (sender, args) =>
                {
                    _comboBox.Font = Font;
                    _comboBox.Size = _comboBox.GetPreferredSize(new Size(int.MaxValue, int.MaxValue));
                    _gridGroupExpressions.UpdateRowsHeight(_comboBox.Height + 1);
                };
                _gridGroupExpressions.RowTemplate.Height = _comboBox.Height + 1;

                var columnEx = new DataGridViewComboboxColumnEx(ServiceProvider)
                {
                    DataPropertyName = nameof(ExpressionInfoWrapper.Expression),
                    HeaderText = ExpressionInfoWrapper.ExpressionColumnHeaderText,
                    Width = _gridGroupExpressions.Width,
                    DropDownStyle = ComboBoxStyle.DropDown,
                    AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill
                };
                _gridGroupExpressions.Columns.Add(columnEx);

                _groupOnControlGroup = new AssociatedControlGroup(_labelGroupOn,
                                                                  _gridGroupExpressions,
                                                                  ServiceProvider);

                Controls.Add(_typedValueName);
                Controls.Add(_groupOnControlGroup);

                if (!_excludeMapLabel)
                {
                    Controls.Add(_typedValueDocumentMapLabel);
                }

                if (!_excludeParentGroup)
                {
                    Controls.Add(_typedValueParentGroup);
                }
            }
        }

        /// <summary>
        /// Forwards focus to the expressions grid.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            _gridGroupExpressions.Focus();
            base.OnGotFocus(e);
        }

        /// <summary>
        /// Name edits raise GroupingNameChanged with the editor as sender, then the general
        /// GroupingChanged.
        /// </summary>
        private void NameValueChanged(object sender, EventArgs e)
        {
            GroupingNameChanged?.Invoke(sender, e);
            OnGroupingChanged();
        }

        private void OnValueChanged(object sender, EventArgs e)
        {
            OnGroupingChanged();
        }

        /// <inheritdoc />
        protected override void Dispose(bool disposing)
        {
            // Handlers are removed before base disposal so disposed child controls no longer call
            // back into this editor.
            if (_gridGroupExpressions != null)
            {
                _gridGroupExpressions.Validating -= OnExpressionValidating;
            }

            if (_typedValueName != null)
            {
                _typedValueName.ValueChanged -= NameValueChanged;
                _typedValueName.Validating -= OnNameChanging;
            }
            if (_typedValueDocumentMapLabel != null)
            {
                _typedValueDocumentMapLabel.ValueChanged -= OnValueChanged;
            }

            if (_typedValueParentGroup != null)
            {
                _typedValueParentGroup.ValueChanged -= OnValueChanged;
            }

            this.DetachGroupExpressionsEvents();

            // Any exception thrown by the base disposal is caught and discarded.
            try
            {
                base.Dispose(disposing);
            }
            catch { }
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            // Keeps the grid as wide as the panel after each layout pass.
            _gridGroupExpressions.Width = ClientSize.Width;
        }

        /// <summary>
        /// Returns the first rule broken, or a None message. For example, name "" with a non-empty
        /// expression is an error while the grid is enabled. For a non-detail grouping, name
        /// "Group1" with all expressions empty is also an error. A detail grouping with a name and
        /// no expressions passes.
        /// </summary>
        private UserMessage Validate()
        {
            if (_gridGroupExpressions != null &&
                _gridGroupExpressions.Enabled &&
                HasGroupExpression)
            {
                if (_grouping.Name.Length == 0)
                {
                    return new UserMessage(MessageKind.Error,
                                          Design.Resources.CommonSmartPanel.InvalidGrouping,
                                          _gridGroupExpressions);
                }
            }

            if (!_isDetail)
            {
                if (_grouping.Name.Length > 0)
                {
                    if (!HasGroupExpression )
                    {
                        return new UserMessage(MessageKind.Error,
                            Design.Resources.CommonSmartPanel.InvalidGrouping,
                            _gridGroupExpressions);
                    }
                }
            }

            return new UserMessage(MessageKind.None, string.Empty, _gridGroupExpressions);
        }

        /// <summary>
        /// True as soon as any list item has a non-empty Expression, so an empty list or a list of
        /// blank rows gives false.
        /// </summary>
        private bool HasGroupExpression
        {
            get
            {
                foreach (ExpressionInfoWrapper item in _grouping.GroupExpressions)
                {
                    if (!string.IsNullOrEmpty(item.Expression))
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// An empty name skips the identifier check. An invalid one cancels the Validating event so
        /// focus stays in the name editor. The finally block publishes the message even when it is
        /// None, which clears an earlier error.
        /// </summary>
        private void OnNameChanging(object sender, CancelEventArgs e)
        {
            var te = (TypedValueEditor)sender;
            UserMessage umsg = new UserMessage(MessageKind.None, string.Empty, te);
            try
            {
                if (te.Enabled &&
                    !string.IsNullOrEmpty(te.Value.ToString()))
                {
                    if (!IsValidName(te.Value.ToString()))
                    {
                        umsg = new UserMessage(MessageKind.Error,
                                       Resources.CommonSmartPanel.InvalidTableGroupName,
                                       te);
                        e.Cancel = true;
                    }
                }
            }
            finally
            {
                if (UserMessageProvider != null)
                {
                    UserMessageProvider.SetMessage(umsg);
                }
            }
        }

        private static bool IsValidName(string name)
        {
            return DesignerHelpers.IsValidCLRIdentifier(name);
        }

        /// <summary>
        /// Any add, remove or change in the expression list counts as a grouping change.
        /// </summary>
        private void OnGroupExpressionsChanged(object sender, ListChangedEventArgs e)
        {
            OnGroupingChanged();
        }

        private void OnGroupingChanged()
        {
            // The sender is always this editor, not the child control that changed.
            GroupingChanged?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Sets a focus on the expressions grid in the designer.
        /// </summary>
        public void SetFocus()
        {
            // Each guard simply returns, so calling this before the grid is visible, bound or
            // filled does nothing.
            if (!Visible)
            {
                return;
            }

            if (_gridGroupExpressions.Columns.Count == 0)
            {
                return;
            }

            if (!(_gridGroupExpressions.Columns[0] is DataGridViewComboboxColumnEx))
            {
                return;
            }

            if (_gridGroupExpressions.Rows.Count == 0)
            {
                return;
            }

            // Selects the first cell and opens its editor so typing starts an expression at once.
            _gridGroupExpressions.CurrentCell = _gridGroupExpressions.Rows[0].Cells[0];
            _gridGroupExpressions.BeginEdit(false);
        }

        public void SetGridHeight(int height)
        {
            _gridGroupExpressions.Height = height;
        }

        private void BindExpressionGrid()
        {
            try
            {
                // Assumes column 0 is the combo column added in InitializeComponent. The finally
                // block tries to focus the grid even if binding throws.
                _gridGroupExpressions.DataSource = _grouping.GroupExpressions;
                ((DataGridViewComboboxColumnEx)_gridGroupExpressions.Columns[0]).DropDownItems =
                    ExpressionComboDropDown(ServiceProvider).Cast<object>().ToArray();
            }
            finally
            {
                SetFocus();
            }
        }

        /// <summary>
        /// Yields the localized text for each key in ValueExpression, then the field names from the
        /// selected components' dataset. Evaluation is lazy, and the ToArray call in
        /// BindExpressionGrid materializes it.
        /// </summary>
        private static IEnumerable<string> ExpressionComboDropDown(IServiceProvider serviceProvider)
        {
            foreach (var item in ValueExpression)
            {
                yield return Resources.Ddr.Resources.ResourceManager.GetString(item);
            }

            var sections = DesignerHelpers.GetFieldsForSelectedComponentsDataSet(serviceProvider);
            // With no dataset fields, only the resource entries are offered.
            if (sections != null)
            {
                foreach (string value in sections)
                {
                    yield return value;
                }
            }
        }

        /// <summary>
        /// If expressions exist but the name was cleared, the remembered name is restored into both
        /// the editor and the grouping. For example, with _initialGroupName "Group1", clearing the
        /// name and leaving the grid brings "Group1" back. The change is then announced, and the
        /// editor is validated without cancelling.
        /// </summary>
        private void OnExpressionValidating(object sender, CancelEventArgs e)
        {
            bool hasGroupExpression = HasGroupExpression;
            if (hasGroupExpression)
            {
                if (_grouping.Name.Length == 0)
                {
                    if (_initialGroupName.Length > 0)
                    {
                        _typedValueName.Value = _initialGroupName;
                        _grouping.Name = _initialGroupName;
                    }
                }
            }

            OnGroupingChanged();

            ValidateEditor(e, false);
        }

        private LabelEx _labelGroupOn;
        private DataGridView _gridGroupExpressions;
        private readonly bool _isDetail;
        private readonly bool _excludeParentGroup;
        private readonly bool _excludeMapLabel;
        private AssociatedControlGroup _groupOnControlGroup;
        private ComboBox _comboBox;
        private GroupingWrapper _grouping;
    }
}
