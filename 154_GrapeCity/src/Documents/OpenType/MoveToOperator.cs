/*
 * Implements moveto. It requires a renderer, pops x and y, maps the point through the current
 * matrix, starts a new subpath there on the renderer and stores the mapped point as the current
 * point.
 */
using System.Numerics;
namespace GrapeCity.Documents.OpenType
{
    using DP = GrapeCity.Documents.PostScript;
    sealed class MoveToOperator : OperatorObject
    {
        MoveToOperator() : base(DP.PsOperatorType.MoveTo, "moveto") { }
        public static readonly MoveToOperator Instance = new();
        public override void Execute(PostScriptContext context)
        {
            if (context.Renderer2 == null)
            {
                ErrorThrower.ThrowPsError(DP.PsError.NoPsRenderer);
            }
            // Unlike lineto and rcurveto, no current point is required, since this operator is
            // what sets one.
            context.OperandStackProperty.Pop2(out PsObjectValue y, out PsObjectValue x);
            Vector2 point = new(x.GetNumber(), y.GetNumber());
            Vector2 transformed = Vector2.Transform(point, context.CurrentMatrixProperty);
            context.Renderer2.MoveTo(transformed.X, transformed.Y);
            context.CurrentPointProperty = transformed;
        }
    }
}
