/*
 * Smart-panel page that lists a banded list's groups in a toolbar-topped list box and hosts a
 * child smart panel for editing the selected group. The list box is bound to a
 * DesignBandedListGroupCollection wrapper built from the component's "Groups" property. Each add,
 * delete or move runs a designer command inside a ComponentUpdate, rebuilds or reorders that
 * wrapper, and then reselects an item. Selection changes pass through
 * OnSelectedBandedListGroupChanged, which raises ItemChanged and the base-class event. A nesting
 * counter holds those events back while an edit is in progress and raises one when it ends.
 */
using System;
using System.Collections;
using System.ComponentModel.Design;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DataWindowControls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.BandedList.SmartPanel
{
    using BorderStyle = System.Windows.Forms.BorderStyle;
    internal sealed class BandedListGroupsListPage : BandedListGroupsPageBase, ILayoutElement, ISortableCollectionWithAddEditor, ISortableCollectionEditor, INonSortableCollectionEditor, ICollectionWithAddEditor
    {
        #region Fields

        private CollectionToolbar _collectionToolbar;
        private ListBoxEx _listGroups;
        private AssociatedControlGroup _controlGroup;
        private DesignBandedListGroupCollection _bandedListGroups;
        private SmartPanelControl _childPanel;
        private bool _isInitialized;
        /// <summary>
        /// Index to reselect whenever the list box's binding context changes; the constructor seeds
        /// it and Delete keeps it inside the list.
        /// </summary>
        private int _selectedGroupIndex;
        /// <summary>
        /// Nesting depth of BeginUpdate calls; while it is above zero, selection-change
        /// notifications are recorded in the pending flag instead of being raised.
        /// </summary>
        private int _supressSelectedBandedListGroupChanged;
        private bool _isSelectedBandedListGroupChangePending;
        /// <summary>
        /// Result of the last DoLayout pass; Size.Empty means the layout must be recomputed.
        /// </summary>
        private Size _cachedSize = Size.Empty;

        #endregion

        #region Constructor
        public BandedListGroupsListPage(BandedListDesigner bandedListDesigner, int selectedGroupIndex)
            : base(bandedListDesigner)
        {
            _selectedGroupIndex = selectedGroupIndex;
            _supressSelectedBandedListGroupChanged = 0;
            _isSelectedBandedListGroupChangePending = false;
            // SetInitialValues builds the group collection, but its own BindListBox call returns
            // early because the list box does not exist yet, so BindListBox is called again after
            // InitializeComponent.
            SetInitialValues();
            InitializeComponent();
            BindListBox();
        }

        public BandedListGroupsListPage(BandedListDesigner bandedListDesigner)
            : this(bandedListDesigner, 0)
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// _isInitialized stays false while the controls are built so that DoLayout computes no
        /// bounds from half-built controls; the child panel starts disabled until groups exist.
        /// </summary>
        private void InitializeComponent()
        {
            _isInitialized = false;
            Controls.Clear();

            _listGroups = new ListBoxEx(ServiceProvider, null);
            _collectionToolbar = new CollectionToolbar((INonSortableCollectionEditor)this, ServiceProvider);
            _childPanel = new SmartPanelControl(ServiceProvider);

            SuspendLayout();

            // _listGroups
            _listGroups.BorderStyle = BorderStyle.None;
            _listGroups.IntegralHeight = false;
            _listGroups.TabIndex = 0;
            _listGroups.SelectedIndexChanged += OnListGroups_SelectedIndexChanged;

            _controlGroup = new AssociatedControlGroup(_collectionToolbar, _listGroups, ServiceProvider);
            _controlGroup.BorderStyle = BorderStyle.FixedSingle;

            _childPanel.WizardGroup = BandedListSmartPanelBuilder.BuildBandedListGroupsChildSmartPanel(BandedListDesigner, this);
            _childPanel.Style = SmartPanelStyle.DocumentView;
            _childPanel.Enabled = false;

            Controls.Add(_controlGroup);
            Controls.Add(_childPanel);
            ResumeLayout(false);

            _isInitialized = true;
        }

        /// <summary>
        /// Disposes the wizard group that the builder created for the child panel before the base
        /// disposal, whether or not disposing is true.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_childPanel.WizardGroup != null)
            {
                _childPanel.WizardGroup.Dispose();
            }

            base.Dispose(disposing);
        }

        public void RefreshGroupName()
        {
            // Raises an item-changed notification for the selected group so the bound list box
            // redraws its name after an edit.
            _bandedListGroups.NotifyListItemChanged(BandedListGroup);
        }

        /// <summary>
        /// Returns false only when two or more groups already carry the name, because the group
        /// being edited counts once itself; for names A, B, A checked against A the scan stops at
        /// the second A and returns false, while A, B returns true.
        /// </summary>
        public bool CheckForUniqueGroupName(string name)
        {
            var dupes = 0;
            foreach (DesignBandedListGroup designBandedListGroup in _bandedListGroups)
            {
                if (designBandedListGroup.Name == name)
                {
                    dupes += 1;
                }

                if (dupes > 1)
                {
                    return false;

                }
            }

            return true;
        }

        private void OnListGroups_SelectedIndexChanged(object sender, EventArgs e)
        {
            OnSelectedBandedListGroupChanged();
        }

        public void SetInitialValues()
        {
            // The wrapper is rebuilt only when the component exposes both a Groups value and its
            // descriptor; otherwise the previous collection, null on the first call, is kept.
            var obj = Properties["Groups"];
            var propDesc = Properties.GetPropertyDescriptor("Groups");
            if (obj != null && propDesc != null)
            {
                _bandedListGroups = new DesignBandedListGroupCollection((GroupCollection)obj);
            }

            // Rebinding here lets AddItem and Delete refresh the list box after the underlying
            // groups change.
            BindListBox();
        }

        public int GroupIndex
        {
            get {
                // -1 when nothing is selected.
                return _listGroups.SelectedIndex;
            }
        }

        public DesignBandedListGroup BandedListGroup
        {
            get
            {
                // With no selection (-1) the first group is returned, so dependent pages still get
                // a group whenever any exist; an empty or missing collection yields null.
                var index = _listGroups.SelectedIndex;
                if (BandedListGroups != null
                    && BandedListGroups.Count > 0
                    && index <= BandedListGroups.Count)
                {
                    if (index == -1 && BandedListGroups.Count > 0)
                    {
                        return BandedListGroups[0];
                    }

                    return BandedListGroups[index];
                }

                return null;
            }
        }

        private void BeginUpdate()
        {
            // Calls nest, and only the outermost EndUpdate can release a deferred notification.
            _supressSelectedBandedListGroupChanged++;
        }

        private void EndUpdate()
        {
            // When the depth returns to zero, a notification recorded during the update is raised
            // once, so the several steps inside MoveUp, AddItem or Delete produce a single event.
            _supressSelectedBandedListGroupChanged--;
            if (_supressSelectedBandedListGroupChanged == 0 && _isSelectedBandedListGroupChangePending)
            {
                OnSelectedBandedListGroupChanged();
            }
        }

        protected override void OnSelectedBandedListGroupChanged()
        {
            // The child panel's enabled state is refreshed even while notifications are
            // suppressed.
            SetChildPanelEnabledState();

            if (_supressSelectedBandedListGroupChanged > 0)
            {
                _isSelectedBandedListGroupChangePending = true;
                return;
            }

            // ItemChanged is raised before the base-class SelectedBandedListGroupChanged event.
            OnItemChanged();
            base.OnSelectedBandedListGroupChanged();
            // Cleared only after a real notification, so a deferred one survives until EndUpdate
            // raises it.
            _isSelectedBandedListGroupChangePending = false;
        }

        private void BindListBox()
        {
            // Null only during the constructor's first call, before InitializeComponent has
            // created the list box.
            if (_listGroups == null)
            {
                return;
            }

            // Items display each group's Name property and use it as their value.
            _listGroups.DisplayMember = "Name";
            _listGroups.ValueMember = "Name";

            _listGroups.DataSource = BandedListGroups;
            _listGroups.BindingContextChanged += _listGroups_BindingContextChanged;

            SetChildPanelEnabledState();
        }

        private void SetChildPanelEnabledState()
        {
            // The group editor is usable only while at least one group exists.
            _childPanel.Enabled = BandedListGroups.Count > 0;
        }
        #endregion

        #region Implementation of ISortableCollectionEditor

        public ICollection GetEntries()
        {
            return BandedListGroups;
        }

        public void MoveUp()
        {
            if (!CanMoveUp)
            {
                return;
            }

            ICollection errorList = null;
            var selectedItem = _listGroups.SelectedIndex;

            // The selection notification raised inside the block is deferred and then raised once
            // by EndUpdate, after the list box has finished updating.
            BeginUpdate();
            _listGroups.BeginUpdate();
            try
            {
                using (new ComponentUpdate(ReportItem))
                {
                    // The wrapper is reordered first, then the UpdateBandedList command is run;
                    // both happen inside a ComponentUpdate for ReportItem.
                    BandedListGroups.MoveUp(selectedItem);
                    Properties.ExecuteCommand(DdrCommands.UpdateBandedList, new[] { 0 }, out errorList);

                    OnSelectedBandedListGroupChanged();
                }
            }
            finally
            {
                // The finally block restores both update counts even if the command throws.
                _listGroups.EndUpdate();
                EndUpdate();
            }
        }

        public void MoveDown()
        {
            if (!CanMoveDown)
            {
                return;
            }

            ICollection errorList = null;
            var selectedItem = _listGroups.SelectedIndex;

            BeginUpdate();
            _listGroups.BeginUpdate();
            try
            {
                using (new ComponentUpdate(ReportItem))
                {
                    // Same sequence as MoveUp, except that the wrapper moves the selected group
                    // one place later.
                    BandedListGroups.MoveDown(selectedItem);
                    Properties.ExecuteCommand(DdrCommands.UpdateBandedList, new[] { 0 }, out errorList);

                    OnSelectedBandedListGroupChanged();
                }
            }
            finally
            {
                _listGroups.EndUpdate();
                EndUpdate();
            }
        }

        public void AddItem()
        {
            // Restarts the child wizard at its first step so the new group opens on the first
            // editor page.
            _childPanel.WizardGroup.CurrentStepIndex = 0;

            ICollection errorList = null;

            BeginUpdate();
            _listGroups.BeginUpdate();
            try
            {
                using (new ComponentUpdate(ReportItem))
                {
                    // Passing the current count as the index inserts the new group at the end.
                    Properties.ExecuteCommand(DdrCommands.InsertBandedListGroup, new[] { BandedListGroups.Count },
                                              out errorList);

                    // Rebuilds the wrapper and rebinds so the list box shows the inserted group.
                    SetInitialValues();

                    // Selects the newly appended last item.
                    _listGroups.SelectedIndex = _listGroups.Items.Count - 1;

                    OnSelectedBandedListGroupChanged();
                }
            }
            finally
            {
                _listGroups.EndUpdate();
                EndUpdate();
            }
        }

        public void Delete()
        {
            if (CanDelete == false)
            {
                return;
            }

            var groupToRemove = _listGroups.SelectedIndex;
            // If the remembered index is the group being deleted, it falls back to 0 before the
            // list is rebuilt.
            if (_selectedGroupIndex == groupToRemove)
            {
                _selectedGroupIndex = 0;
            }

            BeginUpdate();
            _listGroups.BeginUpdate();
            try
            {
                using (new ComponentUpdate(ReportItem))
                {
                    BandedListDesigner.DeleteGroups(new[] { groupToRemove });
                    SetInitialValues();

                    // With 3 groups, deleting index 2 leaves 2 items and selects index 1; deleting
                    // index 0 selects index 0, now the former second group; deleting the only
                    // group selects -1.
                    if (_listGroups.Items.Count > 0 && (groupToRemove >= _listGroups.Items.Count))
                    {
                        _listGroups.SelectedIndex = _listGroups.Items.Count - 1;
                    }
                    else
                    {
                        _listGroups.SelectedIndex = _listGroups.Items.Count == 0 ? -1 : groupToRemove;
                    }

                    OnSelectedBandedListGroupChanged();
                }

                // Clamps the remembered index into the shorter list; it becomes -1 when no groups
                // remain.
                if (_selectedGroupIndex >= _listGroups.Items.Count)
                {
                    _selectedGroupIndex = _listGroups.Items.Count - 1;
                }
            }
            finally
            {
                _listGroups.EndUpdate();
                EndUpdate();
            }
        }

        public event EventHandler ItemChanged;

        private void OnItemChanged()
        {
            // Copying the delegate to a local keeps it from turning null between the check and the
            // call.
            var handler = ItemChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// True while the selection is not the last item.
        /// </summary>
        public bool CanMoveDown => _listGroups.SelectedIndex < _listGroups.Items.Count - 1;

        /// <summary>
        /// True when an item other than the first is selected.
        /// </summary>
        public bool CanMoveUp => _listGroups.SelectedIndex > 0;

        public DesignBandedListGroupCollection BandedListGroups
        {
            get
            {
                return _bandedListGroups;
            }
        }

        /// <summary>
        /// Delete needs a selected item.
        /// </summary>
        public bool CanDelete => _listGroups.SelectedIndex >= 0;

        #endregion

        #region Layout
        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            // Layout can run during construction, before the list box exists.
            if (_listGroups == null)
            {
                return;
            }

            // Clearing the cache forces DoLayout to recompute the bounds.
            _cachedSize = Size.Empty;
            DoLayout();
        }

        private Size DoLayout()
        {
            // Bounds are computed only after InitializeComponent has finished and while no cached
            // size exists; otherwise the cached size is returned unchanged.
            if (_isInitialized && _cachedSize == Size.Empty)
            {
                using (new SuspendLayoutTransaction(this, true))
                {
                    var gap = LayoutUtils.GetGap(ControlRendering, _controlGroup, _childPanel);

                    // vertical layout
                    var childPanelTop = _controlGroup.Bottom + gap + 6;

                    // horizontal layout
                    var indention = LayoutUtils.GetIndention(ControlRendering, _childPanel);

                    // Places the child panel below the control group, separated by the rendering
                    // gap plus 6 pixels, indented from the left and stretched over the rest of the
                    // client area.
                    _childPanel.SetBounds(indention, childPanelTop,
                                            ClientSize.Width - indention,
                                            ClientSize.Height - childPanelTop);
                    childPanelTop = _childPanel.Bottom;

                    // The desired size is the full client width and the child panel's bottom edge.
                    _cachedSize = new Size(ClientSize.Width, childPanelTop);
                }
            }

            return _cachedSize;
        }

        Size ILayoutElement.GetDesiredSize(Size availableSize)
        {
            // Layout hosts receive the cached size, or a fresh layout if the cache was cleared.
            return DoLayout();
        }
        #endregion

        /// <summary>
        /// The help context follows whichever wizard step the child panel currently shows.
        /// </summary>
        public override Guid UserContext => _childPanel.WizardGroup.CurrentStep.Page.UserContext;

        private void _listGroups_BindingContextChanged(object sender, EventArgs e)
        {
            if (_listGroups.Items.Count > 0)
            {
                // Reapplies the remembered index, such as the one passed to the constructor, once
                // bound items exist.
                _listGroups.SelectedIndex = _selectedGroupIndex;
            }
        }
    }
}
