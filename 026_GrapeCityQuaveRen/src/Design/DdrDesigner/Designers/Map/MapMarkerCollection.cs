/*
 * Wraps a marker rule's marker list as a design collection, with CreateDesigner giving each marker
 * its own MarkerDesigner.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map
{
    internal sealed class MapMarkerCollection : DesignCollection<PageReportModel.MapMarker, MarkerDesigner>
    {
        private MapMarkerCollection() { }

        /// <summary>
        /// The private constructor forces callers through here, so every collection is initialized
        /// from the rule's own marker list.
        /// </summary>
        public static MapMarkerCollection New(PageReportModel.MapMarkerRule rule)
        {
            var collection = new MapMarkerCollection();
            collection.Initialize(rule.MapMarkers);

            return collection;
        }

        public override MarkerDesigner CreateDesigner(PageReportModel.MapMarker item) => new(item);
    }
}
