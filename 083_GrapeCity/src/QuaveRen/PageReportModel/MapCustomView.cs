/*
 * Describes a map view centered on an explicit point. The constructor sets CenterX and CenterY to
 * float expressions of 50, and GetExpressions yields the inherited Zoom expression followed by
 * both center expressions.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
    public sealed class MapCustomView : MapView
    {
        public const double CenterXDefaultValue = 50;

        public const double CenterYDefaultValue = 50;

        public MapCustomView()
        {
            // The invariant culture keeps the number text the same on every machine locale before
            // it is parsed as a float expression.
            CenterX = ExpressionInfo.Parse(CenterXDefaultValue.ToString(CultureInfo.InvariantCulture), ExpressionResultType.Float);
            CenterY = ExpressionInfo.Parse(CenterYDefaultValue.ToString(CultureInfo.InvariantCulture), ExpressionResultType.Float);
        }

        [ExpressionBaseType(typeof(double))]
        [DefaultValue(50)]
        public ExpressionInfo CenterX { get; set; }

        [DefaultValue(50)]
        [ExpressionBaseType(typeof(double))]
        public ExpressionInfo CenterY { get; set; }

        /// <summary>
        /// Base expressions come first, so the sequence is Zoom, CenterX, CenterY; null centers are
        /// yielded as they are.
        /// </summary>
        internal override IEnumerable<ExpressionInfo> GetExpressions()
        {
            foreach (var expression in base.GetExpressions())
                yield return expression;

            yield return CenterX;
            yield return CenterY;
        }
    }
}
