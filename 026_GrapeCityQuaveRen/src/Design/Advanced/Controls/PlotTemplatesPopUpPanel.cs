/*
 * Shows a pop-up of chart template buttons grouped by chart family and passes the chosen template
 * type to the callback given to the constructor. The constructor fills eight PlotTemplatesGroup
 * controls and binds the custom scrollbar to the inner panel. Up and Down keys are handled here.
 * The focused group first tries to handle the key itself; otherwise the selection jumps to the
 * neighbouring group in innerPanel.Controls, wrapping at both ends. During keyboard moves every
 * group's BlockMouseMove flag is raised, and a 500 ms timer clears it again.
 */
using System;
using GrapeCity.QuaveRen.Viewer.Win.Controls;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.Advanced.Controls
{
    /// <summary>
    /// Hosts mainPanel, which holds the scrollbar and innerPanel; innerPanel holds the eight
    /// groups.
    /// </summary>
    internal class PlotTemplatesPopUpPanel : PopUpPanel
    {
        private GrapeCity.QuaveRen.Design.Toolbox.HidingScrollbar _scrollbar;
        /// <summary>
        /// Reset timer that ProcessCmdKey enables after each key-driven group change and that
        /// disables itself on its first tick.
        /// </summary>
        private Timer _timer;
        #region Designer
        private IContainer components = null;
        private Panel innerPanel;
        private PlotTemplatesGroup columnGroup;
        private PlotTemplatesGroup lineGroup;
        private PlotTemplatesGroup barGroup;
        private PlotTemplatesGroup spiralGroup;
        private PlotTemplatesGroup pieGroup;
        private PlotTemplatesGroup areaGroup;
        private PlotTemplatesGroup miscGroup;
        private PlotTemplatesGroup polarGroup;
        private VerticalScrollbar scrollbar;
        private Panel mainPanel;

        public PlotTemplatesPopUpPanel(Action<DvChartTemplateType> action)
        {
            InitializeComponent();
            // Must follow InitializeComponent, which creates both scrollbar and innerPanel.
            scrollbar.SetScrolledControl(innerPanel);
            // Each button gets an image, the template type that is handed to action when it is
            // chosen, and display text. Compound labels join two resource strings with a space,
            // e.g. Column + " " + Stacked.
            columnGroup.AddButton(CommonResources.DvChartColumn, DvChartTemplateType.Column, CommonResources.Column, action);
            columnGroup.AddButton(CommonResources.DvChartColumnStacked, DvChartTemplateType.ColumnStacked,
                CommonResources.Column + " " + CommonResources.Stacked, action);
            columnGroup.AddButton(CommonResources.DvChartColumnPercentStacked, DvChartTemplateType.ColumnPercent,
                CommonResources.Column + " " + CommonResources.PercentStacked, action);
            barGroup.AddButton(CommonResources.DvChartBar, DvChartTemplateType.Bar, CommonResources.Bar, action);
            barGroup.AddButton(CommonResources.DvChartBarStacked, DvChartTemplateType.BarStacked,
                CommonResources.Bar + " " + CommonResources.Stacked, action);
            barGroup.AddButton(CommonResources.DvChartBarPercentStacked, DvChartTemplateType.BarPercent,
                CommonResources.Bar + " " + CommonResources.PercentStacked, action);
            lineGroup.AddButton(CommonResources.DvChartLine, DvChartTemplateType.Line, CommonResources.Line, action);
            lineGroup.AddButton(CommonResources.DvChartLineSmooth, DvChartTemplateType.LineSmooth, CommonResources.SmoothLine, action);
            areaGroup.AddButton(CommonResources.DvChartArea, DvChartTemplateType.Area, CommonResources.Area, action);
            areaGroup.AddButton(CommonResources.DvChartAreaStacked, DvChartTemplateType.AreaStacked,
                CommonResources.Area + " " + CommonResources.Stacked, action);
            pieGroup.AddButton(CommonResources.DvChartPie, DvChartTemplateType.Pie, CommonResources.Pie, action);
            pieGroup.AddButton(CommonResources.DvChartDoughnut, DvChartTemplateType.Doughnut, CommonResources.Doughnut, action);
            spiralGroup.AddButton(CommonResources.DvChartSpiral, DvChartTemplateType.Spiral, CommonResources.Spiral, action);
            spiralGroup.AddButton(CommonResources.DvChartSpiralStacked, DvChartTemplateType.SpiralStacked,
                CommonResources.Spiral + " " + CommonResources.Stacked, action);
            spiralGroup.AddButton(CommonResources.DvChartSpiralPercentStacked, DvChartTemplateType.SpiralPercent,
                CommonResources.Spiral + " " + CommonResources.PercentStacked, action);
            polarGroup.AddButton(CommonResources.DvChartPolar, DvChartTemplateType.Polar, CommonResources.Polar, action);
            polarGroup.AddButton(CommonResources.DvChartPolarStacked, DvChartTemplateType.PolarStacked,
                CommonResources.Polar + " " + CommonResources.Stacked, action);
            polarGroup.AddButton(CommonResources.DvChartPolarPercentStacked, DvChartTemplateType.PolarPercent,
                CommonResources.Polar + " " + CommonResources.PercentStacked, action);
            miscGroup.AddButton(CommonResources.DvChartPyramid, DvChartTemplateType.Pyramid, CommonResources.Pyramid, action);
            miscGroup.AddButton(CommonResources.DvChartFunnel, DvChartTemplateType.Funnel, CommonResources.Funnel, action);
            miscGroup.AddButton(CommonResources.DvChartBubble, DvChartTemplateType.Bubble, CommonResources.Bubble, action);
            miscGroup.AddButton(CommonResources.DvChartScatter, DvChartTemplateType.Scatter, CommonResources.Scatter, action);
            miscGroup.AddButton(CommonResources.DvChartGantt, DvChartTemplateType.Gantt, CommonResources.Gantt, action);
            miscGroup.AddButton(CommonResources.DvChartCandlestick, DvChartTemplateType.Candlestick, CommonResources.Candlestick, action);
            miscGroup.AddButton(CommonResources.DvChartHighLowClose, DvChartTemplateType.HighLowClose, CommonResources.HighLowClose, action);
            miscGroup.AddButton(CommonResources.DvChartHighLowOpenClose, DvChartTemplateType.HighLowOpenClose, CommonResources.HighLowOpenClose, action);

            // Created disabled; it runs only between a keyboard group change and its own first
            // Tick.
            _timer = new Timer();
            _timer.Interval = 500;
            _timer.Tick += BlockTimerEventHandler;
            _timer.Enabled = false;
        }

        private void BlockTimerEventHandler(object sender, EventArgs e)
        {
            // Clears the flag on every group, not just the one navigated to, because ProcessCmdKey
            // set it on all of them.
            foreach (var group in innerPanel.Controls.OfType<PlotTemplatesGroup>())
            {
                group.BlockMouseMove = false;
            }

            _timer.Enabled = false;
        }

        /// <summary>
        /// Only Up and Down are intercepted; every other key goes to the base class. Returning true
        /// marks the key as handled.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
                case Keys.Up:
                case Keys.Down:
                    // With no focused group, navigation starts from innerPanel.Controls[0], which
                    // is miscGroup because it was added first in InitializeComponent.
                    var currentGroup =
                        (innerPanel.Controls.OfType<PlotTemplatesGroup>().FirstOrDefault(x => x.Focused) as PlotTemplatesGroup) ??
                        (innerPanel.Controls[0] as PlotTemplatesGroup);
                    // Set on all groups before anything moves; the timer's tick clears it again.
                    innerPanel.Controls.OfType<PlotTemplatesGroup>().ForEach(g => g.BlockMouseMove = true);

                    // The current group gets the first chance at the key; only when it returns
                    // false does the selection jump to another group.
                    if (currentGroup.ProcessedInsideGroup(keyData))
                    {
                        return true;
                    }

                    var index = innerPanel.Controls.IndexOf(currentGroup);
                    PlotTemplatesGroup nextGroup = null;
                    // Up takes the next higher index and Down the next lower one, each wrapping.
                    // With eight groups, Up from index 7 (columnGroup) goes to index 0
                    // (miscGroup), and Down from index 0 goes to index 7.
                    if (keyData == Keys.Up)
                    {
                        if (index < innerPanel.Controls.Count - 1)
                            nextGroup = innerPanel.Controls[index + 1] as PlotTemplatesGroup;
                        else
                            nextGroup = innerPanel.Controls[0] as PlotTemplatesGroup;
                    }

                    if (keyData == Keys.Down)
                    {
                        if (index > 0)
                            nextGroup = innerPanel.Controls[index - 1] as PlotTemplatesGroup;
                        else
                            nextGroup = innerPanel.Controls[innerPanel.Controls.Count - 1] as PlotTemplatesGroup;
                    }

                    // The group being left hides its button tooltips. The next group then selects
                    // a button in the same column; the bool tells SelectButton whether the move
                    // was Down.
                    currentGroup.GetButtons().ForEach(b => currentGroup.HideToolTip(b));
                    nextGroup.SelectButton(currentGroup.GetActiveButtonColumn(), keyData == Keys.Down);
                    // Setting Enabled on a Timer that is already running does not restart it. So
                    // after rapid key presses the block ends at the first pending tick, which can
                    // come less than 500 ms after the latest press.
                    _timer.Enabled = true;
                    return true;
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the control tree: mainPanel holds the scrollbar and innerPanel. innerPanel holds
        /// the groups from miscGroup (index 0) to columnGroup (index 7), the order ProcessCmdKey
        /// navigates. Sizes and layout come from the resource file. On innerPanel, AutoScroll is
        /// switched off, both native scrollbars get a zero Maximum and are hidden, and then
        /// AutoScroll is switched back on. Scrolling is then shown through the custom scrollbar.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PlotTemplatesPopUpPanel));
            this.mainPanel = new System.Windows.Forms.Panel();
            this.scrollbar = new VerticalScrollbar();
            this.innerPanel = new System.Windows.Forms.Panel();
            this.miscGroup = new GrapeCity.QuaveRen.Design.Advanced.Controls.PlotTemplatesGroup();
            this.polarGroup = new GrapeCity.QuaveRen.Design.Advanced.Controls.PlotTemplatesGroup();
            this.spiralGroup = new GrapeCity.QuaveRen.Design.Advanced.Controls.PlotTemplatesGroup();
            this.pieGroup = new GrapeCity.QuaveRen.Design.Advanced.Controls.PlotTemplatesGroup();
            this.areaGroup = new GrapeCity.QuaveRen.Design.Advanced.Controls.PlotTemplatesGroup();
            this.lineGroup = new GrapeCity.QuaveRen.Design.Advanced.Controls.PlotTemplatesGroup();
            this.barGroup = new GrapeCity.QuaveRen.Design.Advanced.Controls.PlotTemplatesGroup();
            this.columnGroup = new GrapeCity.QuaveRen.Design.Advanced.Controls.PlotTemplatesGroup();
            this.mainPanel.SuspendLayout();
            this.innerPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainPanel
            // 
            this.mainPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
            this.mainPanel.Controls.Add(this.scrollbar);
            this.mainPanel.Controls.Add(this.innerPanel);
            resources.ApplyResources(this.mainPanel, "mainPanel");
            this.mainPanel.Name = "mainPanel";
            // 
            // scrollbar
            // 
            this.scrollbar.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
            resources.ApplyResources(this.scrollbar, "scrollbar");
            this.scrollbar.Name = "scrollbar";
            this.scrollbar.ThumbColor = System.Drawing.Color.FromArgb(((int)(((byte)(190)))), ((int)(((byte)(190)))), ((int)(((byte)(190)))));
            this.scrollbar.ThumbWidth = 6;
            // 
            // innerPanel
            // 
            resources.ApplyResources(this.innerPanel, "innerPanel");
            this.innerPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
            this.innerPanel.Controls.Add(this.miscGroup);
            this.innerPanel.Controls.Add(this.polarGroup);
            this.innerPanel.Controls.Add(this.spiralGroup);
            this.innerPanel.Controls.Add(this.pieGroup);
            this.innerPanel.Controls.Add(this.areaGroup);
            this.innerPanel.Controls.Add(this.lineGroup);
            this.innerPanel.Controls.Add(this.barGroup);
            this.innerPanel.Controls.Add(this.columnGroup);
            this.innerPanel.Name = "innerPanel";

            this.innerPanel.AutoScroll = false;
			this.innerPanel.HorizontalScroll.Maximum = 0;
			this.innerPanel.HorizontalScroll.Visible = false;
			this.innerPanel.VerticalScroll.Maximum = 0;
			this.innerPanel.VerticalScroll.Visible = false;
			this.innerPanel.AutoScroll = true;

            // 
            // miscGroup
            // 
            resources.ApplyResources(this.miscGroup, "miscGroup");
            this.miscGroup.Label = "Miscellaneous";
            this.miscGroup.Name = "miscGroup";
            // 
            // polarGroup
            // 
            resources.ApplyResources(this.polarGroup, "polarGroup");
            this.polarGroup.Label = "Polar";
            this.polarGroup.Name = "polarGroup";
            // 
            // spiralGroup
            // 
            resources.ApplyResources(this.spiralGroup, "spiralGroup");
            this.spiralGroup.Label = "Spiral";
            this.spiralGroup.Name = "spiralGroup";
            // 
            // pieGroup
            // 
            resources.ApplyResources(this.pieGroup, "pieGroup");
            this.pieGroup.Label = "Pie";
            this.pieGroup.Name = "pieGroup";
            // 
            // areaGroup
            // 
            resources.ApplyResources(this.areaGroup, "areaGroup");
            this.areaGroup.Label = "Area";
            this.areaGroup.Name = "areaGroup";
            // 
            // lineGroup
            // 
            resources.ApplyResources(this.lineGroup, "lineGroup");
            this.lineGroup.Label = "Line";
            this.lineGroup.Name = "lineGroup";
            // 
            // barGroup
            // 
            resources.ApplyResources(this.barGroup, "barGroup");
            this.barGroup.Label = "Bar";
            this.barGroup.Name = "barGroup";
            // 
            // columnGroup
            // 
            resources.ApplyResources(this.columnGroup, "columnGroup");
            this.columnGroup.Label = "Column";
            this.columnGroup.Name = "columnGroup";
            // 
            // PlotTemplatesPopUpPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.Controls.Add(this.mainPanel);
            this.Name = "PlotTemplatesPopUpPanel";
            this.mainPanel.ResumeLayout(false);
            this.innerPanel.ResumeLayout(false);
            this.innerPanel.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion  Designer
    }
}
