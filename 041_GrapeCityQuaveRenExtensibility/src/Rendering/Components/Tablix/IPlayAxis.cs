/*
 * Play-axis settings: a slider and a docking option given as a string.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix
{
	public interface IPlayAxis
	{
		ISlider Slider
		{
			get;
		}
		string DockingOption
		{
			get;
		}
	}
}
