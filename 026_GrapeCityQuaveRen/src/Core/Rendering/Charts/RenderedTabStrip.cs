/*
 * Holds a tab strip's navigation item and slider. They are either built from a report model
 * TabStrip within a rendering context and data scope, or passed in ready-made. The setters are
 * private, so both values are fixed once construction ends.
 */
namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix;
	using GrapeCity.QuaveRen.PageReportModel;
	using GrapeCity.QuaveRen.Rendering.Components.Interfaces;
	using GrapeCity.QuaveRen.Rendering;

	internal class RenderedTabStrip : ITabStrip
	{
		public RenderedTabStrip(IReportRenderingContext context, TabStrip tabStrip, IDataScopeInternal dataScope)
		{
			NavigationItem = new NavigationEntry(context, tabStrip.NavigationItem, dataScope);
			Slider = new SliderInfo(tabStrip.Slider);
		}

		public RenderedTabStrip(INavigationItem navigationItem, ISlider slider)
		{
			NavigationItem = navigationItem;
			Slider = slider;
		}

		private INavigationItem _navigationItem;

		public INavigationItem NavigationItem
		{
			get { return _navigationItem; }
			private set { _navigationItem = value; }
		}

		private ISlider _slider;

		public ISlider Slider
		{
			get { return _slider; }
			private set { _slider = value; }
		}
	}
}
