using System.Collections.Generic;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Represents the MapColorScaleTitle for legend
    /// </summary>
    public sealed class MapColorScaleTitle
    {
        /// <summary>
        /// Specifies the FontSize StyleAttribute default value.
        /// </summary>
        public static readonly string FontSizeDefaultValue = "8pt";

        /// <summary>
        /// Specifies the Font Weight StyleAttribute default value.
        /// </summary>
        public static readonly string FontWeightDefaultValue = FontWeight.Bold.ToString();

        /// <summary>
        /// Initializes a new instance of the <see cref="MapColorScaleTitle"/> class.
        /// </summary>
        public MapColorScaleTitle()
        {
            // The caption starts as an empty string expression, not null, so it can be yielded
            // without a check.
            Caption = ExpressionInfo.FromString(string.Empty);

            // The title uses a bold font weight by default to stand apart from the scale labels,
            // which share the same 8pt size.
            Style = new Style() { FontSize = FontSizeDefaultValue, FontWeight = FontWeightDefaultValue };
        }

        /// <summary>
        /// Gets or sets the colorScaleTitle's Caption
        /// </summary>
        public ExpressionInfo Caption { get; set; }

        /// <summary>
        /// Gets or sets the style of the map's colorScaleTitle
        /// </summary>
        public Style Style { get; set; }

        internal IEnumerable<ExpressionInfo> GetExpressions()
        {
            // The caption is yielded even when it has been set to null; only the style is guarded.
            yield return Caption;

            if (Style != null)
            {
                // The style's expressions are reached through its explicit IExpressionSource
                // interface, so the cast is required.
                foreach (var expression in ((IExpressionSource)Style).GetExpressions())
                {
                    yield return expression;
                }
            }
        }
    }
}
