/*
 * A map view type that adds no members or settings of its own to MapView.
 */
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
    public sealed class MapDataBoundView : MapView
    {
        public MapDataBoundView()
            : base()
        {
        }
    }
}
