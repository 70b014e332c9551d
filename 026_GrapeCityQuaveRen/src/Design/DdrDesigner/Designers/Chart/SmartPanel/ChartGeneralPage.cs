/*
 * Builds the chart's General smart-panel page: it clears any existing controls, adds one name
 * editor bound to the chart, and reports the chart data help context.
 */
using System;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart.SmartPanel
{
	internal sealed class ChartGeneralPage: ChartPageBase
	{
		public ChartGeneralPage(ChartDesigner chartDesigner) : base(chartDesigner, "General_Panel")
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			using (new SuspendLayoutTransaction(this))
			{
				Controls.Clear();
				var nameEditor = new ReportItemNameTooltipDataSetNameEditor(ServiceProvider, Chart);
				Controls.Add(nameEditor);
			}
		}

		public override Guid UserContext => SmartPanelHelpConstants.ChartSPDataContext;
	}
}
