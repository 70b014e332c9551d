/*
 * Edits the chart's plot area with a heading and four style editors. The border and fill editors
 * share one style designer over the plot area style, and the series line editor uses a separate
 * designer over the series line style.
 */
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart.SmartPanel
{
	internal class ChartAppearancePlotAreaPage : ChartPageBase
	{
		private StyleBorderEditor styleBorderEditor;
		private StyleBorderEditor _styleSeriesLineEditor;
		private StyleBackgroundFillEditor styleFillEditor;
		private ChildPanelHeadingLabel _headingLabel;

		public ChartAppearancePlotAreaPage(ChartDesigner chartDesigner)
			: base(chartDesigner, "PlotArea_Panel")
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			var styleDesigner = new StyleDesigner(this.Chart.PlotArea.Style, this.Chart) { Site = this.Chart.Site };
			this.styleBorderEditor = new StyleBorderEditor(ServiceProvider, styleDesigner, this.Chart);

			var seriesLineStyleDesigner = new StyleDesigner(this.Chart.PlotArea.SeriesLineStyle, this.Chart) { Site = this.Chart.Site };
			this._styleSeriesLineEditor =
				new StyleBorderEditor(ServiceProvider, seriesLineStyleDesigner, this.Chart, true, CommonSmartPanel.SeriesLine);

			this.styleFillEditor = new StyleBackgroundFillEditor(ServiceProvider, styleDesigner, this.Chart);
			this._headingLabel = new ChildPanelHeadingLabel(ServiceProvider);

			using (new SuspendLayoutTransaction(this))
			{
				this.Controls.Clear();
				this._headingLabel.Text = ChartAppearanceSmartPanel.AppearancePlotAreaTitle;
				this.Controls.Add(this._headingLabel);
				this.Controls.Add(this.styleBorderEditor);
				this.Controls.Add(this.styleFillEditor);
				this.Controls.Add(this._styleSeriesLineEditor);
			}
		}

		public override System.Guid UserContext
		{
			get
			{
				return SmartPanelHelpConstants.ChartAppearanceSPPlotAreaContext;
			}
		}

		/// <summary>
		/// The series line editor appears only for Stacked and PercentStacked subtypes; the subtype
		/// is checked each time the page becomes active, since it may change while the page is
		/// hidden.
		/// </summary>
		protected override void OnIsActiveChanged()
		{
			if (this.IsActive)
			{
				// Nothing changes when the page becomes inactive, so the editor keeps the
				// visibility set at the last activation.
				this._styleSeriesLineEditor.Visible = Chart.Subtype == ChartSubtype.Stacked ||
													 Chart.Subtype == ChartSubtype.PercentStacked;
			}
		}
	}
}
