/*
 * Pairs a navigation item with a slider for a tablix tab strip, built either from a report-model
 * tab strip within a rendering context and data scope, or from ready-made parts; both stay fixed
 * afterwards.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Tablix
{
	internal class TabStrip : ITabStrip
	{
		public TabStrip(ReportRenderingContext context, PageReportModel.TabStrip tabStrip, IDataScopeInternal dataScope)
		{
			NavigationItem = new NavigationItem(context, tabStrip.NavigationItem, dataScope);
			Slider = new Slider(tabStrip.Slider);
		}

		public TabStrip(INavigationItem navigationItem, ISlider slider)
		{
			NavigationItem = navigationItem;
			Slider = slider;
		}

		public INavigationItem NavigationItem { get; private set; }
		public ISlider Slider { get; private set; }
	}
}
