/*
 * A map view with no settings beyond the inherited Zoom expression.
 */
namespace GrapeCity.QuaveRen.PageReportModel
{
    public sealed class MapDataBoundView : MapView
    {
        public MapDataBoundView()
        {
        }
    }
}
