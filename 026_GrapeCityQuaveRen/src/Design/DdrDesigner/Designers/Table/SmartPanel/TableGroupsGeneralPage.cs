/*
 * Shows the General editor for the selected table group and checks its name for uniqueness.
 * UpdateUI loads the editor from the owner's selection, or from the table's detail grouping in
 * detail mode. It runs once at construction and again on each SelectedTableGroupChanged, with name
 * events suspended while it does so. Name edits are checked against the owner's IsUniqueName,
 * shown as a user message, and then passed to the owner. Layout places the editor under the
 * heading and caches the resulting size for GetDesiredSize until the next OnLayout.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Table.SmartPanel
{
    internal class TableGroupsGeneralPage : TablePageBase, ILayoutElement
    {
        #region Fields

        private ChildPanelHeadingLabel _headingLabel;
        private GeneralGroupsEditor _groupsGeneralEditor;
        private IUserMessageProvider _userMessageProvider;

        /// <summary>
        /// False while InitializeComponent runs, so DoLayout skips the work and returns the cached
        /// size until construction is done.
        /// </summary>
        private bool _isInitialized;
        /// <summary>
        /// Size.Empty means the layout must be recomputed.
        /// </summary>
        private Size _cachedLayoutSize = Size.Empty;

        private DesignTableGroup _activeTableGroup;

        /// <summary>
        /// Set during UpdateUI so that reloading the editor does not trigger name validation.
        /// </summary>
        private bool _suspendEvents;

        /// <summary>
        /// The last name handled. An event carrying the same name is ignored.
        /// </summary>
        private string _currentName = string.Empty;

        private readonly TableGroupsPageBase _owner;

        #endregion

        #region Constructors

        public TableGroupsGeneralPage(TableDesigner tableDesigner, TableGroupsPageBase owner, bool isDetail)
            : base(tableDesigner, "GroupGeneral_Panel")
        {
            _owner = owner;
            // Can be null if the service provider has no IUserMessageProvider.
            _userMessageProvider = ServiceProvider.GetService(typeof(IUserMessageProvider)) as IUserMessageProvider;
            InitializeComponent(isDetail);
        }

        #endregion

        #region Private methods

        private void InitializeComponent(bool isDetail)
        {
            _isInitialized = false;

            _headingLabel = new ChildPanelHeadingLabel(ServiceProvider);
            _groupsGeneralEditor = new GeneralGroupsEditor(ServiceProvider, isDetail);

            using (new SuspendLayoutTransaction(this))
            {
                Controls.Clear();

                _headingLabel.Dock = DockStyle.Top;
                _headingLabel.TabIndex = 0;
                _headingLabel.Text = CommonSmartPanel.General;

                _groupsGeneralEditor.GroupingNameChanged += OnGroupinNameChanged;
                _groupsGeneralEditor.GroupingChanged += OnGroupingChanged;

                Controls.Add(_headingLabel);
                Controls.Add(_groupsGeneralEditor);

                _owner.SelectedTableGroupChanged += OnSelectedTableGroupChanged;
            }

            UpdateUI();

            _isInitialized = true;
        }

        private void OnGroupinNameChanged(object sender, EventArgs e)
        {
            // The sender must be a TypedValueEditor, or the cast throws InvalidCastException.
            var senderEditor = (TypedValueEditor)sender;
            if (_suspendEvents || _currentName == senderEditor.Value.ToString())
            {
                return;
            }

            _currentName = senderEditor.Value.ToString();

            // By default, any earlier message for this editor is replaced by an empty one. A
            // disabled editor (no group selected) never gets the error.
            var message = new UserMessage(MessageKind.None, string.Empty, senderEditor, true);

            if (senderEditor.Enabled && !_owner.IsUniqueName(_currentName))
            {
                message = new UserMessage(MessageKind.Error, CommonSmartPanel.InvalidTableGroupName, senderEditor, true);
            }

            _userMessageProvider.SetMessage(message);

            // The owner is asked to update the name whether or not the uniqueness check passed.
            _owner.UpdateTableGroupName();
        }

        private void OnGroupingChanged(object sender, EventArgs e)
        {
            (_owner as TableGroupsListPage)?.CheckStateOfTabs();
        }

        private void OnSelectedTableGroupChanged(object sender, EventArgs e)
        {
            UpdateUI();
        }

        private void UpdateUI()
        {
            _activeTableGroup = _owner.SelectedTableGroup;

            _suspendEvents = true;
            try
            {
                // In detail mode the editor is not disabled and _currentName is not updated. The
                // initial name is built from the table name; for example, Table1 gives
                // Table1_Detail_Group.
                if (_owner.IsDetailGrouping)
                {
                    var groupingWrapper = new GroupingWrapper();
                    groupingWrapper.Initialize(Table.Details.Grouping, Table);
                    _groupsGeneralEditor.ResetGrouping(groupingWrapper);
                    _groupsGeneralEditor.SetInitialGroupName($"{Table.Name}_Detail_Group");
                }
                else
                {
                    var enabled = _activeTableGroup != null;
                    SetEnabledState(enabled);

                    if (!enabled)
                    {
                        ClearControls();
                        // The return still runs the finally block, so _suspendEvents is always
                        // cleared.
                        return;
                    }
                    _groupsGeneralEditor.ResetGrouping(_activeTableGroup.Grouping);
                    // Recording the loaded name means that a later event repeating it is skipped
                    // as unchanged.
                    _currentName = _activeTableGroup.Grouping.Name;
                }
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
            _groupsGeneralEditor.ResetGrouping(new GroupingWrapper());
        }

        #endregion

        #region Protected methods

        protected override void Dispose(bool disposing)
        {
            if (disposing && _groupsGeneralEditor != null)
            {
                _groupsGeneralEditor.Dispose();
                _groupsGeneralEditor = null;
            }
            base.Dispose(disposing);
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);

            // Clears the cache so that DoLayout measures again.
            _cachedLayoutSize = Size.Empty;
            DoLayout();
        }

        private Size DoLayout()
        {
            if (_isInitialized && _cachedLayoutSize.IsEmpty)
            {
                using (new SuspendLayoutTransaction(this, true))
                {
                    // Height is left out of the specified bounds, so the 0 passed as height does
                    // not change the editor's height.
                    const BoundsSpecified specified = BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width;

                    var indentionEditor = LayoutUtils.GetIndention(ControlRendering, _groupsGeneralEditor);
                    var clientWidth = ClientSize.Width - indentionEditor;
                    var gap = LayoutUtils.GetGap(ControlRendering, _headingLabel, _groupsGeneralEditor);

                    // editor
                    int y = _headingLabel.Bottom + gap;
                    // For example, a heading bottom of 20 and a gap of 6 put the editor's top at
                    // 26. With an editor 100 high, the cached size becomes (Width, 126).
                    _groupsGeneralEditor.SetBounds(indentionEditor, y, clientWidth, 0, specified);
                    y = _groupsGeneralEditor.Bottom;


                    _cachedLayoutSize = new Size(Width, y);
                }
            }

            return _cachedLayoutSize;
        }

        public Size GetDesiredSize(Size availableSize)
        {
            // availableSize is ignored; the cached size is returned, or recomputed if the cache is
            // empty.
            return DoLayout();
        }
        #endregion

        public override Guid UserContext
        {
            get
            {
                return _owner is TableDetailGroupsPage
                    ? (SmartPanelHelpConstants.TableDetailGroupingSPGeneralContext)
                    : SmartPanelHelpConstants.TableGroupsSPGeneralContext;
            }
        }
    }
}
