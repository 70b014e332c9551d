/*
 * Shows a matrix's column groupings in a list with a toolbar, and below it a smart panel of
 * settings for the selected grouping, so the user can add, delete and reorder groupings. Add and
 * delete each run a designer command, then rebuild the wrapped collection through
 * SetInitialValues, which rebinds the list, and then pick a new selection. Reordering moves the
 * entry in the collection and then runs the UpdateMatrix command. While an edit is in progress, a
 * nesting counter holds back selection-change notifications and raises one when the outermost edit
 * ends. Layout places the smart panel under the list group and caches the resulting size until the
 * next layout pass.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DataWindowControls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.Controls;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Matrix.SmartPanel
{
    /// <summary>
    /// The page passes itself to its own CollectionToolbar as the collection editor, so the toolbar
    /// works on this page's members.
    /// </summary>
    internal sealed class MatrixColumnGroupsListPage : MatrixGroupsPageBase, ISortableCollectionWithAddEditor
    {
        private SmartPanelControl _childPanel;
        private bool _isInitialized = false;
        private CollectionToolbar _collectionToolbar;
        private AssociatedControlGroup _controlGroup;
        private ListBoxEx _listGroups;
        private DesignColumnGroupingCollection _groupings;
        /// <summary>
        /// Index selected once the list gets a binding context; the single-argument constructor
        /// passes 0.
        /// </summary>
        private int _selectedGroupIndex;
        /// <summary>
        /// Nesting depth of BeginUpdate calls; while it is above zero, OnSelectedGroupingChanged
        /// only records a pending change.
        /// </summary>
        private int _supressSelectedGroupingChanged;
        /// <summary>
        /// Set when a notification arrived during suppression, so that the outermost EndUpdate
        /// replays it once.
        /// </summary>
        private bool _isSelectedGroupingChangePending;

        public MatrixColumnGroupsListPage(MatrixDesigner matrixDesigner, int selectedGroupIndex)
            : base(matrixDesigner, "ColumnGroups_Panel")
        {
            _selectedGroupIndex = selectedGroupIndex;
            _supressSelectedGroupingChanged = 0;
            _isSelectedGroupingChangePending = false;

            // SetInitialValues runs before the controls exist, and its BindListBox call returns
            // early on the null list, so BindListBox is called again after InitializeComponent.
            SetInitialValues();
            InitializeComponent();
            BindListBox();
        }

        public MatrixColumnGroupsListPage(MatrixDesigner matrixDesigner)
            : this(matrixDesigner, 0)
        {
        }

        /// <summary>
        /// Puts the list and toolbar into an AssociatedControlGroup and builds the smart panel's
        /// steps with MatrixSmartPanelBuilder; _isInitialized stays false until every control is
        /// added, so DoLayout ignores layout passes raised in the meantime.
        /// </summary>
        private void InitializeComponent()
        {
            this._isInitialized = false;
            this._childPanel = new SmartPanelControl(this.ServiceProvider);
            this._listGroups = new ListBoxEx(this.ServiceProvider, null);
            this._collectionToolbar = new CollectionToolbar((INonSortableCollectionEditor)this, this.ServiceProvider);
            _childPanel = new SmartPanelControl(this.ServiceProvider);

            this.SuspendLayout();

            this.Controls.Clear();

            // listGroups
            _listGroups.BorderStyle = System.Windows.Forms.BorderStyle.None;
            _listGroups.IntegralHeight = false;
            _listGroups.TabIndex = 0;
            _listGroups.SelectedIndexChanged += OnSelectedIndexChanged;

            _controlGroup = new AssociatedControlGroup(_collectionToolbar, _listGroups, ServiceProvider);
            _controlGroup.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;

            _childPanel.WizardGroup = MatrixSmartPanelBuilder.BuildColumnGroupsSmartPanel(MatrixDesigner, this);
            _childPanel.Style = SmartPanelStyle.DocumentView;

            this.Controls.Add(_controlGroup);
            this.Controls.Add(_childPanel);

            this.ResumeLayout(false);

            _isInitialized = true;
        }

        private void OnSelectedIndexChanged(object sender, EventArgs e)
        {
            OnSelectedGroupingChanged();
        }

        /// <summary>Packs smart panel values into local properties.</summary>
        public void SetInitialValues()
        {
            // A new wrapper is built over the matrix's current ColumnGroupings; AddItem and Delete
            // call this again so the list shows the command's result.
            _groupings = new DesignColumnGroupingCollection(Matrix.ColumnGroupings, Matrix);

            BindListBox();
        }

        /// <summary>Notify the ColumnGroupings that the name of the selected ColumnGrouping has changed.</summary>
        public void RefreshGroupingName()
        {
            _groupings.NotifyListItemChanged(ColumnGrouping);
        }

        /// <summary>
        /// Returns false as soon as a second match is found, so a name held by exactly one
        /// grouping, such as the selected one's own name, still passes; for names A, B, A and "A",
        /// the check fails at the third entry.
        /// </summary>
        public bool CheckForUniqueGroupingName(string name)
        {
            int count = 0;
            foreach (DesignColumnGrouping column in _groupings)
            {
                if (column.Name == name)
                    ++count;
                if (count > 1)
                    return false;
            }
            return true;
        }

        public int ColumnGroupingIndex
        {
            get { return _listGroups.SelectedIndex; }
        }

        /// <summary>Gets the selected column grouping.</summary>
        /// <value>The selected column grouping.</value>
        public DesignColumnGrouping ColumnGrouping
        {
            // With no selection (-1), the first grouping is returned; null is returned when the
            // collection is missing or empty.
            get
            {
                int index = _listGroups.SelectedIndex;
                if (ColumnGroupings == null || ColumnGroupings.Count == 0 || index > ColumnGroupings.Count)
                    return null;
                if (index == -1 && ColumnGroupings.Count > 0)
                    return ColumnGroupings[0];
                return ColumnGroupings[index];
            }
        }

        /// <summary>
        /// Must be paired with EndUpdate, which every caller here does in a finally block; nesting
        /// is allowed.
        /// </summary>
        private void BeginUpdate()
        {
            _supressSelectedGroupingChanged++;
        }

        private void EndUpdate()
        {
            _supressSelectedGroupingChanged--;
            // Only the call that brings the depth back to zero replays a deferred notification.
            if (_supressSelectedGroupingChanged == 0
                && _isSelectedGroupingChangePending)
            {
                OnSelectedGroupingChanged();
            }
        }

        protected override void OnSelectedGroupingChanged()
        {
            // List SelectedIndexChanged events raised while rebinding inside an edit also land
            // here and are folded into one later notification.
            if (_supressSelectedGroupingChanged > 0)
            {
                _isSelectedGroupingChangePending = true;
                return;
            }

            // ItemChanged listeners are told before the base class handles the new selection.
            OnItemChanged();
            base.OnSelectedGroupingChanged();
            _isSelectedGroupingChangePending = false;
        }

        #region IDisposable Members

        protected override void Dispose(bool disposing)
        {
            // The wizard group that InitializeComponent builds for the child panel is disposed
            // along with the page.
            if (_childPanel.WizardGroup != null)
            {
                _childPanel.WizardGroup.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion IDisposable Members

        private void BindListBox()
        {
            if (_listGroups == null)
                return;
            // The grouping Name is used both as the shown text and as the value.
            this._listGroups.DisplayMember = "Name";
            this._listGroups.ValueMember = "Name";
            this._listGroups.DataSource = this.ColumnGroupings;
            // The handler applies _selectedGroupIndex once the list can be bound.
            this._listGroups.BindingContextChanged += new EventHandler(_listGroups_BindingContextChanged);
        }

        #region ISortableCollectionEditor Members

        public bool CanDelete
        {
            get
            {
                // Needs a selection and at least two items, so the last remaining grouping cannot
                // be deleted.
                return (_listGroups.SelectedIndex >= 0) && _listGroups.Items.Count > 1;
            }
        }

        public ICollection GetEntries()
        {
            return ColumnGroupings;
        }

        public event EventHandler ItemChanged;

        private void OnItemChanged()
        {
            EventHandler handler = ItemChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        public bool CanMoveDown
        {
            get { return _listGroups.SelectedIndex < _listGroups.Items.Count - 1; }
        }

        public bool CanMoveUp
        {
            get { return _listGroups.SelectedIndex > 0; }
        }

        public void MoveUp()
        {
            if (!CanMoveUp)
                return;

            ICollection addedElements = null;
            int index = _listGroups.SelectedIndex;
            // The page counter and the list's own update are both started, so the
            // OnSelectedGroupingChanged call inside is only recorded and is raised once by
            // EndUpdate in the finally block.
            BeginUpdate();
            _listGroups.BeginUpdate();
            try
            {
                ColumnGroupings.MoveUp(index);
                Properties.ExecuteCommand(DdrCommands.UpdateMatrix, new int[1], out addedElements);
                OnSelectedGroupingChanged();
            }
            finally
            {
                _listGroups.EndUpdate();
                EndUpdate();
            }
        }

        public void MoveDown()
        {
            if (!CanMoveDown) return;

            ICollection addedElements = null;
            int index = _listGroups.SelectedIndex;
            BeginUpdate();
            _listGroups.BeginUpdate();
            try
            {
                ColumnGroupings.MoveDown(index);
                Properties.ExecuteCommand(DdrCommands.UpdateMatrix, new int[1], out addedElements);
                OnSelectedGroupingChanged();
            }
            finally
            {
                _listGroups.EndUpdate();
                EndUpdate();
            }
        }

        #region ICollectionEditor Members

        public void AddItem()
        {
            // The smart panel is sent back to its first step before the new grouping is added.
            _childPanel.WizardGroup.CurrentStepIndex = 0;
            ICollection addedElements = null;
            BeginUpdate();
            _listGroups.BeginUpdate();
            try
            {
                Properties.ExecuteCommand(DdrCommands.AddColumnGroup, new int[1], out addedElements);
                SetInitialValues();
                // The last entry of the rebuilt list is selected after the add command.
                _listGroups.SelectedIndex = _listGroups.Items.Count - 1;
                OnSelectedGroupingChanged();
            }
            finally
            {
                _listGroups.EndUpdate();
                EndUpdate();
            }
        }

        public void Delete()
        {
            if (!CanDelete)
                return;

            ICollection removedElements = null;
            int index = _listGroups.SelectedIndex;
            BeginUpdate();
            _listGroups.BeginUpdate();
            try
            {
                Properties.ExecuteCommand(DdrCommands.DeleteDynamicColumnGroup, new int[]{index}, out removedElements);
                SetInitialValues();
                // Keeps the same position, so the next grouping moves into place, or steps back
                // when the last one was removed: of four items, deleting index 3 leaves three and
                // selects index 2, while deleting index 1 selects index 1.
                if (_listGroups.Items.Count > 0 && index >= _listGroups.Items.Count)
                    _listGroups.SelectedIndex = _listGroups.Items.Count - 1;
                else
                    _listGroups.SelectedIndex = _listGroups.Items.Count == 0 ? -1 : index;
                OnSelectedGroupingChanged();
            }
            finally
            {
                _listGroups.EndUpdate();
                EndUpdate();
            }
        }

        #endregion ICollectionEditor Members

        #endregion ISortableCollectionEditor Members

        public DesignColumnGroupingCollection ColumnGroupings
        {
            get { return this._groupings; }
        }

        #region IAutoSizingContainer Members
        /// <summary>
        /// Size.Empty means the layout has to be worked out again.
        /// </summary>
        private Size _cachedSize = Size.Empty;

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            // Clearing the cache makes DoLayout recompute the bounds on every layout pass.
            _cachedSize = Size.Empty;
            DoLayout();
        }

        private Size DoLayout()
        {
            // Does nothing until InitializeComponent has finished or while a cached size exists.
            if (_isInitialized && _cachedSize == Size.Empty)
            {
                using (new SuspendLayoutTransaction(this, true))
                {
                    int gap = LayoutUtils.GetGap(ControlRendering, _controlGroup, _childPanel);
                    // Example: group bottom 100 and gap 4 give top 110; with indent 8 and a client
                    // size of 300×500, the panel gets bounds (8, 110, 292, 390).
                    int top = _controlGroup.Bottom + gap + 6;
                    int indention = LayoutUtils.GetIndention(ControlRendering, _childPanel);
                    _childPanel.SetBounds(indention, top, ClientSize.Width - indention, ClientSize.Height - top);
                    top = _childPanel.Bottom;
                    // The cached height is the panel's bottom, which equals ClientSize.Height
                    // because the panel fills the rest of the client area.
                    _cachedSize = new Size(ClientSize.Width, top);
                }
            }
            return _cachedSize;
        }

        /// <summary>
        /// availableSize is not used; the cached or newly computed layout size is returned.
        /// </summary>
        public Size GetDesiredSize(Size availableSize)
        {
            return DoLayout();
        }

        #endregion IAutoSizingContainer Members

        #region IItemEditorSite Members

        public override Guid UserContext
        {
            // Help context follows whichever wizard step the smart panel is showing.
            get { return _childPanel.WizardGroup.CurrentStep.Page.UserContext; }
        }

        #endregion IItemEditorSite Members

        private void _listGroups_BindingContextChanged(object sender, EventArgs e)
        {
            // Selects the index given at construction once the bound list has items.
            if (_listGroups.Items.Count > 0)
            {
                _listGroups.SelectedIndex = _selectedGroupIndex;
            }
        }
    }
}
