/*
 * Builds the visibility page of the bullet chart smart panel, adding one visibility editor for the
 * designer's report item inside a layout suspension scope.
 */
using GrapeCity.QuaveRen.Dashboard.Design.SmartPanels.Controls;

namespace GrapeCity.QuaveRen.Dashboard.Design.SmartPanels.Bullet
{
	internal class ChartVisibilityPage : ChartPageBase
	{
		public ChartVisibilityPage(BulletChartDesigner designer)
			: base(designer, "Visibility_Panel")
		{
			InitializeControls();
		}

		private void InitializeControls()
		{
			using (new SuspendLayoutTransaction(this, true))
			{
				Controls.Add(Stack(new VisibilityEditor(ServiceProvider, Designer.ReportItem)));
			}
		}
	}
}
