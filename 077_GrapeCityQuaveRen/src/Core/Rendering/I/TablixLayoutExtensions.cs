/*
 * Extension method that builds a tablix's layout by passing the context and tablix to a new dmh
 * and returning its BuildLayout result.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix;

namespace GrapeCity.QuaveRen.Core.Rendering.I
{
    internal static class TablixLayoutExtensions
    {
        public static dsm<dsm<dty>> TablixLayout(this dve context, ITablix tablix)
        {
            dmh tablixLayoutPreparator = new dmh(context, tablix);
            return tablixLayoutPreparator.BuildLayout();
        }
    }
}
