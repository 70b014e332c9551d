/*
 * Cover-flow settings pairing a navigation item with a slider, both read-only.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix
{
	public interface ICoverFlow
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
