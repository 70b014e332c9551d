/*
 * Wraps a marker rule's list of map markers as a design-time collection that pairs each marker
 * with its own MarkerDesigner.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map
{
    internal sealed class MapMarkerCollection : DesignCollection<MapMarker, MarkerDesigner>
    {
        /// <summary>
        /// Private, so instances come only from New, which fills them from a rule.
        /// </summary>
        private MapMarkerCollection() { }

        public static MapMarkerCollection New(MapMarkerRule rule)
        {
            var result = new MapMarkerCollection();
            result.Initialize(rule.MapMarkers);
            return result;
        }

        public override MarkerDesigner CreateDesigner(MapMarker item) => new(item);
    }
}
