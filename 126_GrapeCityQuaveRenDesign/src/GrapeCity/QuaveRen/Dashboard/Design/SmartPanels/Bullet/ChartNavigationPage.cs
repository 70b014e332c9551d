/*
 * Builds the navigation page of the bullet chart smart panel. The constructor passes the designer
 * and a panel key to the base class, then adds two typed value editors, bound to the chart's Label
 * and Bookmark properties, stacked in one control.
 */
using GrapeCity.QuaveRen.Dashboard.Design.SmartPanels.Controls;
using GrapeCity.QuaveRen.Dashboard.Structures.Measurements;
using GrapeCity.QuaveRen.Design.Resources.Dashboard;

namespace GrapeCity.QuaveRen.Dashboard.Design.SmartPanels.Bullet
{
	internal class ChartNavigationPage : ChartPageBase
	{
		public ChartNavigationPage(BulletChartDesigner designer)
			: base(designer, "Navigation_Panel")
		{
			InitializeControls();
		}

		private void InitializeControls()
		{
			// Both editors edit the designer's report item by property name.
			var documentMapLabelEditor = new TypedValueEditor(ServiceProvider,
				Resources.SparklineSmartPanelDocumentMapLabel,
				Designer.ReportItem,
				nameof(BulletChart.Label));
			var bookmarkIDEditor = new TypedValueEditor(ServiceProvider,
				Resources.SparklineSmartPanelBookmarkIDLabel,
				Designer.ReportItem,
				nameof(BulletChart.Bookmark));

			using (new SuspendLayoutTransaction(this, true))
			{
				Controls.Add(Stack(documentMapLabelEditor, bookmarkIDEditor));
			}
		}
	}
}
