using System.Collections.Generic;
using GrapeCity.Enterprise.Data.Expressions;
using System.Linq;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Represents the data members and appearance settings for a polygon map layer.
    /// </summary>
    public sealed class MapPolygonLayer : MapVectorLayer
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MapPolygonLayer"/> class.
        /// </summary>
        public MapPolygonLayer()
        {
            // Every member starts non-null, but the setters allow null later; GetExpressions
            // checks each one except MapPolygonRules itself.
            MapPolygons = new List<MapPolygon>();
            MapPolygonTemplate = new MapPolygonTemplate();
            MapPolygonRules = new MapPolygonRules();
            MapCenterPointTemplate = new MapMarkerTemplate();
            MapCenterPointRules = new MapPointRules();
        }

        /// <summary>
        /// Specifies the appearance settings for the polygons on the map layer.
        /// </summary>
        public MapPolygonTemplate MapPolygonTemplate { get; set; }

        /// <summary>
        /// Specifies rules for the polygons on the map layer.
        /// </summary>
        public MapPolygonRules MapPolygonRules { get; set; }
        /// <summary>
        /// Specifies the appearance settings for the polygon center.
        /// </summary>
        public MapMarkerTemplate MapCenterPointTemplate { get; set; }

        /// <summary>
        /// Specifies rules for the center point of the polygons on the map layer.
        /// </summary>
        public MapPointRules MapCenterPointRules { get; set; }

        /// <summary>
        /// Gets a collection of MapPolygon objects.
        /// </summary>
        public IList<MapPolygon> MapPolygons { get; private set; }

        /// <summary>
        /// Gets a sequence of collections of MapPolygon objects.
        /// </summary>
        public override System.Collections.Generic.IEnumerable<MapSpatialElement> Elements
        {
            // Elements is a live view over MapPolygons, so polygons added afterwards appear
            // without rebuilding anything.
            get { return MapPolygons.Cast<MapSpatialElement>(); }
        }

        internal override IEnumerable<ExpressionInfo> GetExpressions()
        {
            var colorRuleExpressions = base.GetExpressions();
            // MapPolygonRules is dereferenced without a null check; assigning null to it makes
            // this method throw.
            if (this.MapPolygonRules.MapColorRule != null)
            {
                colorRuleExpressions = colorRuleExpressions.Concat(this.MapPolygonRules.MapColorRule.GetExpressions());
            }
            if (MapPolygonTemplate != null)
            {
                colorRuleExpressions = colorRuleExpressions.Concat(MapPolygonTemplate.GetExpressions());
            }
            if (MapCenterPointTemplate != null)
                colorRuleExpressions = colorRuleExpressions.Concat(MapCenterPointTemplate.GetExpressions());

            if (MapCenterPointRules != null)
            {
                colorRuleExpressions = colorRuleExpressions.Concat(MapCenterPointRules.GetExpressions());
            }

            // Per-polygon expressions come last, in list order; an empty list adds nothing.
            colorRuleExpressions = colorRuleExpressions.Concat(MapPolygons.SelectMany(mp => mp.GetExpressions()));
            return colorRuleExpressions;
        }

       
    }
}
