/*
 * Shows a matrix's row groupings in a list box with a toolbar for adding, deleting and reordering
 * them, and places a smart panel below it for editing the selected grouping. The list box is bound
 * to a DesignRowGroupingCollection that SetInitialValues rebuilds from Matrix.RowGroupings. Each
 * edit runs a designer command through Properties.ExecuteCommand and then reorders, rebuilds or
 * rebinds the list. Selection-change notifications pass through a nesting counter: BeginUpdate and
 * EndUpdate bracket each edit, and a change raised while the counter is above zero is only
 * recorded, then replayed when the counter returns to zero. Layout puts the child panel under the
 * list and caches the resulting size until the next OnLayout.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DataWindowControls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Win.Internal;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Matrix.SmartPanel
{
    internal sealed class MatrixRowGroupsListPage : MatrixGroupsPageBase,
        ILayoutElement, ISortableCollectionWithAddEditor
    {
        /// <summary>
        /// Size.Empty means the layout must be computed again; DoLayout fills this in and OnLayout
        /// clears it.
        /// </summary>
        private Size _cachedSize = Size.Empty;
        private SmartPanelControl _childPanel;
        /// <summary>
        /// Stays false until both controls are added, so DoLayout does no work before then.
        /// </summary>
        private bool _isInitialized;

        private CollectionToolbar _collectionToolbar;
        private ListBoxEx _listGroups;
        private AssociatedControlGroup _controlGroup;

        /// <summary>
        /// Replaced by a new wrapper each time SetInitialValues runs.
        /// </summary>
        private DesignRowGroupingCollection _groupings;

        /// <summary>
        /// SetInitialValues runs before InitializeComponent, so its own BindListBox call returns
        /// early because the list box is still null; the BindListBox call after it does the
        /// binding. selectedGroupIndex is applied later, when the list box's binding context
        /// changes.
        /// </summary>
        public MatrixRowGroupsListPage(MatrixDesigner matrixDesigner, int selectedGroupIndex)
            : base(matrixDesigner, "RowGroups_Panel")
        {
            _selectedGroupIndex = selectedGroupIndex;
            _supressSelectedGroupingChanged = 0;
            _isSelectedGroupingChangePending = false;

            this.SetInitialValues();
            this.InitializeComponent();
            this.BindListBox();
        }

        public MatrixRowGroupsListPage(MatrixDesigner matrixDesigner)
            : this(matrixDesigner, 0)
        { }

        /// <summary>
        /// Builds the controls while layout is suspended; the toolbar and list box are joined in
        /// one bordered AssociatedControlGroup, and the child panel's wizard group comes from
        /// MatrixSmartPanelBuilder.
        /// </summary>
        private void InitializeComponent()
        {
            _isInitialized = false;

            _childPanel = new SmartPanelControl(this.ServiceProvider);
            _listGroups = new ListBoxEx(this.ServiceProvider, null);
            _collectionToolbar = new CollectionToolbar(this, this.ServiceProvider);
            _childPanel = new SmartPanelControl(this.ServiceProvider);
            using (new SuspendLayoutTransaction(this, true))
            {
                this.Controls.Clear();

                _listGroups.BorderStyle = BorderStyle.None;
                _listGroups.IntegralHeight = false;
                _listGroups.TabIndex = 0;
                _listGroups.SelectedIndexChanged += this.OnSelectedIndexChanged;

                _controlGroup = new AssociatedControlGroup(
                    _collectionToolbar, _listGroups,
                    this.ServiceProvider);

                _controlGroup.BorderStyle = BorderStyle.FixedSingle;

                _childPanel.WizardGroup = MatrixSmartPanelBuilder.BuildRowGroupsSmartPanel(this.MatrixDesigner, this);
                _childPanel.Style = SmartPanelStyle.DocumentView;

                this.Controls.Add(_controlGroup);
                this.Controls.Add(_childPanel);

                _isInitialized = true;
            }
        }

        /// <summary>
        /// The child panel's wizard group is disposed here before the base disposal runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_childPanel.WizardGroup != null)
            {
                _childPanel.WizardGroup.Dispose();
            }
            base.Dispose(disposing);
        }

        void OnSelectedIndexChanged(object sender, EventArgs e)
        {
            this.OnSelectedGroupingChanged();
        }

        public void SetInitialValues()
        {
            _groupings = new DesignRowGroupingCollection(this.Matrix.RowGroupings, this.Matrix);
            this.BindListBox();
        }

        public void RefreshGroupingName()
        {
            this.RowGroupings.NotifyListItemChanged(this.RowGrouping);
        }

        /// <summary>
        /// Counts matching names and returns false once a second match appears, so a name held by
        /// exactly one grouping, such as the grouping being renamed, still counts as unique. For
        /// names A, B, A and name A, the count reaches 2 at the third item and the method returns
        /// false.
        /// </summary>
        public bool CheckForUniqueGroupingName(string name)
        {
            int count = 0;

            foreach (DesignRowGrouping table in RowGroupings)
            {
                if (table.Name == name)
                {
                    count++;
                }

                if (count > 1)
                {
                    return false;
                }
            }

            return true;
        }

        public int RowGroupingIndex
        {
            get { return _listGroups.SelectedIndex; }
        }

        public DesignRowGrouping RowGrouping
        {
            get
            {
                // Returns null when there is no collection or it is empty; with no selection (-1)
                // it falls back to the first grouping.
                int index = _listGroups.SelectedIndex;
                DesignRowGroupingCollection design = RowGroupings;
                if (design == null || RowGroupings.Count == 0 || index > RowGroupings.Count)
                {
                    return null;
                }

                if (index == -1)
                {
                    if (RowGroupings.Count > 0)
                        return RowGroupings[0];
                }
                return RowGroupings[index];
            }
        }

        /// <summary>
        /// Calls nest, and each one must be matched by an EndUpdate.
        /// </summary>
        private void BeginUpdate()
        {
            _supressSelectedGroupingChanged++;
        }

        void EndUpdate()
        {
            _supressSelectedGroupingChanged--;
            // Only the outermost EndUpdate replays a notification that was held back.
            if (_supressSelectedGroupingChanged == 0 && _isSelectedGroupingChangePending)
            {
                OnSelectedGroupingChanged();
            }
        }

        private int _selectedGroupIndex;
        private int _supressSelectedGroupingChanged;

        private bool _isSelectedGroupingChangePending;

        /// <summary>
        /// While suppressed, this only records that a change is pending. Otherwise it raises
        /// ItemChanged before the base notification and then clears the pending flag.
        /// </summary>
        protected override void OnSelectedGroupingChanged()
        {
            if (_supressSelectedGroupingChanged > 0)
            {
                // postpone selection change if suppressed
                _isSelectedGroupingChangePending = true;
                return;
            }
            else
                OnItemChanged();

            base.OnSelectedGroupingChanged();

            _isSelectedGroupingChangePending = false;
        }

        private void BindListBox()
        {
            if (_listGroups == null)
                return;
            // Both the displayed text and the value of each entry come from the grouping's Name.
            _listGroups.DisplayMember = "Name";
            _listGroups.ValueMember = "Name";
            _listGroups.DataSource = this.RowGroupings;

            _listGroups.BindingContextChanged += _listGroups_BindingContextChanged;
        }

        /// <summary>
        /// Needs a selection and at least two entries, so the last remaining grouping cannot be
        /// deleted.
        /// </summary>
        public bool CanDelete
        {
            get { return _listGroups.SelectedIndex >= 0 && _listGroups.Items.Count > 1; }
        }

        public System.Collections.ICollection GetEntries()
        {
            return this.RowGroupings;
        }

        public event EventHandler ItemChanged;

        void OnItemChanged()
        {
            this.ItemChanged?.Invoke(this, EventArgs.Empty);
        }

        public bool CanMoveDown
        {
            // False when the last entry is selected.
            get { return (_listGroups.SelectedIndex < (_listGroups.Items.Count - 1)); }
        }

        /// <summary>
        /// Moves the entry one place up inside the bound collection, then runs UpdateMatrix. The
        /// selection change it raises is held until EndUpdate, which runs after the list box's
        /// EndUpdate so the replayed notification sees the updated list.
        /// </summary>
        public void MoveUp()
        {
            if (!this.CanMoveUp)
            {
                return;
            }

            int currentIndex;
            currentIndex = _listGroups.SelectedIndex;

            this.BeginUpdate();
            _listGroups.BeginUpdate();

            try
            {
                this.RowGroupings.MoveUp(currentIndex);

                System.Collections.ICollection data;
                // new int[1] passes a single zero argument.
                this.Properties.ExecuteCommand(
                    ActionIds.UpdateMatrix,
                    new int[1],
                    out data);

                this.OnSelectedGroupingChanged();
            }
            finally
            {
                _listGroups.EndUpdate();
                this.EndUpdate();
            }
        }

        /// <summary>
        /// Works like MoveUp in the other direction, with the same command and the same update
        /// bracketing.
        /// </summary>
        public void MoveDown()
        {
            if (!this.CanMoveDown)
            {
                return;
            }

            int currentIndex = _listGroups.SelectedIndex;

            this.BeginUpdate();
            _listGroups.BeginUpdate();

            try
            {
                this.RowGroupings.MoveDown(currentIndex);

                System.Collections.ICollection data;
                this.Properties.ExecuteCommand(
                    ActionIds.UpdateMatrix,
                    new int[1],
                    out data);

                this.OnSelectedGroupingChanged();
            }
            finally
            {
                _listGroups.EndUpdate();
                this.EndUpdate();
            }
        }

        public void AddItem()
        {
            WizardGroup smartWizardPage = _childPanel.WizardGroup;

            // Returns the wizard to its first step before the new grouping is shown.
            smartWizardPage.CurrentStepIndex = 0;

            this.BeginUpdate();
            _listGroups.BeginUpdate();

            try
            {
                System.Collections.ICollection resultData;
                this.Properties.ExecuteCommand(
                    ActionIds.AddRowGroup,
                    new int[1],
                    out resultData);

                // Rebuilds and rebinds the list after the command so the new grouping appears; the
                // last entry is then selected as the added one.
                this.SetInitialValues();

                _listGroups.SelectedIndex = _listGroups.Items.Count - 1;
                this.OnSelectedGroupingChanged();
            }
            finally
            {
                _listGroups.EndUpdate();
                this.EndUpdate();
            }
        }


        /// <summary>
        /// Converts the list position into a position in Matrix.RowGroupings by looking up the
        /// bound grouping object. Any exception, for example when nothing is selected, gives -1.
        /// </summary>
        private int GetRowGroupingRealIndex()
        {
            try
            {
                DesignRowGrouping rg = (_listGroups.DataSource as DesignRowGroupingCollection)[_listGroups.SelectedIndex];
                return this.Matrix.RowGroupings.IndexOf(rg);
            }
            catch
            {
                return -1;
            }
        }


        public void Delete()
        {
            if (!this.CanDelete)
            {
                return;
            }

            int currentIndex = _listGroups.SelectedIndex;
            // If the index requested at construction is the one being deleted, it is reset to 0;
            // after deletion it is also clamped to the last valid entry.
            if (_selectedGroupIndex == currentIndex)
            {
                _selectedGroupIndex = 0;
            }

            this.BeginUpdate();
            _listGroups.BeginUpdate();

            try
            {
                System.Collections.ICollection resultData;

                // The delete command takes the grouping's index in the matrix, not its position in
                // the list.
                this.Properties.ExecuteCommand(
                    ActionIds.DeleteDynamicRowGroup,
                    new int[] { GetRowGroupingRealIndex() },
                    out resultData);


                this.SetInitialValues();
                // Keeps the selection in range. With 3 entries and index 2 deleted, 2 remain and 2
                // >= 2, so index 1 is selected; deleting index 0 of 3 leaves index 0 selected.
                if (_listGroups.Items.Count > 0 && currentIndex >= _listGroups.Items.Count)
                    _listGroups.SelectedIndex = _listGroups.Items.Count - 1;
                else
                    _listGroups.SelectedIndex = _listGroups.Items.Count == 0 ? -1 : currentIndex;
                this.OnSelectedGroupingChanged();

                if (_selectedGroupIndex >= _listGroups.Items.Count)
                {
                    _selectedGroupIndex = _listGroups.Items.Count - 1;
                }
            }
            finally
            {
                _listGroups.EndUpdate();
                this.EndUpdate();
            }
        }

        public bool CanMoveUp
        {
            get { return (_listGroups.SelectedIndex > 0); }
        }

        private DesignRowGroupingCollection RowGroupings
        {
            get { return _groupings; }
        }

        /// <summary>
        /// Returns the cached size until OnLayout clears it. The child panel's top is the control
        /// group's bottom plus the gap plus 6: a bottom of 120 and a gap of 4 give 130. The panel
        /// is inset by the indention and takes the remaining height. The reported size is the
        /// client width by the panel's bottom.
        /// </summary>
        private Size DoLayout()
        {
            if (!_isInitialized || _cachedSize != Size.Empty)
            {
                return _cachedSize;
            }

            using (new SuspendLayoutTransaction(this, true))
            {
                int gap = LayoutUtils.GetGap(
                    this.ControlRendering,
                    _controlGroup, _childPanel);

                int panel2Top = _controlGroup.Bottom + gap + 6;

                int indention = LayoutUtils.GetIndention(
                                    this.ControlRendering,
                                    _childPanel);

                _childPanel.SetBounds(
                    indention, panel2Top,
                    this.ClientSize.Width - indention, this.ClientSize.Height - panel2Top);

                panel2Top = _childPanel.Bottom;
                _cachedSize = new Size(this.ClientSize.Width, panel2Top);
            }
            return _cachedSize;
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            // The cache is cleared first so the DoLayout below computes the layout again instead
            // of returning a stale size.
            _cachedSize = Size.Empty;

            base.OnLayout(levent);

            this.DoLayout();
        }

        public Size GetDesiredSize(Size availableSize)
        {
            // availableSize is ignored; the size depends only on the current client size.
            return DoLayout();
        }

        public override Guid UserContext
        {
            // Comes from the page of the wizard's current step.
            get { return _childPanel.WizardGroup.CurrentStep.Page.UserContext; }
        }

        /// <summary>
        /// Once the list box is bound, selects the index requested at construction if it is in
        /// range; otherwise the selection is left unchanged.
        /// </summary>
        private void _listGroups_BindingContextChanged(object sender, EventArgs e)
        {
            int listCount = _listGroups.Items.Count;
            for (; listCount > 0; listCount--)
            {
                if (_selectedGroupIndex < _listGroups.Items.Count)
                {
                    _listGroups.SelectedIndex = _selectedGroupIndex;
                    break;
                }
            }
        }
    }
}
