/*
 * Builds the data page of the bullet chart smart panel. It places two stacked editors bound to the
 * report item, one for the value and one for the target value, both with their captions above.
 * Layout is suspended while the editors are added.
 */
namespace GrapeCity.QuaveRen.Dashboard.Design.SmartPanels.Bullet
{
	using GrapeCity.QuaveRen.Design.Resources.Dashboard;
	using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
	using GrapeCity.QuaveRen.Layout;

	internal class ChartDataPage : ChartPageBase
	{
		public ChartDataPage(BulletChartDesigner designer)
			: base(designer, "Data_Panel")
		{
			InitializeControls();
		}

		#region ControlsInitialization

		private void InitializeControls()
		{
			using (new SuspendLayoutTransaction(this))
			{
				TypedValueEditor valueEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, Resources.BulletChartSmartPanelValueLabel, Designer.ReportItem, "Value");
				Controls.Add(valueEditor);

				// The target value editor is added after the value editor, so it appears below it
				// in the vertical flow.
				TypedValueEditor targetValueEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, Resources.BulletChartSmartPanelTargetValueLabel, Designer.ReportItem, "TargetValue");
				Controls.Add(targetValueEditor);
			}
		}

		#endregion
	}
}
