/*
 * Serves as the common base for the bullet chart smart panel pages. It keeps the designer and
 * registers the page under a panel name. All derived pages use a vertical flow layout.
 */
namespace GrapeCity.QuaveRen.Dashboard.Design.SmartPanels.Bullet
{
	using System.Windows.Forms;
	using System.Windows.Forms.Layout;
	using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
	using GrapeCity.QuaveRen.PageReportModel;

	internal class ChartPageBase : DesignerActionPage
	{
		private readonly BulletChartDesigner _designer;

		/// <summary>
		/// The page's service provider is taken from the site of the designer's report item, so the
		/// item must already be sited.
		/// </summary>
		protected ChartPageBase(BulletChartDesigner designer, string panelName)
			: base(designer.ReportItem.Site, panelName)
		{
			_designer = designer;
		}

		public BulletChartDesigner Designer
		{
			get
			{
				return this._designer;
			}
		}

		public override LayoutEngine LayoutEngine
		{
			get
			{
				// Every derived page stacks its controls vertically through this shared layout
				// engine instance.
				return VerticalFlowLayoutEngine.Instance;
			}
		}
	}
}
