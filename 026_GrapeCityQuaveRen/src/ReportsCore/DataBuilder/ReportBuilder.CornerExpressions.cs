/*
 * Collects the parts of a shape that are expressions: each corner rounding radius and the shape
 * style, returned as a lazily evaluated sequence.
 */
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.ReportsCore.DataBuilder
{
    public static partial class ReportBuilder
    {
        /// <summary>
        /// Get RoundingRadius corner expressions
        /// </summary>
        /// <param name="shape">Shape</param>
        /// <returns>Expressions contained in RoundingRadius and ShapeStyle</returns>
        internal static IEnumerable<ExpressionInfo> GetCornerExpressions(this ShapeBase shape)
        {
            // The yield order is fixed: BottomLeft, BottomRight, TopLeft, TopRight, then
            // ShapeStyle. Values that are not expressions are skipped, so the sequence is empty
            // when none of them is an expression.
            var radii = shape.RoundingRadius;
            if (radii.BottomLeft.IsExpression) yield return radii.BottomLeft;
            if (radii.BottomRight.IsExpression) yield return radii.BottomRight;
            if (radii.TopLeft.IsExpression) yield return radii.TopLeft;
            if (radii.TopRight.IsExpression) yield return radii.TopRight;
            if (shape.ShapeStyle.IsExpression) yield return shape.ShapeStyle;
        }
    }
}
