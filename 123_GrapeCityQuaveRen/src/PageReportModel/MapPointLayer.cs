/*
 * Represents a map layer of points: it owns a list of points, a layer-wide marker template and
 * point rules, and gathers all their expressions. GetExpressions yields the base layer's
 * expressions, then the template's, then the rules', then each point's in list order, and skips a
 * null template or null rules.
 */
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
    public sealed class MapPointLayer : MapVectorLayer
    {
        public MapPointLayer()
        {
            MapPoints = new List<MapPoint>();
            MapPointTemplate = new MapMarkerTemplate();
            MapPointRules = new MapPointRules();
        }

        public MapMarkerTemplate MapPointTemplate { get; set; }
        public MapPointRules MapPointRules { get; set; }
        /// <summary>
        /// The setter is private, so the list object stays the same; callers add or remove points
        /// in it.
        /// </summary>
        public IList<MapPoint> MapPoints { get; private set; }

        /// <summary>
        /// A live cast over MapPoints, so later changes to the list show through it.
        /// </summary>
        public override IEnumerable<MapSpatialElement> Elements => MapPoints.Cast<MapSpatialElement>();

        internal override IEnumerable<ExpressionInfo> GetExpressions()
        {
            var baseExpressions = base.GetExpressions();

            var result = MapPointTemplate != null
                ? baseExpressions.Concat(MapPointTemplate.GetExpressions())
                : baseExpressions;

            if (MapPointRules != null)
            {
                result = result.Concat(MapPointRules.GetExpressions());
            }

            result = result.Concat(MapPoints.SelectMany(p => p.GetExpressions()));

            return result;
        }
    }
}
