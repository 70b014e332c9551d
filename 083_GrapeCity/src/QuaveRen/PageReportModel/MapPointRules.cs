/*
 * Groups the optional size, color and marker rules of map points and gathers their expressions.
 */
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.QuaveRen.PageReportModel
{
  public sealed class MapPointRules
  {
    public MapPointRules ()
    {
    }

    public MapSizeRule MapSizeRule { get; set; }

    public MapColorRule MapColorRule { get; set; }

    public MapMarkerRule MapMarkerRule { get; set; }

    internal IEnumerable<ExpressionInfo> GetExpressions ()
    {
      // Starting from an empty sequence lets each non-null rule be appended in the order size,
      // color, marker; with no rules set, the result stays empty.
      var expressions = Enumerable.Empty<ExpressionInfo> ();
      if (this.MapSizeRule != null)
        expressions = expressions.Concat (this.MapSizeRule.GetExpressions ());
      if (this.MapColorRule != null)
        expressions = expressions.Concat (this.MapColorRule.GetExpressions ());
      if (this.MapMarkerRule != null)
        expressions = expressions.Concat (this.MapMarkerRule.GetExpressions ());
      return expressions;
    }
  }
}
