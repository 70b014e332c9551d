/*
 * Smart-panel page for the chart area's border and background fill. It creates a heading and two
 * style editors bound to the chart through the designer's style designer, and adds them with
 * layout suspended.
 */
using System;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart.SmartPanel
{
	internal class ChartAppearanceChartAreaPage : ChartPageBase
	{
		private StyleBorderEditor _styleBorderEditor;
		private StyleBackgroundFillEditor _styleFillEditor;
		private ChildPanelHeadingLabel _headingLabel;

		public ChartAppearanceChartAreaPage(ChartDesigner chartDesigner)
			: base(chartDesigner, "Area_Panel")
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			_styleBorderEditor = new StyleBorderEditor(ServiceProvider, ChartDesigner.StyleDesigner, Chart);
			_styleFillEditor = new StyleBackgroundFillEditor(ServiceProvider, ChartDesigner.StyleDesigner, Chart);
			_headingLabel = new ChildPanelHeadingLabel(ServiceProvider);
			using (new SuspendLayoutTransaction(this))
			{
				// Set our base container properties
				Controls.Clear();
				// Set the caption for the heading panel
				_headingLabel.Text = ChartAppearanceSmartPanel.AppearanceChartAreaTitle;
				// Add our controls to the UI
				Controls.Add(_headingLabel);
				Controls.Add(_styleBorderEditor);
				Controls.Add(_styleFillEditor);
			}
		}

		public override Guid UserContext
		{
			// Help context identifier for the chart-area page.
			get { return SmartPanelHelpConstants.ChartAppearanceSPChartAreaContext; }
		}
	}
}
