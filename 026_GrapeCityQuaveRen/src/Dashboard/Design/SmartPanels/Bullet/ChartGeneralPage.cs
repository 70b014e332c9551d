/*
 * Builds the general page of the bullet chart smart panel. The page stacks a name editor for the
 * report item above an editor for its tooltip, and it adds both while layout is suspended.
 */
namespace GrapeCity.QuaveRen.Dashboard.Design.SmartPanels.Bullet
{
	using System.Windows.Forms;
	using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
	using GrapeCity.QuaveRen.Design.Resources.Dashboard;
	using GrapeCity.QuaveRen.Layout;
	using Controls;

	internal sealed class ChartGeneralPage : ChartPageBase
	{
		public ChartGeneralPage(BulletChartDesigner designer)
			: base(designer, "General_Panel")
		{
			InitializeControls();
		}

		#region ControlsInitialization

		private void InitializeControls()
		{
			using (new SuspendLayoutTransaction(this))
			{
				// The name editor comes from the base page's helper and fills its slot in the
				// layout.
				Control editor = CreateReportItemNameEditor(Designer.ReportItem);
				editor.Dock = DockStyle.Fill;
				Controls.Add(editor);

				Controls.Add(new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, Resources.BulletChartSmartPanelTooltipLabel, Designer.ReportItem, "ToolTip"));
			}
		}

		#endregion
	}
}
