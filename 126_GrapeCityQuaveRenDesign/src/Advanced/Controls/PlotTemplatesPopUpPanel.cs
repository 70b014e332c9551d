/*
 * Shows a scrollable popup of chart template buttons grouped by chart family, and lets the Up and
 * Down keys move the selection between groups. The constructor relies on InitializeComponent
 * having created the groups, then fills each group with buttons that carry the supplied action and
 * a DvChartTemplateType. A key press goes first to the current group, and the panel only picks a
 * neighbouring group when that group does not take the key. During keyboard moves every group
 * ignores mouse movement until the timer ticks and lifts that block.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.Viewer.Win.Controls;

namespace GrapeCity.QuaveRen.Design.Advanced.Controls
{
	internal class PlotTemplatesPopUpPanel : PopUpPanel
	{
		private readonly ScrollbarAdapter _scrollbar;
		/// <summary>
		/// Lifts the mouse-move block that keyboard navigation sets. It starts disabled and its
		/// Tick handler switches it off again, so it ticks once each time it is enabled.
		/// </summary>
		private Timer _timer;
		private IContainer components;
		/// <summary>
		/// Holds only PlotTemplatesGroup children. Their index in Controls, fixed by the Add order
		/// in InitializeComponent, is what the Up and Down keys step through.
		/// </summary>
		private Panel innerPanel;
		private PlotTemplatesGroup columnGroup;
		private PlotTemplatesGroup lineGroup;
		private PlotTemplatesGroup barGroup;
		private PlotTemplatesGroup spiralGroup;
		private PlotTemplatesGroup pieGroup;
		private PlotTemplatesGroup areaGroup;
		private PlotTemplatesGroup miscGroup;
		private PlotTemplatesGroup polarGroup;
		private PlotTemplatesGroup radarGroup;
		private PlotTemplatesGroup rangeGroup;
		private VerticalScrollbar scrollbar;
		private Panel mainPanel;

		public PlotTemplatesPopUpPanel(Action<DvChartTemplateType> action)
		{
			InitializeComponent();
			// Binds the custom scrollbar to innerPanel, whose built-in scrollbars
			// InitializeComponent hides.
			scrollbar.SetScrolledControl(innerPanel);
			// Every button shares the same action and differs only in its image, caption and
			// DvChartTemplateType argument.
			columnGroup.AddButton(CommonResources.DvChartColumn, DvChartTemplateType.Column, CommonResources.Column, action);
			columnGroup.AddButton(CommonResources.DvChartColumnStacked, DvChartTemplateType.ColumnStacked, CommonResources.Column + " " + CommonResources.Stacked, action);
			columnGroup.AddButton(CommonResources.DvChartColumnPercentStacked, DvChartTemplateType.ColumnPercent, CommonResources.Column + " " + CommonResources.PercentStacked, action);
			barGroup.AddButton(CommonResources.DvChartBar, DvChartTemplateType.Bar, CommonResources.Bar, action);
			barGroup.AddButton(CommonResources.DvChartBarStacked, DvChartTemplateType.BarStacked, CommonResources.Bar + " " + CommonResources.Stacked, action);
			barGroup.AddButton(CommonResources.DvChartBarPercentStacked, DvChartTemplateType.BarPercent, CommonResources.Bar + " " + CommonResources.PercentStacked, action);
			lineGroup.AddButton(CommonResources.DvChartLine, DvChartTemplateType.Line, CommonResources.Line, action);
			lineGroup.AddButton(CommonResources.DvChartLineSmooth, DvChartTemplateType.LineSmooth, CommonResources.SmoothLine, action);
			areaGroup.AddButton(CommonResources.DvChartArea, DvChartTemplateType.Area, CommonResources.Area, action);
			areaGroup.AddButton(CommonResources.DvChartAreaStacked, DvChartTemplateType.AreaStacked, CommonResources.Area + " " + CommonResources.Stacked, action);
			areaGroup.AddButton(CommonResources.DvChartAreaPercentStacked, DvChartTemplateType.AreaPercent, CommonResources.Area + " " + CommonResources.PercentStacked, action);
			pieGroup.AddButton(CommonResources.DvChartPie, DvChartTemplateType.Pie, CommonResources.Pie, action);
			pieGroup.AddButton(CommonResources.DvChartDoughnut, DvChartTemplateType.Doughnut, CommonResources.Doughnut, action);
			spiralGroup.AddButton(CommonResources.DvChartSpiral, DvChartTemplateType.Spiral, CommonResources.Spiral, action);
			spiralGroup.AddButton(CommonResources.DvChartSpiralStacked, DvChartTemplateType.SpiralStacked, CommonResources.Spiral + " " + CommonResources.Stacked, action);
			spiralGroup.AddButton(CommonResources.DvChartSpiralPercentStacked, DvChartTemplateType.SpiralPercent, CommonResources.Spiral + " " + CommonResources.PercentStacked, action);
			polarGroup.AddButton(CommonResources.DvChartPolar, DvChartTemplateType.Polar, CommonResources.Polar, action);
			polarGroup.AddButton(CommonResources.DvChartPolarStacked, DvChartTemplateType.PolarStacked, CommonResources.Polar + " " + CommonResources.Stacked, action);
			polarGroup.AddButton(CommonResources.DvChartPolarPercentStacked, DvChartTemplateType.PolarPercent, CommonResources.Polar + " " + CommonResources.PercentStacked, action);
			miscGroup.AddButton(CommonResources.DvChartPyramid, DvChartTemplateType.Pyramid, CommonResources.Pyramid, action);
			miscGroup.AddButton(CommonResources.DvChartFunnel, DvChartTemplateType.Funnel, CommonResources.Funnel, action);
			miscGroup.AddButton(CommonResources.DvChartBubble, DvChartTemplateType.Bubble, CommonResources.Bubble,action);
			miscGroup.AddButton(CommonResources.DvChartScatter, DvChartTemplateType.Scatter, CommonResources.Scatter, action);
			miscGroup.AddButton(CommonResources.DvChartGantt, DvChartTemplateType.Gantt, CommonResources.Gantt, action);
			miscGroup.AddButton(CommonResources.DvChartCandlestick, DvChartTemplateType.Candlestick, CommonResources.Candlestick, action);
			miscGroup.AddButton(CommonResources.DvChartHighLowClose, DvChartTemplateType.HighLowClose, CommonResources.HighLowClose, action);
			miscGroup.AddButton(CommonResources.DvChartHighLowOpenClose, DvChartTemplateType.HighLowOpenClose, CommonResources.HighLowOpenClose, action);
			miscGroup.AddButton(CommonResources.DvChartGauge, DvChartTemplateType.Gauge, CommonResources.Gauge, action);
			radarGroup.AddButton(CommonResources.DvChartRadarArea, DvChartTemplateType.RadarArea, CommonResources.RadarArea, action);
			radarGroup.AddButton(CommonResources.DvChartRadarBubble, DvChartTemplateType.RadarBubble, CommonResources.RadarBubble, action);
			radarGroup.AddButton(CommonResources.DvChartRadarScatter, DvChartTemplateType.RadarScatter, CommonResources.RadarScatter, action);
			radarGroup.AddButton(CommonResources.DvChartRadarLine, DvChartTemplateType.RadarLine, CommonResources.RadarLine, action);
			// The range templates reuse the plain Area, Bar and Column images, so only their
			// captions and template types set them apart.
			rangeGroup.AddButton(CommonResources.DvChartArea, DvChartTemplateType.RangeArea, CommonResources.RangeArea, action);
			rangeGroup.AddButton(CommonResources.DvChartBar, DvChartTemplateType.RangeBar, CommonResources.RangeBar, action);
			rangeGroup.AddButton(CommonResources.DvChartColumn, DvChartTemplateType.RangeColumn, CommonResources.RangeColumn, action);
			// The interval is the hover pause in milliseconds. The timer stays off until an arrow
			// key moves the selection.
			_timer = new Timer
			{
				Interval = 500
			};
			_timer.Tick += BlockTimerEventHandler;
			_timer.Enabled = false;
		}

		/// <summary>
		/// Clears BlockMouseMove on every group once the interval has passed since keyboard
		/// navigation enabled the timer, then stops the timer.
		/// </summary>
		private void BlockTimerEventHandler(object sender, EventArgs e)
		{
			innerPanel.Controls.OfType<PlotTemplatesGroup>().ForEach(b => b.BlockMouseMove = false);
			_timer.Enabled = false;
		}

		/// <summary>
		/// Handles only Up and Down and sends every other key to the base handler. Returning true
		/// marks the key as consumed.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			if (keyData == Keys.Up || keyData == Keys.Down)
			{
				// With no focused group it falls back to Controls[0], which is miscGroup because
				// InitializeComponent added it first.
				var currentGroup = innerPanel.Controls.OfType<PlotTemplatesGroup>().FirstOrDefault(x => x.Focused) ?? innerPanel.Controls[0] as PlotTemplatesGroup;
				// Mouse movement is blocked on every group before the selection moves, and only
				// the timer's Tick lifts the block again.
				innerPanel.Controls.OfType<PlotTemplatesGroup>().ForEach(g => { g.BlockMouseMove = true; });
				// The current group first gets the chance to move within its own buttons. Only
				// when it declines does the selection cross to another group.
				if (currentGroup.ProcessedInsideGroup(keyData))
				{
					_timer.Enabled = true;
					return true;
				}
				int num = innerPanel.Controls.IndexOf(currentGroup);
				PlotTemplatesGroup SelectedGroup = null;
				// Up steps to the next index and Down to the previous one, and both wrap. With ten
				// groups, Up from columnGroup at index 9 goes to miscGroup at 0, and Down from
				// miscGroup at 0 goes to columnGroup at 9.
				if (keyData == Keys.Up)
				{
					SelectedGroup = (num < innerPanel.Controls.Count - 1)
						? innerPanel.Controls[num + 1] as PlotTemplatesGroup
						: innerPanel.Controls[0] as PlotTemplatesGroup;
				}
				if (keyData == Keys.Down)
				{
					SelectedGroup = (num > 0)
						? innerPanel.Controls[num - 1] as PlotTemplatesGroup
						: innerPanel.Controls[innerPanel.Controls.Count - 1] as PlotTemplatesGroup;
				}
				// Tooltips of the group being left are hidden before the new group takes the
				// selection.
				currentGroup.GetButtons().ForEach(b => currentGroup.HideToolTip(b));
				// The active button column carries over, and the second argument is true only for
				// Down.
				SelectedGroup.SelectButton(currentGroup.GetActiveButtonColumn(), keyData == Keys.Down);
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
		/// Must run before the constructor touches any group. Turning AutoScroll off, zeroing and
		/// hiding both scroll bars, then turning AutoScroll back on keeps innerPanel scrollable
		/// without its built-in bars, so only the VerticalScrollbar is shown.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(PlotTemplatesPopUpPanel));
			mainPanel = new Panel();
			scrollbar = new VerticalScrollbar();
			innerPanel = new Panel();
			miscGroup = new PlotTemplatesGroup();
			rangeGroup = new PlotTemplatesGroup();
			polarGroup = new PlotTemplatesGroup();
			radarGroup = new PlotTemplatesGroup();
			spiralGroup = new PlotTemplatesGroup();
			pieGroup = new PlotTemplatesGroup();
			areaGroup = new PlotTemplatesGroup();
			lineGroup = new PlotTemplatesGroup();
			barGroup = new PlotTemplatesGroup();
			columnGroup = new PlotTemplatesGroup();
			mainPanel.SuspendLayout();
			innerPanel.SuspendLayout();
			SuspendLayout();
			// 
			// mainPanel
			// 
			mainPanel.BackColor = Color.FromArgb(241, 241, 241);
			mainPanel.Controls.Add(scrollbar);
			mainPanel.Controls.Add(innerPanel);
			resources.ApplyResources(mainPanel, "mainPanel");
			mainPanel.Name = "mainPanel";
			// 
			// scrollbar
			// 
			scrollbar.BackColor = Color.FromArgb(241, 241, 241);
			resources.ApplyResources(scrollbar, "scrollbar");
			scrollbar.Name = "scrollbar";
			scrollbar.ThumbColor = Color.FromArgb(190, 190, 190);
			scrollbar.ThumbWidth = 6;
			// 
			// innerPanel
			// 
			resources.ApplyResources(innerPanel, "innerPanel");
			innerPanel.BackColor = Color.FromArgb(241, 241, 241);
			innerPanel.Controls.Add(miscGroup);
			innerPanel.Controls.Add(rangeGroup);
			innerPanel.Controls.Add(polarGroup);
			innerPanel.Controls.Add(radarGroup);
			innerPanel.Controls.Add(spiralGroup);
			innerPanel.Controls.Add(pieGroup);
			innerPanel.Controls.Add(areaGroup);
			innerPanel.Controls.Add(lineGroup);
			innerPanel.Controls.Add(barGroup);
			innerPanel.Controls.Add(columnGroup);
			innerPanel.Name = "innerPanel";
			innerPanel.AutoScroll = false;
			innerPanel.HorizontalScroll.Maximum = 0;
			innerPanel.HorizontalScroll.Visible = false;
			innerPanel.VerticalScroll.Maximum = 0;
			innerPanel.VerticalScroll.Visible = false;
			innerPanel.AutoScroll = true;
			// 
			// miscGroup
			// 
			resources.ApplyResources(miscGroup, "miscGroup");
			miscGroup.Label = "Miscellaneous";
			miscGroup.Name = "miscGroup";
			// 
			// rangeGroup
			// 
			resources.ApplyResources(rangeGroup, "rangeGroup");
			rangeGroup.Label = "Range";
			rangeGroup.Name = "rangeGroup";
			// 
			// polarGroup
			// 
			resources.ApplyResources(polarGroup, "polarGroup");
			polarGroup.Label = "Polar";
			polarGroup.Name = "polarGroup";
			// 
			// radarGroup
			// 
			resources.ApplyResources(radarGroup, "radarGroup");
			radarGroup.Label = "Radar";
			radarGroup.Name = "radarGroup";
			// 
			// spiralGroup
			// 
			resources.ApplyResources(spiralGroup, "spiralGroup");
			spiralGroup.Label = "Spiral";
			spiralGroup.Name = "spiralGroup";
			// 
			// pieGroup
			// 
			resources.ApplyResources(pieGroup, "pieGroup");
			pieGroup.Label = "Pie";
			pieGroup.Name = "pieGroup";
			// 
			// areaGroup
			// 
			resources.ApplyResources(areaGroup, "areaGroup");
			areaGroup.Label = "Area";
			areaGroup.Name = "areaGroup";
			// 
			// lineGroup
			// 
			resources.ApplyResources(lineGroup, "lineGroup");
			lineGroup.Label = "Line";
			lineGroup.Name = "lineGroup";
			// 
			// barGroup
			// 
			resources.ApplyResources(barGroup, "barGroup");
			barGroup.Label = "Bar";
			barGroup.Name = "barGroup";
			// 
			// columnGroup
			// 
			resources.ApplyResources(columnGroup, "columnGroup");
			columnGroup.Label = "Column";
			columnGroup.Name = "columnGroup";
			// 
			// PlotTemplatesPopUpPanel
			// 
			resources.ApplyResources(this, "$this");
			AutoScaleMode = AutoScaleMode.Font;
			BackColor = Color.FromArgb(224, 224, 224);
			Controls.Add(mainPanel);
			Name = "PlotTemplatesPopUpPanel";
			mainPanel.ResumeLayout(false);
			innerPanel.ResumeLayout(false);
			innerPanel.PerformLayout();
			ResumeLayout(false);
		}
	}
}
