using System.Linq;
using System.Collections.Generic;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Represents rules controlling appearance of the current line.
    /// </summary>
    public class MapLineRules
    {
        /// <summary>
        /// Gets or sets a rule associated with width of the current line.
        /// </summary>
        /// <value>A size rule or null.</value>
        public MapSizeRule MapSizeRule { get; set; }

        /// <summary>
        /// Gets or sets a rule associated with color of the current line.
        /// </summary>
        /// <value>A color rule or null.</value>
        public MapColorRule MapColorRule { get; set; }

        internal IEnumerable<ExpressionInfo> GetExpressions()
        {
            // Either rule may be null; with both null the result is empty rather than null. Size
            // rule expressions come before color rule expressions.
            IEnumerable<ExpressionInfo> result = MapSizeRule?.GetExpressions() ?? Enumerable.Empty<ExpressionInfo>();
            if(MapColorRule != null)
                result = result.Concat(MapColorRule.GetExpressions());
            return result;
        }
    }
}
