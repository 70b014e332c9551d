/*
 * Holds a color scale title: a caption expression, empty by default, and a style that defaults to
 * 8pt bold text. GetExpressions yields the caption, then the style's expressions when a style is
 * set.
 */
using System.Collections.Generic;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;

namespace GrapeCity.QuaveRen.PageReportModel
{
    public sealed class MapColorScaleTitle
    {
        public static readonly string FontSizeDefaultValue;
        public static readonly string FontWeightDefaultValue;

        static MapColorScaleTitle()
        {
            FontSizeDefaultValue = "8pt";
            FontWeightDefaultValue = FontWeight.Bold.ToString();

        }
        public MapColorScaleTitle()
        {
            Caption = ExpressionInfo.FromString(string.Empty);
            Style = new Style {FontSize = FontSizeDefaultValue, FontWeight = FontWeightDefaultValue};
        }

        public ExpressionInfo Caption { get; set; }

        public Style Style { get; set; }

        /// <summary>
        /// An iterator: Caption and Style are read only as the result is enumerated, so later
        /// changes to either are seen.
        /// </summary>
        internal IEnumerable<ExpressionInfo> GetExpressions()
        {
            yield return Caption;
            if (Style != null)
                foreach (var exp in ((IExpressionProvider)Style).GetExpressions())
                    yield return exp;
        }
    }
}
