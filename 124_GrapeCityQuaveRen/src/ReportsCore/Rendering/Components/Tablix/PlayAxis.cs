/*
 * Holds a slider and a docking option string for a play axis; the model constructor builds a
 * Slider from the model's slider, which in turn builds its own LabelData.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Tablix
{
	internal class PlayAxis : IPlayAxis
	{
		public PlayAxis(PageReportModel.PlayAxis playAxis)
		{
			Slider = new Slider(playAxis.Slider);
			DockingOption = playAxis.DockingOption;
		}
		public PlayAxis(ISlider slider, string dockingOption)
		{
			Slider = slider;
			DockingOption = dockingOption;
		}
		public ISlider Slider { get; private set; }
		public string DockingOption { get; private set; }
	}
}
