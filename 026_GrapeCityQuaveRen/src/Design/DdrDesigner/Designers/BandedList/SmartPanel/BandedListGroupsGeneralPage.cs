/*
 * Edits the general settings of the banded-list group chosen on an owner page: its name, its
 * grouping expressions, its document map label and its parent group. The outer page listens for
 * the owner's selection change and re-points the nested editor through ResetGroup. While it
 * reloads, _suspendEvents makes it ignore name events. The editor raises GroupNameChanged, which
 * the page answers by checking uniqueness with the owner, and GroupChanged, which it answers by
 * refreshing the component. Layout is computed lazily and cached until the next OnLayout clears
 * it.
 */
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.BandedList.SmartPanel
{
	using Ddr = GrapeCity.QuaveRen.Design.Resources.Ddr;
	[DesignerCategory("UserControl")]
	internal sealed class BandedListGroupsGeneralPage : BandedListPageBase, ILayoutElement
    {
        #region Controls

        private ChildPanelHeadingLabel _headingLabel;
        private GeneralGroupsEditor _groupsGeneralEditor;

        #endregion

        #region Private Fields

        /// <summary>
        /// Resolved once in the constructor; the `as` cast gives null when the service provider
        /// does not supply this service.
        /// </summary>
        private readonly IUserMessageProvider _userMessageProvider;
        /// <summary>
        /// False while InitializeComponent builds the controls, so DoLayout does nothing until the
        /// first UpdateUI has run.
        /// </summary>
        private bool _isInitialized;
        private DesignBandedListGroup _activeGroup;
        /// <summary>
        /// Size.Empty means the cache is stale; OnLayout resets it and DoLayout refills it.
        /// </summary>
        private Size _cachedLayoutSize = Size.Empty;
        /// <summary>
        /// Last name handled by OnGroupNameChanged, so a repeated event with the same text is
        /// ignored; UpdateUI reloads it from the selected group.
        /// </summary>
        private string _currentName = string.Empty;
        /// <summary>
        /// True while UpdateUI rebinds the editor, so name events raised by the rebinding don't
        /// trigger validation or UpdateGroupName.
        /// </summary>
        private bool _suspendEvents;
        private readonly BandedListGroupsPageBase _owner;

        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="bandedListDesigner"></param>
        /// <param name="owner"></param>
        public BandedListGroupsGeneralPage(BandedListDesigner bandedListDesigner, BandedListGroupsPageBase owner)
            : base(bandedListDesigner, "GroupGeneral_Panel")
        {
            // Must be set before InitializeComponent, which subscribes to the owner's event and
            // whose UpdateUI reads SelectedBandedListGroup.
            _owner = owner;
            _userMessageProvider =
                ServiceProvider.GetService(typeof(IUserMessageProvider)) as IUserMessageProvider;
            InitializeComponent();
        }

        /// <summary>
        /// Controls are built and wired inside a layout transaction, then UpdateUI loads the
        /// current selection before _isInitialized turns on layout.
        /// </summary>
        private void InitializeComponent()
        {
            _isInitialized = false;
            _headingLabel = new ChildPanelHeadingLabel(ServiceProvider);
            _groupsGeneralEditor = new GeneralGroupsEditor(BandedListComponent, ServiceProvider);
            using (new SuspendLayoutTransaction(this))
            {
                Controls.Clear();
                _headingLabel.TabIndex = 0;
                _headingLabel.Text = CommonSmartPanel.General;
                _groupsGeneralEditor.GroupNameChanged += OnGroupNameChanged;
                _groupsGeneralEditor.GroupChanged += OnGroupChanged;
                Controls.Add(_headingLabel);
                Controls.Add(_groupsGeneralEditor);
                _owner.SelectedBandedListGroupChanged += OnSelectedBandedListGroupChanged;
            }
            UpdateUI();
            _isInitialized = true;
        }

        /// <summary>
        /// Edits to the name, label, parent or expressions all arrive here and refresh the
        /// component.
        /// </summary>
        private void OnGroupChanged(object sender, EventArgs e)
        {
            BandedListComponent.UpdateCustomReportItemAndNotify();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_groupsGeneralEditor != null)
                {
                    _groupsGeneralEditor.Dispose();
                    _groupsGeneralEditor = null;
                }
                // The owner's event holds a reference to this handler, so detaching stops
                // callbacks into the disposed page.
                _owner.SelectedBandedListGroupChanged -= OnSelectedBandedListGroupChanged;
            }
            base.Dispose(disposing);
        }

        public override Guid UserContext
        {
            get { return SmartPanelHelpConstants.BandedListGroupsSPGeneralContext; }
        }

        /// <summary>
        /// A None message is built first, so a valid unique name clears any earlier error.
        /// UpdateGroupName runs whether or not the name is unique. Entering "Group1" twice in a row
        /// returns early the second time, because _currentName already holds it.
        /// </summary>
        private void OnGroupNameChanged(object sender, EventArgs e)
        {
            var tve = (TypedValueEditor)sender;
            var newName = tve.Value.ToString();
            if (_suspendEvents || _currentName == newName)
            {
                return;
            }
            _currentName = newName;
            var message = new UserMessage(MessageKind.None, string.Empty, tve, true);
            if (!_owner.IsUniqueName(_currentName))
            {
                message = new UserMessage(MessageKind.Error, CommonSmartPanel.InvalidTableGroupName, tve, true);
            }
            _userMessageProvider.SetMessage(message);
            _owner.UpdateGroupName();
        }

        private void OnSelectedBandedListGroupChanged(object sender, EventArgs e)
        {
            UpdateUI();
            // Runs after UpdateUI, so the component is notified once the editor shows the new
            // group.
            BandedListComponent.UpdateCustomReportItemAndNotify();
        }

        /// <summary>
        /// With no selected group, the editor is disabled and bound to a fresh empty GroupWrapper.
        /// Otherwise it is bound to the group and its name is recorded. The finally block clears
        /// _suspendEvents on the early return as well.
        /// </summary>
        private void UpdateUI()
        {
            _activeGroup = _owner.SelectedBandedListGroup;
            _suspendEvents = true;
            try
            {
                var enableUI = _activeGroup != null;
                SetEnabledState(enableUI);
                if (!enableUI)
                {
                    ClearControls();
                    return;
                }
                _groupsGeneralEditor.ResetGroup(_activeGroup.Group);
                _currentName = _activeGroup.Group.Name;
            }
            finally
            {
                _suspendEvents = false;
            }
        }

        private void SetEnabledState(bool enabled)
        {
            _groupsGeneralEditor.Enabled = enabled;
        }

        private void ClearControls()
        {
            _groupsGeneralEditor.ResetGroup(new GroupWrapper(BandedListComponent));
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            // Clearing the cache first makes every layout pass recompute positions instead of
            // reusing a stale size.
            _cachedLayoutSize = Size.Empty;
            DoLayout();
        }

        /// <summary>
        /// The editor sits one gap below the heading, indented, and fills the rest of the width;
        /// its height is left alone because BoundsSpecified omits Height. With ClientSize.Width 300
        /// and indention 12, the editor is 288 wide. Before initialization this returns Size.Empty.
        /// </summary>
        private Size DoLayout()
        {
            if (_isInitialized && _cachedLayoutSize.IsEmpty)
            {
                using (new SuspendLayoutTransaction(this, true))
                {
                    var indention = LayoutUtils.GetIndention(ControlRendering, _groupsGeneralEditor);
                    var editorWidth = ClientSize.Width - indention;

                    var gap = LayoutUtils.GetGap(ControlRendering, _headingLabel, _groupsGeneralEditor);
                    var y = _headingLabel.Bottom + gap;
                    _groupsGeneralEditor.SetBounds(indention, y, editorWidth, 0,
                        BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);
                    y = _groupsGeneralEditor.Bottom;
                    _cachedLayoutSize = new Size(Width, y);
                }
            }
            return _cachedLayoutSize;
        }

        public Size GetDesiredSize(Size availableSize)
        {
            // availableSize is not used; the result is the cached or freshly computed content
            // size.
            return DoLayout();
        }

        #region GeneralGroupsEditor

        /// <summary>
        /// Nested editor that binds name, label and parent editors plus an expression grid to one
        /// GroupWrapper and reports changes upward through two events.
        /// </summary>
        private sealed class GeneralGroupsEditor : DesignerActionContainer
        {
            private TypedValueEditor _typedValueName;
            private LabelEx _labelGroupOn;
            private DataGridView _gridGroupExpressions;
            private TypedValueEditor _typedValueDocumentMapLabel;
            private TypedValueEditor _typedValueParentGroup;
            private GroupWrapper _group;
            private bool _needsFocus;
            public event EventHandler GroupNameChanged;
            public event EventHandler GroupChanged;
            /// <summary>
            /// Name held at the last ResetGroup; OnExpressionValidating restores it if the name was
            /// cleared while expressions exist.
            /// </summary>
            private string _initialGroupName = string.Empty;

            /// <summary>
            /// Constructor.
            /// </summary>
            public GeneralGroupsEditor(BandedListComponent bandedListComponent, IServiceProvider serviceProvider)
                : this(bandedListComponent, serviceProvider, null, CommonSmartPanel.DocumentMapLabel)
            {
            }

            private GeneralGroupsEditor(BandedListComponent bandedListComponent, IServiceProvider serviceProvider, GroupWrapper group, string labelCaption)
                : base(serviceProvider)
            {
                // The public constructor passes null, so the editor starts on a blank
                // GroupWrapper. Expression events are attached before the controls exist, and the
                // grid is bound last.
                _group = group ?? new GroupWrapper(bandedListComponent);
                AttachedGroupExpressionsEvents();
                InitializeComponent(labelCaption);
                BindExpressionGrid();
            }

            /// <summary>
            /// Resets the group for this UI.
            /// </summary>
            public void ResetGroup(GroupWrapper group)
            {
                // Detaching before the swap stops the old group's ListChanged from still raising
                // GroupChanged here.
                DetachGroupExpressionsEvents();
                _group = group;
                AttachedGroupExpressionsEvents();
                _initialGroupName = _group.Name;
                _typedValueDocumentMapLabel.ComponentProperty = ComponentProperty.Create(_group, "Label");
                _typedValueParentGroup.ComponentProperty = ComponentProperty.Create(_group, "Parent");
                _typedValueName.ComponentProperty = ComponentProperty.Create(_group, "Name");
                BindExpressionGrid();
            }

            private void AttachedGroupExpressionsEvents()
            {
                if (_group != null && _group.GroupExpressions != null)
                {
                    _group.GroupExpressions.ListChanged += OnGroupExpressionsChanged;
                }
            }

            private void DetachGroupExpressionsEvents()
            {
                if (_group != null && _group.GroupExpressions != null)
                {
                    _group.GroupExpressions.ListChanged -= OnGroupExpressionsChanged;
                }
            }

            private void InitializeComponent(string labelCaption)
            {
                _typedValueName = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, CommonSmartPanel.Name, _group, "Name");
                _labelGroupOn = new LabelEx(ServiceProvider, null);
                _gridGroupExpressions = DataGridEx.SmartPanelGrid(ServiceProvider);
                _typedValueDocumentMapLabel = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, labelCaption, _group, "Label");
                _typedValueParentGroup = new TypedValueEditor(ServiceProvider,
                    LayoutStyle.LabelAbove,
                    CommonSmartPanel.ParentGroup,
                    _group,
                    "Parent");
                using (new SuspendLayoutTransaction(this, true))
                {
                    Controls.Clear();

                    // Name Editor
                    _typedValueName.ValueChanged += NameValueChanged;
                    _typedValueName.Validating += OnNameChanging;
                    _typedValueName.TabIndex = 0;

                    // Document Map Label
                    _typedValueDocumentMapLabel.ValueChanged += OnValueChanged;

                    // Parent Group
                    _typedValueParentGroup.ValueChanged += OnValueChanged;

                    // Group On Label
                    _labelGroupOn.Text = CommonSmartPanel.GroupOn;
                    _labelGroupOn.AutoSize = true;
                    _labelGroupOn.TabStop = false;

                    // Group Expressions Grid
                    _gridGroupExpressions.RowHeadersWidth = 16;
                    _gridGroupExpressions.RowHeadersVisible = false;
                    _gridGroupExpressions.BorderStyle = BorderStyle.None;
                    _gridGroupExpressions.TabIndex = 0;
                    _gridGroupExpressions.Validating += OnExpressionValidating;
                    var name = new DataGridViewComboboxColumnEx(ServiceProvider)
                    {
                        DataPropertyName = "Expression",
                        HeaderText = ExpressionInfoWrapper.ExpressionColumnHeaderText,
                        Width = _gridGroupExpressions.Width,
                        DropDownStyle = ComboBoxStyle.DropDown,
                        AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill,
                    };
                    _gridGroupExpressions.RowTemplate.Height = new ComboBox().Height + 3;
                    _gridGroupExpressions.Columns.Add(name);
                    Controls.Add(_typedValueName);
                    Controls.Add(_labelGroupOn);
                    Controls.Add(_gridGroupExpressions);
                    Controls.Add(_typedValueDocumentMapLabel);
                    Controls.Add(_typedValueParentGroup);
                }
            }

            private void NameValueChanged(object sender, EventArgs e)
            {
                if (GroupNameChanged != null)
                {
                    GroupNameChanged(sender, e);
                }
                OnGroupingChanged();
            }

            private void OnValueChanged(object sender, EventArgs e)
            {
                OnGroupingChanged();
            }

            private void OnGroupingChanged()
            {
                if (GroupChanged != null)
                {
                    GroupChanged(this, new EventArgs());
                }
            }

            /// <summary>
            /// The finally block calls SetFocus even if binding the grid or building the drop-down
            /// items throws.
            /// </summary>
            private void BindExpressionGrid()
            {
                try
                {
                    _gridGroupExpressions.DataSource = _group.GroupExpressions;
                    ((DataGridViewComboboxColumnEx)_gridGroupExpressions.Columns[0]).DropDownItems =
                        DropDownItems().Cast<object>().ToArray();
                }
                finally
                {
                    SetFocus();
                }
            }

            /// <summary>
            /// Localized strings for each ValueExpression key come first, then field names from the
            /// selected components' data set. Without a field list, only the resource items are
            /// produced. ToArray in BindExpressionGrid consumes the iterator.
            /// </summary>
            private IEnumerable<string> DropDownItems()
            {
                foreach (var item in ValueExpression)
                {
                    yield return Ddr.Resources.GetString(item);
                }

                var groups = Utils.GetFieldsForSelectedComponentsDataSet(ServiceProvider);
                if (groups == null)
                    yield break;
                foreach (string item in groups)
                {
                    yield return item;
                }
            }

            /// <summary>
            /// If expressions exist and the name is now empty but the group started with one, the
            /// old name is put back. If "Group1" was cleared while one expression remains, it
            /// returns. Cancelling on an error keeps focus in the grid.
            /// </summary>
            private void OnExpressionValidating(object sender, CancelEventArgs e)
            {
                if (HasGroupExpression() && _group.Name.Length == 0 && _initialGroupName.Length > 0)
                {
                    _typedValueName.Value = _initialGroupName;
                    _group.Name = _initialGroupName;
                }
                OnGroupingChanged();
                var message = Validate();
                UserMessageProvider.SetMessage(message);
                if (message.Kind != MessageKind.None)
                {
                    e.Cancel = true;
                }
            }

            protected override void Dispose(bool disposing)
            {
                if (_gridGroupExpressions != null)
                {
                    // Clearing DataSource drops the grid's hold on the group's expression list.
                    _gridGroupExpressions.Validating -= OnExpressionValidating;
                    _gridGroupExpressions.DataSource = null;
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
                base.Dispose(disposing);
            }

            /// <summary>
            /// Fails when exactly one of name and expressions is present: the name "G1" with zero
            /// expressions gives InvalidGrouping. Both empty or both set passes. A disabled grid
            /// skips the check.
            /// </summary>
            private UserMessage Validate()
            {
                if (_gridGroupExpressions != null && _gridGroupExpressions.Enabled)
                {
                    if (HasGroupExpression() && _group.Name.Length == 0 ||
                        (_group.Name.Length > 0 && !HasGroupExpression()))
                    {
                        return new UserMessage(MessageKind.Error, CommonSmartPanel.InvalidGrouping, _gridGroupExpressions, false);
                    }
                }
                return new UserMessage(MessageKind.None, string.Empty, _gridGroupExpressions, true);
            }

            private bool HasGroupExpression()
            {
                return _group.GroupExpressions.Count > 0;
            }

            /// <summary>
            /// The value must be a CLR identifier, so "1Group", which starts with a digit, cancels
            /// and sets an error. The finally block always publishes the message, so a valid name
            /// clears an earlier error.
            /// </summary>
            private void OnNameChanging(object sender, CancelEventArgs e)
            {
                var tve = (TypedValueEditor)sender;
                var message = new UserMessage(MessageKind.None, string.Empty, tve, true);
                try
                {
                    if (tve.Enabled && !IsValidName(tve.Value.ToString()))
                    {
                        message = new UserMessage(MessageKind.Error, CommonSmartPanel.InvalidTableGroupName, tve, true);
                        e.Cancel = true;
                    }
                }
                finally
                {
                    if (UserMessageProvider != null)
                    {
                        UserMessageProvider.SetMessage(message);
                    }
                }
            }

            private static bool IsValidName(string name)
            {
                return Utils.IsValidCLRIdentifier(name);
            }
            
            public void SetFocus()
            {
                // When hidden, it only records _needsFocus and leaves the grid untouched.
                if (!Visible)
                {
                    _needsFocus = true;
                    return;
                }
                
                if (_gridGroupExpressions.Columns.Count == 0)
                    return;
                
                if (!(_gridGroupExpressions.Columns[0] is DataGridViewComboboxColumnEx))
                    return;
                
                if (_gridGroupExpressions.Rows.Count == 0)
                    return;
                
                // Putting the first cell into edit mode assumes the first column is the combo box
                // column checked above.
                _gridGroupExpressions.CurrentCell = _gridGroupExpressions.Rows[0].Cells[0];
                _gridGroupExpressions.BeginEdit(false);
                _needsFocus = false;
            }

            /// <summary>
            /// Adding, removing or editing an expression row raises GroupChanged, so the component
            /// is refreshed.
            /// </summary>
            private void OnGroupExpressionsChanged(object sender, ListChangedEventArgs e)
            {
                OnGroupingChanged();
            }
        }

        #endregion
    }
}
