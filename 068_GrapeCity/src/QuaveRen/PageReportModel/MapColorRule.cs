/*
 * Extends the appearance rule with a ShowInColorScale flag that defaults to true. GetExpressions
 * appends that flag after the five inherited expressions.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Represents a &lt;MapColorRangeRule&gt; or &lt;MapColorPaletteRule&gt; element
    /// in Map Visualization Rule.
    /// </summary>
    public abstract class MapColorRule : MapAppearanceRule
    {
        protected MapColorRule()
        {
            // true.ToString() gives "True", which is parsed as a Boolean expression.
            ShowInColorScale = ExpressionInfo.Parse(true.ToString(), ExpressionResultType.Boolean);
        }

        [ExpressionBaseType(typeof(bool))]
        [DefaultValue(true)]
        public ExpressionInfo ShowInColorScale { get; set; }

        /// <inheritdoc />
        public override IEnumerable<ExpressionInfo> GetExpressions()
            => base.GetExpressions().Concat(new[]{ShowInColorScale});
    }
}
