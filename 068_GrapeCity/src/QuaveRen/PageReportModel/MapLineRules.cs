/*
 * Groups an optional size rule and color rule for map lines; GetExpressions yields the size rule's
 * expressions, then the color rule's, skipping null rules and yielding nothing when both are null.
 */
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
	public class MapLineRules
	{
		public MapLineRules ()
		{
		}

		public MapSizeRule MapSizeRule { get; set; }

		public MapColorRule MapColorRule { get; set; }

		internal IEnumerable<ExpressionInfo> GetExpressions()
		{
			var sizeRuleExpr = (MapSizeRule == null) ? Enumerable.Empty<ExpressionInfo>() : MapSizeRule.GetExpressions();

			return (MapColorRule == null) ? sizeRuleExpr : sizeRuleExpr.Concat(MapColorRule.GetExpressions());
		}
	}
}
