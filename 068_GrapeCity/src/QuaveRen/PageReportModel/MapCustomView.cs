/*
 * Models a map view centered on an explicit point, with both coordinates defaulting to 50. Its
 * expressions are the base view's, followed by CenterX and CenterY.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
    public sealed class MapCustomView : MapView
    {
        public const double CenterXDefaultValue = 50;

        public const double CenterYDefaultValue = 50;

        public MapCustomView()
            : base()
        {
            // 50 is formatted with the invariant culture as "50" and then parsed as a Float
            // expression, so the text does not depend on the current culture.
            CenterX = ExpressionInfo.Parse(MapCustomView.CenterXDefaultValue.ToString(CultureInfo.InvariantCulture), ExpressionResultType.Float);
            CenterY = ExpressionInfo.Parse(MapCustomView.CenterYDefaultValue.ToString(CultureInfo.InvariantCulture), ExpressionResultType.Float);
        }

        [ExpressionBaseType(typeof(double))]
        [DefaultValue(50)]
        public ExpressionInfo CenterX { get; set; }

        [ExpressionBaseType(typeof(double))]
        [DefaultValue(50)]
        public ExpressionInfo CenterY { get; set; }

        /// <summary>
        /// An iterator: the base expressions and both coordinates are read only during enumeration.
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
