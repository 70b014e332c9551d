/*
 * Implements rcurveto. It needs a renderer and a current point, then pops six numbers giving two
 * control points and an end point relative to the current point. These offsets are mapped through
 * the current matrix without its translation and added to the current point. The cubic curve is
 * then drawn, and its end becomes the new current point.
 */
using System.Numerics;
namespace GrapeCity.Documents.OpenType
{
    using DP = GrapeCity.Documents.PostScript;
    sealed class RCurveToOperator : OperatorObject
    {
        RCurveToOperator() : base(DP.PsOperatorType.RCurveTo, "rcurveto") { }
        public static readonly RCurveToOperator Instance = new();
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
            // The two Pop3 calls name the values y3 x3 y2, then x2 y1 x1, so the operands read x1
            // y1 x2 y2 x3 y3 from bottom to top.
            context.OperandStackProperty.Pop3(out PsObjectValue y3, out PsObjectValue x3, out PsObjectValue y2);

            context.OperandStackProperty.Pop3(out PsObjectValue x2, out PsObjectValue y1, out PsObjectValue x1);
            Vector2 point1 = new(x1.GetNumber(), y1.GetNumber());
            Vector2 point2 = new(x2.GetNumber(), y2.GetNumber());
            Vector2 point3 = new(x3.GetNumber(), y3.GetNumber());
            Matrix3x2 matrix = context.CurrentMatrixProperty;
            // Zeroing M31 and M32 drops the translation because the operands are offsets: under a
            // translate of (100, 0), an offset of (10, 0) stays (10, 0) and does not become (110,
            // 0).
            matrix.M31 = 0;
            matrix.M32 = 0;
            Vector2 control1 = Vector2.Transform(point1, matrix);
            Vector2 control2 = Vector2.Transform(point2, matrix);
            Vector2 end = Vector2.Transform(point3, matrix);
            // The current point is already in device space, so the mapped offsets are added to it
            // with no further transform.
            Vector2 current = context.CurrentPointProperty.Value;
            control1.X += current.X;
            control1.Y += current.Y;
            control2.X += current.X;
            control2.Y += current.Y;
            end.X += current.X;
            end.Y += current.Y;
            context.Renderer2.CurveTo(control1.X, control1.Y, control2.X, control2.Y, end.X, end.Y);
            context.CurrentPointProperty = end;
        }
    }
}
