/*
 * Applies a scale by sx and sy. If the top operand is an array, that array becomes a scaling
 * matrix and replaces both numbers on the stack; otherwise the two numbers are popped and the
 * current matrix is premultiplied by the scale.
 */
using System;
using System.Numerics;
using GrapeCity.Documents.PostScript;

namespace GrapeCity.Documents.OpenType
{
    internal class ScaleOperator : OperatorObject
    {
        private ScaleOperator() : base(PsOperatorType.Scale, "scale") { }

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

                // The numbers lie beneath the array as sx then sy, so sy is popped and sx is
                // peeked; Replace then puts the array where sx was.
                float scaleY = stack.Pop().GetNumber();
                float scaleX = stack.Peek().GetNumber();
                var elements = array.Elements;
                int offset = array.Offset;
                elements[offset] = new PsObjectValue(scaleX);
                elements[offset + 1] = PsObjectValue.ZeroReal;
                elements[offset + 2] = PsObjectValue.ZeroReal;
                elements[offset + 3] = new PsObjectValue(scaleY);
                elements[offset + 4] = PsObjectValue.ZeroReal;
                elements[offset + 5] = PsObjectValue.ZeroReal;
                stack.Replace(top);
            }
            else
            {
                // Here top already holds sy, so only sx still needs popping; for example, 2 3
                // scale scales x by 2 and y by 3.
                float scaleY = top.GetNumber();
                float scaleX = stack.Pop().GetNumber();
                context.CurrentMatrixProperty = Matrix3x2.Multiply(Matrix3x2.CreateScale(scaleX, scaleY), context.CurrentMatrixProperty);
            }
        }

        public static readonly ScaleOperator Instance = new ScaleOperator();
    }
}
