/*
 * Tab-strip settings, shaped like ICoverFlow: a navigation item and a slider.
 */
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix
{
	public interface ITabStrip
	{
		INavigationItem NavigationItem
		{
			get;
		}

		ISlider Slider
		{
			get;
		}
	}
}
