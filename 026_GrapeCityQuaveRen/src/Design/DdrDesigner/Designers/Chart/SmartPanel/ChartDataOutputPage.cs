/*
 * Shows an element name and output editor for the chart report item, arranged by a
 * StackLayoutManager.
 */
using GrapeCity.QuaveRen.Design;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DataWindowControls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using PageReportModel = GrapeCity.QuaveRen.PageReportModel;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart.SmartPanel
{
	/// <summary>
	/// Summary description for ChartDataOutputPage.
	/// </summary>
	internal class ChartDataOutputPage:ChartPageBase
	{
        public ChartDataOutputPage(ChartDesigner chartDesigner):
            base(chartDesigner,"DataOutput_Panel")
        {
            using (SuspendLayoutTransaction.Create(this))
            {
                this.Controls.Add(new ElementNameAndOutputEditor(this.ServiceProvider, chartDesigner.ReportItem, true, true));
                // The layout manager is added to ComponentsToDispose so that it is disposed
                // together with the page.
                this.ComponentsToDispose.Add(new StackLayoutManager(this, this.ServiceProvider));
            }
        }
    }
}
