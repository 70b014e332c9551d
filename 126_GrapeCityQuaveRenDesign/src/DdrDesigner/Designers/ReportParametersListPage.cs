/*
 * Shows a report's parameters as a list beside a smart panel that edits the selected parameter,
 * and keeps the two in step. SetInitialValues wraps the report's ReportParameters property in a
 * DesignReportParameterCollection, and BindListBox makes that collection the list's data source.
 * The toolbar calls MoveUp, MoveDown, AddItem and Delete, each inside a BeginUpdate/EndUpdate
 * pair. That pair holds back selection-change notifications until the edit finishes, so listeners
 * receive one event per edit. Layout puts the toolbar-and-list group at the top and lets the child
 * panel fill the space below it.
 */
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DataWindowControls;
using GrapeCity.QuaveRen.PageReportModel;
using System;
using System.Collections;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Rdl.Model;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
    internal class ReportParametersListPage : ReportPageBase, ILayoutElement, ISortableCollectionWithAddEditor
    {
        #region User Interface
        private Design.DdrDesigner.Services.UI.DesignerActionUI.Controls.CollectionToolbar _collectionToolbar;
        private GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls.ListBoxEx _listParameters;
        private GrapeCity.QuaveRen.Design.Controls.AssociatedControlGroup _controlGroup;
        private Design.DdrDesigner.Services.UI.DesignerActionUI.SmartPanelControl _childPanel;
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1805:DoNotInitializeUnnecessarily")]
        private bool _isInitialized = false;
        #endregion

        #region Init
        /// <summary>
        /// The order matters. SetInitialValues runs before the list box exists, so its own
        /// BindListBox call returns early. The explicit BindListBox after InitializeComponent is
        /// the call that actually attaches the data source.
        /// </summary>
        public ReportParametersListPage(ReportDesigner reportDesigner, ReportParameter reportParameter) : base(reportDesigner, true)
        {
            _supressSelectedReportParameterChanged = 0;
            _isSelectedReportParameterChangePending = false;
            _parameterToSelect = reportParameter;
            SetInitialValues();
            InitializeComponent();
            BindListBox();
        }

        private void InitializeComponent()
        {
            _listParameters = new GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls.ListBoxEx(ServiceProvider);
            _collectionToolbar = new Design.DdrDesigner.Services.UI.DesignerActionUI.Controls.CollectionToolbar(this, ServiceProvider);
            _childPanel = new Design.DdrDesigner.Services.UI.DesignerActionUI.SmartPanelControl(ServiceProvider);

            SuspendLayout();
            // _listParameters
            _listParameters.BorderStyle = BorderStyle.None;
            _listParameters.IntegralHeight = false;
            _listParameters.TabIndex = 0;
            _listParameters.SelectedIndexChanged += new EventHandler(_listParameters_SelectedIndexChanged);
            _listParameters.BindingContextChanged += new EventHandler(_listParameters_BindingContextChanged);
            // _controlGroup
            _controlGroup = new GrapeCity.QuaveRen.Design.Controls.AssociatedControlGroup(_collectionToolbar, _listParameters, ServiceProvider);
            _controlGroup.BorderStyle = BorderStyle.FixedSingle;
            // _childPanel
            _childPanel.WizardGroup = ReportSmartPanelBuilder.BuildReportParameterChildSmartPanel(this, ReportDesigner);
            _childPanel.Style = SmartPanelStyle.DocumentView;
            _childPanel.Enabled = false;
            // ReportParametersListPage
            Controls.Clear();
            Controls.Add(_controlGroup);
            Controls.Add(_childPanel);

            ResumeLayout(false);
            _isInitialized = true;
        }

        public void SetStateOfNonactiveTabs(bool enable)
        {
            _childPanel.SetStateOfNonactiveTabs(enable);
        }

        /// <summary>
        /// Applies the index worked out in SetInitialValues once the list has items to select. The
        /// loop body runs at most once: it either applies the pending index and clears it to -1, or
        /// it does nothing. An empty list leaves the pending index in place for a later binding
        /// change.
        /// </summary>
        private void _listParameters_BindingContextChanged(object sender, System.EventArgs e)
        {
            var count = _listParameters.Items.Count;
            for (int i = 0; i < count; i++)
            {
                if (_indexToSelect != -1)
                {
                    _listParameters.SelectedIndex = _indexToSelect;
                    _indexToSelect = -1;
                    break;
                }
            }
        }

        /// <summary>
        /// Compares names exactly and case-sensitively against every parameter, so an empty
        /// collection makes any name unique.
        /// </summary>
        public bool IsUniqueName(string name)
        {
            return _reportParameters.Cast<DesignReportParameter>().All(reportParameter => reportParameter.Name != name);
        }

        private void _listParameters_SelectedIndexChanged(object sender, EventArgs e)
        {
            OnSelectedReportParameterChanged();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Set initial values for variables related to ReportParameters
        /// </summary>
        public void SetInitialValues()
        {
            // If the property is absent or is not a ReportParameterCollection, nothing is
            // initialised and the previous collection stays as it was.
            if (this.Properties["ReportParameters"] is ReportParameterCollection reportParameters)
            {
                var reportParametersProperty = this.Properties.GetPropertyDescriptor("ReportParameters");
                if (reportParametersProperty == null)
                {
                    return;
                }

                if (_parameterToSelect != null)
                {
                    // IndexOf maps the parameter passed to the constructor to its row.
                    // BindingContextChanged later uses this row as the initial selection.
                    _indexToSelect = reportParameters.IndexOf(_parameterToSelect);
                }
                else
                {
                    _indexToSelect = -1;
                }

                var contentService =
                    ServiceProvider.GetService(typeof(IMasterContentService)) as IMasterContentService;
                _reportParameters =
                    new DesignReportParameterCollection(Report, reportParametersProperty, reportParameters, contentService);

                BindListBox();
            }
        }

        /// <summary>
        /// Gets the selected ReportParameter
        /// </summary>
        public DesignReportParameter SelectedReportParameter
        {
            get
            {
                int selectedIndex = _listParameters.SelectedIndex;

                // With no collection or no parameters there is nothing to return, so callers such
                // as CanDelete receive null.
                if (ReportParameters is null || ReportParameters.Count is 0 || selectedIndex > ReportParameters.Count)
                {
                    return null;
                }

                // When nothing is selected in a non-empty list, the first parameter is reported as
                // the selected one.
                if (selectedIndex == -1)
                {
                    return (ReportParameters.Count > 0) ? ReportParameters[0] : ReportParameters[selectedIndex];
                }

                return ReportParameters[selectedIndex];
            }
        }
        #endregion

        #region SelectedReportParameter
        /// <summary>
        /// Works as a nesting counter rather than a flag, so an edit that calls BeginUpdate twice
        /// stays suppressed until both EndUpdate calls have run.
        /// </summary>
        private void BeginUpdate()
        {
            _supressSelectedReportParameterChanged++;
        }

        private void EndUpdate()
        {
            _supressSelectedReportParameterChanged--;

            // Only the outermost EndUpdate replays a notification, and only if one was suppressed
            // in the meantime. A whole move, add or delete therefore raises
            // SelectedReportParameterChanged and ItemChanged exactly once.
            if (_supressSelectedReportParameterChanged == 0 && _isSelectedReportParameterChangePending)
            {
                OnSelectedReportParameterChanged();
            }
        }

        public event EventHandler SelectedReportParameterChanged;

        private void OnSelectedReportParameterChanged()
        {
            // The panel's enabled state is refreshed even while notifications are suppressed, so
            // deleting the last parameter disables the panel straight away.
            SetChildPanelEnabledState();

            if (_supressSelectedReportParameterChanged > 0)
            {
                _isSelectedReportParameterChangePending = true;
                return;
            }

            OnItemChanged();

            SelectedReportParameterChanged?.Invoke(this, EventArgs.Empty);

            //Reset state
            _isSelectedReportParameterChangePending = false;
        }
        #endregion

        #region Private Methods
        private void BindListBox()
        {
            if (_listParameters == null) return;
            // Display and value both use the parameter's Name property, so the list rows show
            // parameter names.
            _listParameters.DisplayMember = "Name";
            _listParameters.ValueMember = "Name";
            _listParameters.DataSource = ReportParameters;
            SetChildPanelEnabledState();
            OnItemChanged();
        }

        private void SetChildPanelEnabledState()
        {
            _childPanel.Enabled = ReportParameters.Count > 0;
        }

        /// <summary>
        /// Gets the ReportParameter entries
        /// </summary>
        /// <returns>Collection of ReportParameter</returns>
        public System.Collections.ICollection GetEntries()
        {
            return ReportParameters;
        }
        #endregion

        #region ISortableCollectionEditor members
        public void MoveUp()
        {
            if (!CanMoveUp) return;

            int index = _listParameters.SelectedIndex;

            // The selection index is captured before the move. Suppression is entered before the
            // list's own BeginUpdate and released after its EndUpdate, so the deferred
            // notification fires once the list has finished redrawing.
            BeginUpdate();
            _listParameters.BeginUpdate();

            try
            {
                ReportParameters.MoveUp(index);
                OnSelectedReportParameterChanged();
            }
            finally
            {
                _listParameters.EndUpdate();
                EndUpdate();
            }
        }

        public void MoveDown()
        {
            if (!CanMoveDown) return;

            int index = _listParameters.SelectedIndex;

            BeginUpdate();
            _listParameters.BeginUpdate();

            try
            {
                ReportParameters.MoveDown(index);
                OnSelectedReportParameterChanged();
            }
            finally
            {
                _listParameters.EndUpdate();
                EndUpdate();
            }
        }
        #endregion

        #region ICollectionWithAddEditor members

        public void AddItem()
        {
            // The editor wizard is reset to its first step, so a newly added parameter opens at
            // the beginning of the panel.
            var wizardGroup = _childPanel.WizardGroup;
            int index = 0;

            wizardGroup.CurrentStepIndex = index;

            BeginUpdate();
            _listParameters.BeginUpdate();

            try
            {
                ReportParameters.AddNew();
                // The new parameter is expected at the end of the list, so the last row is
                // selected.
                _listParameters.SelectedIndex = _listParameters.Items.Count - 1;
                OnSelectedReportParameterChanged();
            }
            finally
            {
                _listParameters.EndUpdate();
                EndUpdate();
            }
        }

        public void Delete()
        {
            if (!CanDelete) return;
            int index = _listParameters.SelectedIndex;

            BeginUpdate();
            _listParameters.BeginUpdate();

            try
            {
                ReportParameters.RemoveAt(index);
                // Picks the row that follows the removed one. Example: with 3 rows, deleting row 2
                // leaves 2 rows, so row 1 is selected. Deleting row 0 keeps index 0, which is now
                // the former row 1. Deleting the only row selects -1.
                if (_listParameters.Items.Count > 0 && index >= _listParameters.Items.Count)
                {
                    _listParameters.SelectedIndex = _listParameters.Items.Count - 1;
                }
                else
                {
                    _listParameters.SelectedIndex = _listParameters.Items.Count == 0 ? -1 : index;
                }

                OnSelectedReportParameterChanged();
            }
            finally
            {
                _listParameters.EndUpdate();
                EndUpdate();
            }
        }

        public event EventHandler ItemChanged;
        private void OnItemChanged()
        {
            ItemChanged?.Invoke(this, EventArgs.Empty);
        }

        public bool CanDelete
        {
            get
            {
                // A read-only parameter cannot be deleted. The index check comes first, so
                // SelectedReportParameter is only read when a row is selected.
                return _listParameters.SelectedIndex >= 0 && !SelectedReportParameter.IsReadonly;
            }
        }

        public bool CanMoveDown
        {
            get
            {
                // True only when a row is selected, it is not the last row, and the selected
                // parameter is not read-only.
                return
                    _listParameters.SelectedIndex >= 0 && _listParameters.SelectedIndex < _listParameters.Items.Count - 1 && !SelectedReportParameter.IsReadonly;
            }
        }

        public bool CanMoveUp
        {
            get
            {
                // Yields true only when the selection is below the first row and neither the
                // selected parameter nor the one directly above it is read-only. The loop never
                // advances its index into the property reads. A read-only selection simply runs
                // the loop down to 0 and returns false.
                for (var selectedIndex = _listParameters.SelectedIndex; selectedIndex > 0; selectedIndex--)
                {
                    if (SelectedReportParameter.IsReadonly)
                        continue;
                    return !ReportParameters[_listParameters.SelectedIndex - 1].IsReadonly;
                }
                return false;
            }
        }
        #endregion

        #region Internal Properties
        public DesignReportParameterCollection ReportParameters => _reportParameters;
        #endregion

        #region Private Fields
        /// <summary>
        /// Size.Empty means the layout is out of date. DoLayout fills it in, and OnLayout clears it
        /// so the next pass recomputes.
        /// </summary>
        private Size _cachedSize = Size.Empty;
        private DesignReportParameterCollection _reportParameters;
        private int _supressSelectedReportParameterChanged;
        private bool _isSelectedReportParameterChangePending;
        private readonly ReportParameter _parameterToSelect;
        private int _indexToSelect = -1;
        #endregion

        #region Layout

        protected override void OnLayout(LayoutEventArgs levent)
        {
            // Layout events can arrive while InitializeComponent is still building the controls;
            // until the list exists there is nothing to arrange.
            if (_listParameters is null) return;
            _cachedSize = Size.Empty;
            base.OnLayout(levent);
            DoLayout();
        }

        private void DoLayout()
        {
            if (!_isInitialized || _cachedSize != Size.Empty) return;

            using (new SuspendLayoutTransaction(this, true))
            {
                int gap = GrapeCity.QuaveRen.Design.Controls.LayoutUtils.GetGap(ControlRendering, _controlGroup, _childPanel);
                // The child panel starts below the list group, after the rendering gap plus a
                // fixed 6 pixels. For example, a group bottom of 100 and a gap of 8 put the
                // panel's top at 114.
                int top = _controlGroup.Bottom + gap + 6;
                int indention = GrapeCity.QuaveRen.Design.Controls.LayoutUtils.GetIndention(ControlRendering, _childPanel);

                // The panel is indented from the left edge and stretches to the right and bottom
                // edges of the client area.
                _childPanel.SetBounds(indention, top, ClientSize.Width - indention,
                                       ClientSize.Height - top);

                top = _childPanel.Bottom;

                _cachedSize = new Size(ClientSize.Width, top);
            }
        }

        Size ILayoutElement.GetDesiredSize(Size availableSize)
        {
            // The desired height ends at the child panel's bottom edge, and the width is whatever
            // width is offered.
            return new Size(availableSize.Width, _childPanel.Bottom);
        }
        #endregion

        /// <summary>
        /// The members from here down expose base-class state publicly, for example to the smart
        /// panel builder that receives this page.
        /// </summary>
        public new PropertyItemProvider Properties => base.Properties;

        public new ReportDesigner ReportDesigner => base.ReportDesigner;
        
        public new IServiceProvider ServiceProvider => base.ServiceProvider;
        
        public new System.ComponentModel.Container GetComponentsToDispose()
        {
            return ComponentsToDispose;
        }

        public void PopulateDatasetLists(GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls.ComboBoxEx target)
        {
            // The target combo box is cleared first, so repeated calls do not duplicate entries.
            // Only non-nested data sets are listed, by name, in the report's order.
            target.Items.Clear();
            foreach (GrapeCity.QuaveRen.PageReportModel.DataSet dataset in Report.DataSets)
            {
                if (!GrapeCity.QuaveRen.Rdl.Model.DataSetExtensions.IsNested(dataset))
                {
                    target.Items.Add(dataset.Name);
                }
            }
        }

        public override Guid UserContext => Design.Win.Internal.BarcodeContexts.ReportParametersSPContext;
    }
}
