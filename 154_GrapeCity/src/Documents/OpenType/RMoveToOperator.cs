/*
 * Starts a new subpath at a point offset from the current point. It uses the same offset
 * arithmetic as the relative line operator, but calls MoveTo on the renderer instead of LineTo.
 */
using System.Numerics;
using GrapeCity.Documents.PostScript;

namespace GrapeCity.Documents.OpenType
{
    internal class RMoveToOperator : OperatorObject
    {
        private RMoveToOperator() : base(PsOperatorType.RMoveTo, "rmoveto") { }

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
            // Clearing M31 and M32 drops the translation, so the offset is only transformed
            // linearly. The current point already holds transformed coordinates and is added
            // afterwards.
            matrix.M31 = 0;
            matrix.M32 = 0;
            Vector2 pos = Vector2.Transform(touchedPos, matrix);
            var startPos = (Vector2)context.CurrentPointProperty;
            pos.X = pos.X + startPos.X;
            pos.Y = pos.Y + startPos.Y;
            context.Renderer2.MoveTo(pos.X, pos.Y);
            context.CurrentPointProperty = pos;
        }

        public static readonly RMoveToOperator Instance = new RMoveToOperator();
    }
}
