/*
 * Implements lineto. It first checks that a renderer is attached and a current point exists. It
 * then pops x and y, maps them through the current transformation matrix, draws a line to the
 * mapped point and stores that point as the new current point.
 */
using System.Numerics;
namespace GrapeCity.Documents.OpenType
{
    using DP = GrapeCity.Documents.PostScript;
    sealed class LineToOperator : OperatorObject
    {
        LineToOperator() : base(DP.PsOperatorType.LineTo, "lineto") { }
        public static readonly LineToOperator Instance = new();
        public override void Execute(PostScriptContext context)
        {
            if (context.Renderer2 == null)
            {
                ErrorThrower.ThrowPsError(DP.PsError.NoPsRenderer);
            }
            if (context.CurrentPointProperty == null)
            {
                ErrorThrower.ThrowPsError(DP.PsError.NoCurrentPoint);
            }
            // The popped values are named y first and x second, and are then rebuilt as (x, y).
            context.OperandStackProperty.Pop2(out PsObjectValue y, out PsObjectValue x);
            Vector2 point = new(x.GetNumber(), y.GetNumber());
            Vector2 transformed = Vector2.Transform(point, context.CurrentMatrixProperty);
            context.Renderer2.LineTo(transformed.X, transformed.Y);
            // The stored current point is already transformed, so later relative operators add to
            // it directly.
            context.CurrentPointProperty = transformed;
        }
    }
}
