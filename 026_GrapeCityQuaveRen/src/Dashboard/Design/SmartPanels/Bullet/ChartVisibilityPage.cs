/*
 * Builds the visibility page. It shows one visibility editor, which works on a wrapper around the
 * report item's Visibility together with the report item itself.
 */
namespace GrapeCity.QuaveRen.Dashboard.Design.SmartPanels.Bullet
{
	using GrapeCity.QuaveRen.Design.Resources.Dashboard;
	using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
	using GrapeCity.QuaveRen.Layout;
	using Controls;

	internal class ChartVisibilityPage : ChartPageBase
	{
		public ChartVisibilityPage(BulletChartDesigner designer)
			: base(designer, "Visibility_Panel")
		{
			InitializeControls();
		}

		#region ControlsInitialization

		private void InitializeControls()
		{
			using (new SuspendLayoutTransaction(this, true))
			{
				Controls.Add(new VisibilityEditor(ServiceProvider, new GrapeCity.QuaveRen.Design.DdrDesigner.Tools.VisibilityWrapper(Designer.ReportItem.Visibility, Designer.ReportItem)));
			}
		}

		#endregion
	}
}
