/*
 * Bundles an optional size rule and color rule for lines and yields their expressions, size rule
 * first and then color rule.
 */
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
    public class MapLineRules
    {
        public MapLineRules()
        {
        }
        public MapSizeRule MapSizeRule { get; set; }
        public MapColorRule MapColorRule { get; set; }

        internal IEnumerable<ExpressionInfo> GetExpressions()
        {
            // With both rules null the result is an empty sequence, not null, so callers can
            // enumerate it directly.
            var result = MapSizeRule != null ? MapSizeRule.GetExpressions() : Enumerable.Empty<ExpressionInfo>();
            if (MapColorRule != null)
            {
                result = result.Concat(MapColorRule.GetExpressions());
            }

            return result;
        }
    }
}
