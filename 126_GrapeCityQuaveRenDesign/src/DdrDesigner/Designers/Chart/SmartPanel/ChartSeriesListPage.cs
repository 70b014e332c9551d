/*
 * Shows a chart's series in a list box with a collection toolbar, and below them a child smart
 * panel that edits the selected series. The series collection comes from the designer's
 * "ChartData" shadow property and is bound as the list box data source. Add, delete and reorder go
 * through the sortable-collection interface members, which change the collection and then move the
 * selection to match. Each of those edits runs inside nested BeginUpdate/EndUpdate calls, so the
 * selection-changed notification fires at most once, when the outermost EndUpdate runs. Layout
 * puts the child panel under the toolbar and list group and caches the resulting size until the
 * next layout pass.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Designer;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DataWindowControls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;

#pragma warning disable 1591

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart.SmartPanel
{
    using System.ComponentModel;

    /// <summary>
    /// Keeps this page out of the designer toolbox; it is only created in code, with a chart
    /// designer.
    /// </summary>
    [ToolboxItem(false)]
    internal sealed class ChartSeriesListPage : ChartPageBase, ILayoutElement, ISortableCollectionWithAddEditor
    {
        private CollectionToolbar _collectionToolbar;
        private ListBoxEx lstChartSeries;
        private SmartPanelControl childPanel; // This is the child Smart Panel associated with the selected chart series
        private AssociatedControlGroup _controlGroup;
        private IContainer components;
        /// <summary>
        /// Size.Empty means the layout must be worked out again; DoLayout fills this in and
        /// OnLayout clears it.
        /// </summary>
        private Size _cachedSize = Size.Empty;
        private bool _isInitialized;

        private DesignChartData _chartSeries; // The chart's series collection

        //This is to supress the multiple firing of SelectedChartSeriesChanged event while changing both series items in the ListBoxEx and
        //SmartPanelControl. For this reason BeginUpdate and EndUpdate methods will use to supress this event. And it will fire at the last of the 
        //update process if it required to fire.
        private int _supressSelectedChartSeriesChanged = 0;
        private bool _isSelectedChartSeriesChangePending = false; //As a result.If the event is pending when EndUpdate, it will fire

        /// <summary>
        /// SetSeries runs before InitializeComponent, while the list box is still null, so its
        /// BindListBox call returns early; the BindListBox after InitializeComponent does the real
        /// binding.
        /// </summary>
        public ChartSeriesListPage(ChartDesigner chartDesigner)
            : base(chartDesigner, "SeriesValues_Panel")
        {
            DesignChartData series = ChartDesigner.ShadowProperties["ChartData"].GetValue(chartDesigner) as DesignChartData;
            if (series != null)
                SetSeries(series);
            InitializeComponent();
            BindListBox();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            _isInitialized = false;
            using (new SuspendLayoutTransaction(this))
            {
                this.components = new Container();
                this.lstChartSeries = new ListBoxEx(ServiceProvider, null);
                this._collectionToolbar = new CollectionToolbar(this, ServiceProvider);
                this.childPanel = new SmartPanelControl(ServiceProvider);

                this.SuspendLayout();
                //
                // lstChartSeries
                //
                this.lstChartSeries.BorderStyle = BorderStyle.None;
                this.lstChartSeries.IntegralHeight = false;
                this.lstChartSeries.TabIndex = 0;
                this.lstChartSeries.SelectedIndexChanged += new EventHandler(this.lstChartSeries_SelectedIndexChanged);
                //
                // childPanel
                //
                this.childPanel.WizardGroup = ChartSmartPanelBuilder.BuildSeriesValuesChildSmartPanel(this, this.ChartDesigner);
                this.childPanel.Style = SmartPanelStyle.DocumentView;
                this.childPanel.Enabled = false; //Set disabled initiall until a selected chart series is available

                _controlGroup = new AssociatedControlGroup(_collectionToolbar, lstChartSeries, ServiceProvider)
                {
                    BorderStyle = BorderStyle.FixedSingle
                };
                this.Controls.Add(_controlGroup);

                this.Controls.Add(this.childPanel);
                this.ResumeLayout(false);
                _isInitialized = true;
            }
        }

        public void SetSeries(DesignChartData chartData)
        {
            _chartSeries = chartData;
            BindListBox();
        }

        /// <summary>
        /// Returns null when there are no series, and the first series when nothing is selected.
        /// For example, with three series and SelectedIndex -1 it returns ChartSeries[0]. The loop
        /// body always returns on its first pass.
        /// </summary>
        public DesignChartSeries SelectedChartSeries
        {
            get
            {
                int index = lstChartSeries.SelectedIndex;

                DesignChartData chartValues = ChartSeries;
                while (chartValues != null)
                {
                    if (ChartSeries.Count <= 0 || index > ChartSeries.Count)
                        return null;
                    else if (index == -1 && ChartSeries.Count > 0) // Automatically select the first item if an item is not selected
                        return ChartSeries[0];
                    return ChartSeries[index];
                }

                return null;
            }
        }

        /// <summary>
        /// Uses the selected index, or 0 when nothing is selected, to pick from the static series
        /// of the first series grouping that has any. For example, SelectedIndex 1 returns
        /// StaticSeries[1] of that grouping. Returns null if no grouping has static series.
        /// </summary>
        public DesignStaticMember SelectedSeriesStaticMember
        {
            get
            {
                int index = lstChartSeries.SelectedIndex;
                if (index == -1)
                    index = 0;

                foreach (DesignSeriesGrouping seriesGroup in (DesignSeriesGroupings)ChartDesigner.ShadowProperties["SeriesGroupings"].GetValue(ChartDesigner.ReportItem))
                {
                    if (seriesGroup.StaticSeries != null && seriesGroup.StaticSeries.Count > 0)
                        return seriesGroup.StaticSeries[index];
                }

                return null;
            }
        }

        /// <summary>
        /// Calls may nest; each one must be matched by exactly one EndUpdate.
        /// </summary>
        private void BeginUpdate()
        {
            ++_supressSelectedChartSeriesChanged;
        }

        /// <summary>
        /// Only the call that brings the counter back to zero raises a pending notification, and it
        /// raises it once however many changes happened in between.
        /// </summary>
        private void EndUpdate()
        {
            if (--_supressSelectedChartSeriesChanged == 0 && _isSelectedChartSeriesChangePending)
                OnSelectedChartSeriesChanged();
        }

        /// <summary>
        /// Raised when the currently selected chart series is changed.
        /// </summary>
        public event EventHandler SelectedChartSeriesChanged;

        /// <summary>
        /// The child panel's enabled state is updated right away, even while notifications are held
        /// back; only ItemChanged and SelectedChartSeriesChanged wait.
        /// </summary>
        private void OnSelectedChartSeriesChanged()
        {
            childPanel.Enabled = lstChartSeries.SelectedIndex > -1;

            //Before invoking the event this will supress.
            if (_supressSelectedChartSeriesChanged > 0)
            {
                _isSelectedChartSeriesChangePending = true;
                return;
            }

            OnItemChanged();
            if (SelectedChartSeriesChanged != null)
                SelectedChartSeriesChanged(this, EventArgs.Empty);
            _isSelectedChartSeriesChangePending = false;
        }

        /// <summary>
        /// Clearing the cache forces DoLayout to place the child panel again on every layout pass.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            if (lstChartSeries != null)
                _cachedSize = Size.Empty;
            DoLayout();
        }

        /// <summary>
        /// Does nothing until InitializeComponent is done or while a cached size exists. The child
        /// panel starts below the control group and takes the rest of the client area. For example,
        /// group bottom 80 and gap 4 give y = 90, and the panel height is ClientSize.Height - 90.
        /// </summary>
        private Size DoLayout()
        {
            if (_isInitialized && _cachedSize == Size.Empty)
                using (new SuspendLayoutTransaction(this, true))
                {
                    int y;
                    int gap = LayoutUtils.GetGap(this.ControlRendering, _controlGroup, this.childPanel);
                    y = _controlGroup.Bottom + gap + 6;

                    int indention = LayoutUtils.GetIndention(this.ControlRendering, this.childPanel);
                    this.childPanel.SetBounds(indention, y, ClientSize.Width - indention, ClientSize.Height - y);
                    y = this.childPanel.Bottom;
                    _cachedSize = new Size(ClientSize.Width, y);
                }
            return _cachedSize;
        }

        /// <summary>
        /// The available size is ignored; the desired size is the cached layout width and the child
        /// panel's bottom.
        /// </summary>
        Size ILayoutElement.GetDesiredSize(Size availableSize)
        {
            return DoLayout();
        }

        /// <summary>
        /// Raises the IsActiveChanged event.
        /// </summary>
        protected override void OnIsActiveChanged()
        {
            base.OnIsActiveChanged();
            // Passes this page's active state on to the child panel's current wizard step, if it
            // has one.
            if ((childPanel.WizardGroup.CurrentStep != null))
                childPanel.WizardGroup.CurrentStep.IsActive = IsActive;
        }

        private void lstChartSeries_SelectedIndexChanged(object sender, EventArgs e)
        {
            OnSelectedChartSeriesChanged();
        }

        /// <summary>
        /// Returns early when called before InitializeComponent has created the list box. Each
        /// series is shown by its DesignLabel.
        /// </summary>
        private void BindListBox()
        {
            if (lstChartSeries == null)
                return;
            lstChartSeries.DisplayMember = "DesignLabel";
            lstChartSeries.DataSource = ChartSeries;
            SetChildPanelEnabledState();
        }

        private void SetChildPanelEnabledState()
        {
            childPanel.Enabled = ChartSeries.Count > 0;
        }

        public bool CanDelete
        {
            get
            {
                return lstChartSeries.SelectedIndex >= 0;
            }
        }

        public ICollection GetEntries()
        {
            return ChartSeries;
        }

        /// <summary>
        /// Raised when either the content or the selection in the editor changes.
        /// </summary>
        public event EventHandler ItemChanged;

        private void OnItemChanged()
        {
            if (ItemChanged != null)
                ItemChanged(this, EventArgs.Empty);
        }

        public bool CanMoveDown
        {
            get
            {
                // True only for a selected item that is not the last one.
                return lstChartSeries.SelectedIndex >= 0 && lstChartSeries.SelectedIndex < lstChartSeries.Items.Count - 1;
            }
        }

        /// <summary>
        /// The parameters are evaluated left to right, so Move(i, --i) is Move(i, i - 1). For
        /// example, with series 2 selected, series 2 moves to 1 and the selection follows it to 1.
        /// The notification raised inside the try is held back and then sent once by EndUpdate.
        /// </summary>
        public void MoveUp()
        {
            if (!CanMoveUp)
                return;

            int i = lstChartSeries.SelectedIndex;
            BeginUpdate();
            lstChartSeries.BeginUpdate();
            try
            {
                ChartSeries.Move(i, --i);
                lstChartSeries.SelectedIndex = lstChartSeries.SelectedIndex - 1;
                OnSelectedChartSeriesChanged();
            }
            finally
            {
                lstChartSeries.EndUpdate();
                EndUpdate();
            }
        }

        public void MoveDown()
        {
            if (!CanMoveDown)
                return;

            int i = lstChartSeries.SelectedIndex;
            BeginUpdate();
            lstChartSeries.BeginUpdate();
            try
            {
                ChartSeries.Move(i, ++i);
                lstChartSeries.SelectedIndex = lstChartSeries.SelectedIndex + 1;
                OnSelectedChartSeriesChanged();
            }
            finally
            {
                lstChartSeries.EndUpdate();
                EndUpdate();
            }
        }

        /// <summary>
        /// Sends the child wizard back to its first step before the new series is added. The new
        /// series is then selected as the last list item.
        /// </summary>
        public void AddItem()
        {
            var userContext = this.childPanel.WizardGroup;
            userContext.CurrentStepIndex = 0; //This is the Chart Binding - wizard page
            BeginUpdate();
            lstChartSeries.BeginUpdate();
            try
            {
                ChartSeries.AddNewChartSeries();
                lstChartSeries.SelectedIndex = lstChartSeries.Items.Count - 1;
                OnSelectedChartSeriesChanged();
            }
            finally
            {
                lstChartSeries.EndUpdate();
                EndUpdate();
            }
        }

        /// <summary>
        /// After removal the selection stays at the same index if it still exists, else moves to
        /// the new last item, else to -1. With three items, deleting index 2 selects 1 and deleting
        /// index 0 selects 0. Deleting the only item leaves -1, which disables the child panel.
        /// </summary>
        public void Delete()
        {
            if (!CanDelete)
                return;

            int i = lstChartSeries.SelectedIndex;
            BeginUpdate();
            lstChartSeries.BeginUpdate();
            try
            {
                ChartSeries.RemoveAt(i, true);
                if (lstChartSeries.Items.Count > 0 && i >= lstChartSeries.Items.Count)
                    lstChartSeries.SelectedIndex = lstChartSeries.Items.Count - 1;
                else
                    lstChartSeries.SelectedIndex = lstChartSeries.Items.Count == 0 ? -1 : i;
                OnSelectedChartSeriesChanged();
            }
            finally
            {
                lstChartSeries.EndUpdate();
                EndUpdate();
            }
        }

        /// <summary>
        /// True for any selection past the first item.
        /// </summary>
        public bool CanMoveUp
        {
            get
            {
                return lstChartSeries.SelectedIndex > 0;
            }
        }

        private DesignChartData ChartSeries
        {
            get
            {
                return _chartSeries;
            }
        }

        /// <summary>
        /// Read from the page of the child wizard's current step, so it changes when that step
        /// changes.
        /// </summary>
        public override Guid UserContext
        {
            get { return this.childPanel.WizardGroup.CurrentStep.Page.UserContext; }
        }
    }
}
