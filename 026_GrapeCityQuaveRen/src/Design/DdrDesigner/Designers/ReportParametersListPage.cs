/*
 * Shows a report's parameters in a list box with a collection toolbar for adding, deleting and
 * reordering them, and a child smart panel that edits the selected parameter. SetInitialValues
 * reads the ReportParameters property, wraps it in a DesignReportParameterCollection and binds the
 * list box to it. A change of selection enables or disables the child panel and raises ItemChanged
 * and SelectedReportParameterChanged. The editing operations wrap their work in
 * BeginUpdate/EndUpdate, so the several selection events an edit produces lead to a single
 * notification at the end. Layout places the child panel below the list-and-toolbar group.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DataWindowControls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	using BorderStyle = System.Windows.Forms.BorderStyle;
    internal class ReportParametersListPage : ReportParametersPageBase, ILayoutElement, ISortableCollectionWithAddEditor
    {
        #region Fields

        private CollectionToolbar _collectionToolbar;

        private ListBoxEx _listParameters;
        private AssociatedControlGroup _controlGroup;

        private SmartPanelControl _childPanel;

        private bool _isInitialized;

        private DesignReportParameterCollection _reportParameters;

        /// <summary>
        /// Nesting counter. While it is above zero, selection notifications are deferred and only
        /// recorded in _isSelectedReportParameterChangePending.
        /// </summary>
        private int _supressSelectedReportParameterChanged = 0;
        private bool _isSelectedReportParameterChangePending = false;

        /// <summary>
        /// The parameter passed to the constructor. SetInitialValues turns it into _indexToSelect.
        /// </summary>
        private readonly ReportParameter _parameterToSelect;

        #endregion
	
        #region Construction

        public ReportParametersListPage(ReportDesigner reportDesigner)
            : this(reportDesigner, null)
        {
            
        }

        /// <summary>
        /// Size produced by the last DoLayout. Size.Empty means the layout must be recomputed.
        /// </summary>
        private Size _cachedSize = Size.Empty;
        /// <summary>
        /// Pending selection, applied once when the list box gets its binding context and then
        /// reset to -1.
        /// </summary>
        private int _indexToSelect=-1;

        /// <summary>
        /// Creates a new instance of ReportParametersListPage
        /// </summary>
        /// <param name="reportDesigner">Designer for the data window to which this page belongs.</param>
        /// <param name="reportParameter">Report parameter to select</param>
        public ReportParametersListPage(ReportDesigner reportDesigner, ReportParameter reportParameter)
            : base(reportDesigner)
        {
            _parameterToSelect = reportParameter;
            // This runs before InitializeComponent, so the BindListBox call inside
            // SetInitialValues returns early while _listParameters is null. The explicit
            // BindListBox call below does the binding once the controls exist.
            this.SetInitialValues();

            InitializeComponent();
            BindListBox();
        }

        /// <summary>
        /// Builds and initializes controls in the group
        /// </summary>
        private void InitializeComponent()
        {
            _isInitialized = false;
            _listParameters = new ListBoxEx(this.ServiceProvider, null);

            _collectionToolbar = new CollectionToolbar(this, ServiceProvider);

            _childPanel = new SmartPanelControl(ServiceProvider);
            this.SuspendLayout();

            this.Controls.Clear();
            
            // Configure _listParameters
            _listParameters.BorderStyle = BorderStyle.None;
            _listParameters.IntegralHeight = false;
            _listParameters.TabIndex = 0;
            _listParameters.SelectedIndexChanged += _listParameters_SelectedIndexChanged;      
            _listParameters.BindingContextChanged += new EventHandler(_listParameters_BindingContextChanged);

            // Configure _controlGroup
            _controlGroup = new AssociatedControlGroup(_collectionToolbar, _listParameters, ServiceProvider);
            _controlGroup.BorderStyle = BorderStyle.FixedSingle;

            _childPanel.WizardGroup = ReportSmartPanelBuilder.BuildReportParameterChildSmartPanel(this, ReportDesigner);
            _childPanel.Style = SmartPanelStyle.DocumentView;
            _childPanel.Enabled = false;

            this.Controls.Add(_controlGroup);
            this.Controls.Add(_childPanel);
            this.ResumeLayout(false);

            _isInitialized = true;
        }

        public void SetStateOfNonactiveTabs(bool enable)
        {
            _childPanel.SetStateOfNonactiveTabs(enable);
        }

        void _listParameters_BindingContextChanged(object sender, EventArgs e)
        {
            // A data-bound list box has no items until it has a binding context, so the selection
            // waits until now. For example, constructing the page with the third parameter sets
            // _indexToSelect to 2; index 2 is selected here once and then cleared, so later
            // context changes keep the user's choice.
            if (_listParameters.Items.Count > 0 && _indexToSelect != -1)
            {
                _listParameters.SelectedIndex = _indexToSelect;
                _indexToSelect = -1;
            }
        }

        public bool IsUniqueName(string name)
        {
            // The != comparison of strings is ordinal and case-sensitive. An empty collection
            // makes every name unique.
            return _reportParameters.Cast<DesignReportParameter>().All( reportParameter => reportParameter.Name != name );
        }

        #endregion

        #region Events

        private void _listParameters_SelectedIndexChanged(object sender, EventArgs e)
        {
            OnSelectedReportParameterChanged();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Sets the initial values for this page
        /// </summary>
        public void SetInitialValues()
        {
            object value = Properties["ReportParameters"];
            PropertyDescriptor pd = Properties.GetPropertyDescriptor("ReportParameters");
            // Both the value and its descriptor are required, since the descriptor is passed to
            // the design collection. If either is missing, the page keeps its previous collection.
            if (value == null || pd == null)
                return;

            ReportParameterCollection reportParameters = (ReportParameterCollection)value;
            if (_parameterToSelect != null)
                _indexToSelect = reportParameters.IndexOf(_parameterToSelect);
            else
                _indexToSelect = -1;

            // The master content service may be absent; the as cast then passes null to the
            // collection.
            IMasterContentService mcs = ServiceProvider.GetService(typeof(IMasterContentService)) as IMasterContentService;

            _reportParameters = new DesignReportParameterCollection(Report, pd, reportParameters, mcs);

            BindListBox();
        }

        public DesignReportParameter SelectedReportParameter
        {
            get
            {
                int selectedIndex = _listParameters.SelectedIndex;
                if (ReportParameters == null || ReportParameters.Count == 0 || selectedIndex > ReportParameters.Count)
                    return null;
                // With no selection (-1) the first parameter is returned, so the child panel has a
                // target whenever any parameters exist.
                if (selectedIndex == -1 && ReportParameters.Count > 0)
                    return ReportParameters[0];
                return ReportParameters[selectedIndex];
            }
        }

        #endregion

        #region Member Functions
        
        /// <summary>
        /// Increments the counter that suppresses the SelectedReportParameterChanged notification
        /// </summary>
        private void BeginUpdate()
        {
            _supressSelectedReportParameterChanged ++;
        }

        /// <summary>
        /// Decrements the suppression counter; when it reaches zero and a change is pending we call OnSelectedReportParameterChanged
        /// </summary>
        private void EndUpdate()
        {
            _supressSelectedReportParameterChanged --;
            // Only the outermost EndUpdate, the one that brings the counter back to zero, raises a
            // deferred notification; inner pairs just unwind.
            if (_supressSelectedReportParameterChanged == 0)
                if (_isSelectedReportParameterChangePending)
                    OnSelectedReportParameterChanged();
        }

        /// <summary>
        /// Represents the event handler when the SelectedReportParameterChanged changes.
        /// </summary>
        public event EventHandler SelectedReportParameterChanged;

        /// <summary>
        /// Updates the enabled state of the child panel and, unless notifications are suppressed, raises the SelectedReportParameterChanged
        /// </summary>
        private void OnSelectedReportParameterChanged()
        {
            // The panel state is refreshed even while notifications are suppressed, so it follows
            // the parameter count immediately.
            SetChildPanelEnabledState();

            if (_supressSelectedReportParameterChanged > 0)
            {
                _isSelectedReportParameterChangePending = true;
                return;
            }
            // ItemChanged fires before SelectedReportParameterChanged. The pending flag is cleared
            // afterwards, so a later EndUpdate does not repeat the notification.
            OnItemChanged();
            if (SelectedReportParameterChanged != null)
                SelectedReportParameterChanged(this, EventArgs.Empty);
            _isSelectedReportParameterChangePending = false;
        }

        /// <summary>
        /// This will rebind the DataSource for the listbox to NULL then to ReportParameter 
        /// just to keep the listboxs index on the ReportParameter list.
        /// </summary>
        public void RebindListbox()
        {
            try
            {
                SuspendLayout();
                _listParameters.BeginUpdate();
                // The index is captured before DataSource is cleared, because unbinding empties
                // the list and loses the selection.
                int selectedIndex = _listParameters.SelectedIndex;
                _listParameters.DisplayMember = null;
                _listParameters.DataSource = null;

                BindListBox();
                // If the collection has shrunk, the old index is out of range (for example 4 with
                // only 3 items). The selection is then left as rebinding set it, and only an error
                // is traced; the finally block still resumes drawing and layout.
                if (selectedIndex >= _listParameters.Items.Count)
                {
                    Trace.TraceError("Unable to reset the report parameters listbox binding. Invalid number of report parameters.");
                    return;
                }
                _listParameters.SelectedIndex = selectedIndex;
            }
            finally
            {
                _listParameters.EndUpdate();
                ResumeLayout(false);
            }
        }

        /// <summary>
        /// Initializes the DataSource, DisplayMember and ValueMember for the dataList and figures out the selected index.
        /// </summary>
        private void BindListBox()
        {
            if (_listParameters == null)
                return;
            _listParameters.DisplayMember = "Name";
            _listParameters.ValueMember = "Name";
            // DataSource is assigned after DisplayMember and ValueMember, so items show their
            // names as soon as they are bound.
            _listParameters.DataSource = ReportParameters;
            SetChildPanelEnabledState();
            OnItemChanged();
        }

        /// <summary>
        /// Enabled property of the _childPanel is true when ReportParameters.Count is > 0
        /// </summary>
        private void SetChildPanelEnabledState()
        {
            _childPanel.Enabled = ReportParameters.Count > 0;
        }

        #endregion

        #region ISortableCollectionEditor Members

        /// <summary>
        /// Returns the list of report parameters.
        /// </summary>
        public ICollection GetEntries()
        {
            return ReportParameters;
        }

        /// <summary>
        /// Sets the previous ReportParameter position 
        /// </summary>
        public void MoveUp()
        {
            if (!CanMoveUp)
                return;
            int currIndex = _listParameters.SelectedIndex;
            // Both the page counter and the list box's own update are held. The
            // SelectedIndexChanged events raised while the collection reorders are therefore
            // collapsed into one SelectedReportParameterChanged at EndUpdate.
            BeginUpdate();
            _listParameters.BeginUpdate();
            try
            {
                ReportParameters.MoveUp(currIndex);
                OnSelectedReportParameterChanged();
            }
            finally
            {
                _listParameters.EndUpdate();
                // The list box resumes drawing first; EndUpdate then raises any deferred
                // notification with the list already current.
                EndUpdate();
            }
        }

        public void MoveDown()
        {
            if (!CanMoveDown)
                return;
            int currIndex = _listParameters.SelectedIndex;
            BeginUpdate();
            _listParameters.BeginUpdate();
            try
            {
                ReportParameters.MoveDown(currIndex);
                OnSelectedReportParameterChanged();
            }
            finally
            {
                _listParameters.EndUpdate();
                EndUpdate();
            }
        }

        public void AddItem()
        {
            // The child wizard restarts at its first step, so the new parameter is edited from the
            // beginning.
            _childPanel.WizardGroup.CurrentStepIndex = 0;
            BeginUpdate();
            _listParameters.BeginUpdate();
            try
            {
                ReportParameters.AddNew();
                // The last list entry is selected, the position this code treats as the new
                // parameter's.
                _listParameters.SelectedIndex = _listParameters.Items.Count - 1;
                OnSelectedReportParameterChanged();
            }
            finally
            {
                _listParameters.EndUpdate();
                EndUpdate();
            }
        }

        /// <summary>
        /// Deletes the current report parameter and updates the index of the listbox based on the deletion.
        /// </summary>
        public void Delete()
        {
            if (!CanDelete)
                return;
            int currIndex = _listParameters.SelectedIndex;
            BeginUpdate();
            _listParameters.BeginUpdate();
            try
            {
                ReportParameters.RemoveAt(currIndex);
                // Keeping the same index moves the following item under the selection. If the last
                // item was removed, the new last item is selected, and an empty list gets -1.
                // Example: deleting index 2 of 3 leaves 2 items and selects 1; deleting index 0 of
                // 3 selects 0.
                if (_listParameters.Items.Count > 0 && currIndex >= _listParameters.Items.Count)
                    _listParameters.SelectedIndex = _listParameters.Items.Count - 1;
                else
                    _listParameters.SelectedIndex = (_listParameters.Items.Count == 0 ? -1 : currIndex);
                OnSelectedReportParameterChanged();
            }
            finally
            {
                _listParameters.EndUpdate();
                EndUpdate();
            }
        }

        /// <summary>
        /// Event handler for data changed event
        /// </summary>
        public event EventHandler ItemChanged;

        private void OnItemChanged()
        {
            // The handler is copied to a local, so an unsubscribe between the null check and the
            // call cannot cause a null invocation.
            EventHandler changedHandler = ItemChanged;
            if (changedHandler != null)
            {
                changedHandler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Determines whether the selected report parameter can be deleted
        /// </summary>
        public bool CanDelete
        {
            get
            {
                // Read-only parameters cannot be removed, and a negative index means nothing is
                // selected.
                return _listParameters.SelectedIndex >= 0 && !SelectedReportParameter.IsReadonly;
            }
        }

        public bool CanMoveDown
        {
            get
            {
                // The last item has no position below it, and read-only parameters stay where they
                // are.
                return _listParameters.SelectedIndex >= 0 && _listParameters.SelectedIndex < _listParameters.Items.Count - 1 && !SelectedReportParameter.IsReadonly;
            }
        }
        
        public bool CanMoveUp
        {
            get
            {
                // Index 0 cannot move up. The parameter above must also be editable, so a
                // read-only parameter is never displaced by a move.
                if (_listParameters.SelectedIndex <= 0 || SelectedReportParameter.IsReadonly)
                    return false;
                return !ReportParameters[_listParameters.SelectedIndex-1].IsReadonly; 
            }
        }
        #endregion

        public DesignReportParameterCollection ReportParameters
        {
            get { return _reportParameters; }
        }

        #region LayoutManager

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            if (_listParameters == null)
                return;
            // The cache is cleared on every layout pass, so DoLayout always recomputes the bounds
            // here.
            _cachedSize = Size.Empty;
            DoLayout();
        }

        /// <summary>
        /// Executes the layout of the group.
        /// </summary>
        private void DoLayout()
        {
            // The method skips layout before the controls exist and while the cached size is still
            // valid.
            if (!_isInitialized || _cachedSize != Size.Empty)
                return;

            using (new SuspendLayoutTransaction(this, true))
            {
                int controlGap = LayoutUtils.GetGap(ControlRendering, _controlGroup, _childPanel);
                // The child panel starts below the control group, after the renderer's gap plus 6
                // more units.
                int y = _controlGroup.Bottom + controlGap + 6;

                int indention = LayoutUtils.GetIndention(ControlRendering, _childPanel);
                // The panel fills the client width after the indent and the remaining height.
                // Example: a 300x400 client, group bottom at 150, gap 4 and indent 10 give bounds
                // (10, 160, 290, 240).
                _childPanel.SetBounds(indention, y, ClientSize.Width - indention, ClientSize.Height - y);

                y = _childPanel.Bottom;

                _cachedSize = new Size(ClientSize.Width, y);
            }
        }

        Size ILayoutElement.GetDesiredSize(Size availableSize)
        {
            // The desired height is the child panel's bottom from the last layout, not the
            // available height.
            return new Size(availableSize.Width, _childPanel.Bottom);
        }

        #endregion
    }
}
