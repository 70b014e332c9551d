using System.Collections.Generic;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
    public sealed class MapColorScaleTitle
    {
        public static readonly string FontSizeDefaultValue = "8pt";

        public static readonly string FontWeightDefaultValue = FontWeight.Bold.ToString();

        /// <summary>
        /// Initializes a new instance of the <see cref="MapColorScaleTitle"/> class.
        /// </summary>
        public MapColorScaleTitle()
        {
            // The caption starts as an empty expression, not null, so GetExpressions never yields
            // a null caption by default.
            Caption = ExpressionInfo.FromString(string.Empty);
            Style = new Style
            {
                FontSize = (ExpressionInfo)FontSizeDefaultValue,
                FontWeight = (ExpressionInfo)FontWeightDefaultValue
            };
        }

        /// <summary>
        /// The title caption of the map color scale.
        /// </summary>
        public ExpressionInfo Caption { get; set; }

        /// <summary>
        /// The <see cref="Style"/> of the color scale title.
        /// </summary>
        public Style Style { get; set; }

        /// <summary>
        /// Lists the caption first, then every expression the style holds, so all of them can be
        /// evaluated when the report runs.
        /// </summary>
        internal IEnumerable<ExpressionInfo> GetExpressions()
        {
            yield return Caption;

            // Style has a public setter and may be set to null; a null style adds nothing.
            if (Style != null)
                foreach (var expression in ((IExpressionContainer)Style).GetExpressions())
                    yield return expression;
        }
    }
}
