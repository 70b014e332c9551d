/*
 * Builds the navigation page of the bullet chart smart panel. It stacks two editors bound to the
 * report item, one for its document map label and one for its bookmark.
 */
namespace GrapeCity.QuaveRen.Dashboard.Design.SmartPanels.Bullet
{
	using GrapeCity.QuaveRen.Design.Resources.Dashboard;
	using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
	using GrapeCity.QuaveRen.Layout;
	using Controls;

	internal class ChartNavigationPage : ChartPageBase
	{
		public ChartNavigationPage(BulletChartDesigner designer)
			: base(designer, "Navigation_Panel")
		{
			InitializeControls();
		}

		#region ControlsInitialization

		private void InitializeControls()
		{
			using (new SuspendLayoutTransaction(this, true))
			{
				Controls.Add(new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, Resources.SparklineSmartPanelDocumentMapLabel, Designer.ReportItem, "Label"));
				Controls.Add(new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, Resources.SparklineSmartPanelBookmarkIDLabel, Designer.ReportItem, "Bookmark"));
			}
		}

		#endregion
	}
}
