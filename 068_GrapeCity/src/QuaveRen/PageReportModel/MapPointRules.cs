/*
 * Groups the optional size, color and marker rules for map points and gathers the expressions of
 * whichever rules are set.
 */
using GrapeCity.Enterprise.Data.Expressions;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.QuaveRen.PageReportModel
{
    public sealed class MapPointRules
    {
        public MapPointRules()
        {
        }

        public MapSizeRule MapSizeRule { get; set; }

        public MapColorRule MapColorRule { get; set; }

        public MapMarkerRule MapMarkerRule { get; set; }

        #region static
        internal IEnumerable<ExpressionInfo> GetExpressions()
        {
            // Starting from an empty sequence means the result is empty, not null, when no rule is
            // set.
            var result = Enumerable.Empty<ExpressionInfo>();

            // Expressions come out in size, color, then marker order, and a rule left null is
            // skipped.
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
        #endregion
    }
}
