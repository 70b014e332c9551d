/*
 * Represents a map layer of lines: it owns a list of lines plus a layer-wide line template and
 * rules, and gathers all their expressions. GetExpressions yields the base layer's expressions,
 * then the template's, then the rules', then each line's in list order, and skips a null template
 * or null rules.
 */
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
    public sealed class MapLineLayer : MapVectorLayer
    {
        public MapLineLayer()
        {
            MapLines = new List<MapLine>();
            MapLineTemplate = new MapLineTemplate();
            MapLineRules = new MapLineRules();
        }

        public MapLineTemplate MapLineTemplate { get; set; }
        public MapLineRules MapLineRules { get; set; }
        /// <summary>
        /// The setter is private, so the list object stays the same; callers add or remove lines in
        /// it.
        /// </summary>
        public IList<MapLine> MapLines { get; private set; }

        public override IEnumerable<MapSpatialElement> Elements => MapLines.Cast<MapSpatialElement>();

        internal override IEnumerable<ExpressionInfo> GetExpressions()
        {
            var baseExpressions = base.GetExpressions();
            var result = MapLineTemplate != null
                ? baseExpressions.Concat(MapLineTemplate.GetExpressions())
                : baseExpressions;

            if (MapLineRules != null)
            {
                result = result.Concat(MapLineRules.GetExpressions());
            }

            // SelectMany is deferred, so lines added to MapLines after this call but before
            // enumeration are still included.
            result = result.Concat(MapLines.SelectMany(l => l.GetExpressions()));
            return result;
        }
    }
}
