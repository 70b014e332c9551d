/*
 * Exposes tablix layout as a LayoutScope extension by passing the scope and tablix to a new
 * TablixImpl and returning the nested layout function it builds.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix;
using GrapeCity.QuaveRen.Rendering.Core.Tablix;
using GrapeCity.QuaveRen.Rendering.Tablix;
using GrapeCity.QuaveRen.SectionReportModel;

namespace GrapeCity.QuaveRen.Layout
{
    internal static class TablixLayoutExt
    {
        public static LFunc<LFunc<IFragment>> TablixLayout(this LayoutScope context, ITablix tablix)
        {
            var tib = new TablixImpl(context, tablix);
            return tib.BuildLayout();
        }
    }
}
