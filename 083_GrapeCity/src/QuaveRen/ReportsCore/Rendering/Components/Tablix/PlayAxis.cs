/*
 * Represents a play axis for rendering as a slider plus a docking option string; from the model,
 * the slider is rebuilt as a rendering Slider and the docking option is copied unchanged.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering;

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

        public ISlider Slider {get; private set; }

        public string DockingOption { get; private set; }
    }
}
