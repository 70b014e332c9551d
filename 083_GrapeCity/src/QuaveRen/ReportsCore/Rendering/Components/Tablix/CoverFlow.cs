/*
 * Holds a cover flow's navigation item and slider for rendering, either built from the model,
 * where the navigation item's report item is created through the context in the given data scope,
 * or supplied ready-made by the second constructor.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Tablix
{
    internal class CoverFlow : ICoverFlow
    {
        public CoverFlow(ReportRenderingContext context, PageReportModel.CoverFlow coverFlow, IDataScopeInternal dataScope)
        {
            NavigationItem = new NavigationItem(context, coverFlow.NavigationItem, dataScope);
            Slider = new Slider(coverFlow.Slider);
        }

        public CoverFlow(INavigationItem navigationItem, ISlider slider)
        {
            NavigationItem = navigationItem;
            Slider = slider;
        }

        public INavigationItem NavigationItem { get; private set; }

        public ISlider Slider { get; private set; }
    }
}
