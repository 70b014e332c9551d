/*
 * Bundles optional size, color and marker rules for points and yields their expressions in that
 * order, skipping any rule that is null.
 */
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
    public sealed class MapPointRules
    {
        /// <summary>
        /// All three rules start null, so a new instance yields no expressions until a rule is set.
        /// </summary>
        public MapPointRules()
        {
        }

        public MapSizeRule MapSizeRule { get; set; }
        public MapColorRule MapColorRule { get; set; }
        public MapMarkerRule MapMarkerRule { get; set; }

        internal IEnumerable<ExpressionInfo> GetExpressions()
        {
            // Starting from an empty sequence lets each rule be appended on its own, so any mix of
            // null and set rules works.
            var result = Enumerable.Empty<ExpressionInfo>();
            if (MapSizeRule != null)
            {
                result = result.Concat(MapSizeRule.GetExpressions());
            }

            if (MapColorRule != null)
            {
                result = result.Concat(MapColorRule.GetExpressions());
            }

            if (MapMarkerRule != null)
            {
                result = result.Concat(MapMarkerRule.GetExpressions());
            }

            return result;
        }
    }
}
