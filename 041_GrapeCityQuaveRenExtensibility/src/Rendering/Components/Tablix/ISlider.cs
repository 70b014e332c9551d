/*
 * Slider settings: whether it is hidden, and its label data.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix
{
	public interface ISlider
	{
		bool Hidden
		{
			get;
		}
		ILabelData LabelData
		{
			get;
		}
	}
}
