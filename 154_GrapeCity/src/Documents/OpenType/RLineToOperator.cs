/*
 * Draws a line from the current point to a point offset from it by two operands, and makes that
 * end point the new current point.
 */
using System.Numerics;
using GrapeCity.Documents.PostScript;

namespace GrapeCity.Documents.OpenType
{
    internal class RLineToOperator : OperatorObject
    {
        private RLineToOperator() : base(PsOperatorType.RLineTo, "rlineto") { }

        public override void Execute(PostScriptContext context)
        {
            if (context.Renderer2 == null)
            {
                ErrorThrower.ThrowPsError(PsError.NoPsRenderer);
            }

            if (context.CurrentPointProperty == null)
            {
                ErrorThrower.ThrowPsError(PsError.NoCurrentPoint);
            }

            PsObjectValue dy, dx;
            context.OperandStackProperty.Pop2(out dy, out dx);
            Vector2 touchedPos = new Vector2(dx.GetNumber(), dy.GetNumber());
            Matrix3x2 matrix = context.CurrentMatrixProperty;
            // Zeroing the translation row turns the matrix into a pure linear map, so a relative
            // offset is scaled and rotated but not shifted. For example, a scale-2 matrix with
            // translation (100, 0) maps (3, 4) to (6, 8), not (106, 8).
            matrix.M31 = 0;
            matrix.M32 = 0;
            Vector2 pos = Vector2.Transform(touchedPos, matrix);
            var startPos = (Vector2)context.CurrentPointProperty;
            pos.X = pos.X + startPos.X;
            pos.Y = pos.Y + startPos.Y;
            context.Renderer2.LineTo(pos.X, pos.Y);
            context.CurrentPointProperty = pos;
        }

        public static readonly RLineToOperator Instance = new RLineToOperator();
    }
}
