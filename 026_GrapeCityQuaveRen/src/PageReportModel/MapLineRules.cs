/*
 * Groups an optional size rule and an optional color rule for map lines. GetExpressions returns
 * the size rule's expressions followed by the color rule's, skips whichever rule is null, and
 * gives an empty sequence when both are null.
 */
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using System.Collections.Generic;
using System.Linq;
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
			var mapSizeRuleExpr = MapSizeRule != null ? MapSizeRule.GetExpressions() : Enumerable.Empty<ExpressionInfo>();
			var mapColorRuleExpr = mapSizeRuleExpr;
			if (MapColorRule != null)
				mapColorRuleExpr = mapColorRuleExpr.Concat(MapColorRule.GetExpressions());
			return mapColorRuleExpr;

		}
	}
}
