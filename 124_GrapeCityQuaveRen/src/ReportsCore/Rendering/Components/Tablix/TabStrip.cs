/*
 * Holds the navigation item and slider of a tab strip. It either builds them from a report
 * definition, using the rendering context and a data scope for the navigation item, or takes parts
 * already built.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Tablix
{
    internal class TabStrip : ITabStrip
    {
        public TabStrip(IReportRenderingContext context,
                        GrapeCity.QuaveRen.PageReportModel.TabStrip tabStrip,
                        IDataScopeInternal dataScope)
        {
            // The navigation item needs the context and data scope, but the slider is built from
            // its definition alone.
            this.NavigationItem = new NavigationItem(context, tabStrip.NavigationItem, dataScope);
            this.Slider = new Slider(tabStrip.Slider);
        }

        /// <summary>
        /// Uses the given parts as they are, with no definition or context.
        /// </summary>
        public TabStrip(INavigationItem navigationItem, ISlider slider)
        {
            this.NavigationItem = navigationItem;
            this.Slider = slider;
        }

        public INavigationItem NavigationItem { get; private set; }
        public ISlider Slider { get; private set; }
    }
}
