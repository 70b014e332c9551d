/*
 * Applies a translation by tx and ty. With an array on top, that array becomes a matrix with unit
 * scale and the offsets in its last two slots, and it replaces both numbers; otherwise the numbers
 * are popped and the current matrix is premultiplied by the translation.
 */
using System;
using System.Numerics;
using GrapeCity.Documents.PostScript;

namespace GrapeCity.Documents.OpenType
{
    internal class TranslateOperator : OperatorObject
    {
        private TranslateOperator() : base(PsOperatorType.Translate, "translate") { }

        public override void Execute(PostScriptContext context)
        {
            var stack = context.OperandStackProperty;
            PsObjectValue top = stack.Pop();
            if (top.ObjectType == PsObjectType.Array)
            {
                var array = (ArrayObject)top.Value;
                if (array.Type < 6)
                {
                    ErrorThrower.ThrowPsError(PsError.RangeCheck);
                }

                float translateY = stack.Pop().GetNumber();
                float translateX = stack.Peek().GetNumber();
                var elements = array.Elements;
                int offset = array.Offset;
                // The first four slots hold the identity part and the last two hold the offsets,
                // so 10 20 gives [1 0 0 1 10 20].
                elements[offset] = PsObjectValue.OneReal;
                elements[offset + 1] = PsObjectValue.ZeroReal;
                elements[offset + 2] = PsObjectValue.ZeroReal;
                elements[offset + 3] = PsObjectValue.OneReal;
                elements[offset + 4] = new PsObjectValue(translateX);
                elements[offset + 5] = new PsObjectValue(translateY);
                stack.Replace(top);
            }
            else
            {
                // Top already holds ty, so only tx is popped. Premultiplying makes the shift apply
                // before the current matrix maps the point.
                float translateY = top.GetNumber();
                float translateX = stack.Pop().GetNumber();
                context.CurrentMatrixProperty = Matrix3x2.Multiply(Matrix3x2.CreateTranslation(translateX, translateY), context.CurrentMatrixProperty);
            }
        }

        public static readonly TranslateOperator Instance = new TranslateOperator();
    }
}
