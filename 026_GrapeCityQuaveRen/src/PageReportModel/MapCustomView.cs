using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Represents a custom view for Map visualization.
    /// </summary>
    public sealed class MapCustomView : MapView
    {
        /// <summary>
        /// Specifies the CenterX property default value.
        /// </summary>
        public const double CenterXDefaultValue = 50;

        /// <summary>
        /// Specifies the CenterY property default value.
        /// </summary>
        public const double CenterYDefaultValue = 50;

        /// <summary>
        /// Initializes a new instance of the <see cref="MapCustomView"/> class.
        /// </summary>
        public MapCustomView()
        {
            // Both centers default to 50 percent, which is the middle of the map, and are parsed
            // as Float so they match the double base type.
            CenterX = ExpressionInfo.Parse(CenterXDefaultValue.ToString(CultureInfo.InvariantCulture),
                 ExpressionResultType.Float);
            // The invariant culture keeps "50" free of any culture-specific decimal separator when
            // it is parsed.
            CenterY = ExpressionInfo.Parse(CenterYDefaultValue.ToString(CultureInfo.InvariantCulture),
                  ExpressionResultType.Float);
        }

        /// <summary>
        /// Gets or sets the X center of the custom view in percentage of map width.
        /// </summary>
        [ExpressionBaseType(typeof(double))]
        [DefaultValue(50)]
        public ExpressionInfo CenterX { get; set; }

        /// <summary>
        /// Gets or sets the Y center of the custom view in percentage of map height.
        /// </summary>
        [DefaultValue(50)]
        [ExpressionBaseType(typeof(double))]
        public ExpressionInfo CenterY { get; set; }

        /// <summary>
        /// The centers are yielded after all base view expressions, in the order X then Y.
        /// </summary>
        internal override IEnumerable<ExpressionInfo> GetExpressions()
        {
            foreach (var expression in base.GetExpressions())
            {
                yield return expression;
            }

            yield return CenterX;
            yield return CenterY;
        }
    }
}
