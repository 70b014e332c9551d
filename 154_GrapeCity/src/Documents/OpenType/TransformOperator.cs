/*
 * Maps a point through a matrix, taken from an array on top of the stack or else from the current
 * matrix. The transformed X and Y are left where the two input numbers were.
 */
using System;
using System.Numerics;
using GrapeCity.Documents.PostScript;

namespace GrapeCity.Documents.OpenType
{
    internal class TransformOperator : OperatorObject
    {
        private TransformOperator() : base(PsOperatorType.Transform, "transform") { }

        public override void Execute(PostScriptContext context)
        {
            var stack = context.OperandStackProperty;
            PsObjectValue top = stack.Pop();
            Matrix3x2 matrix;
            float y;
            float x;
            if (top.ObjectType == PsObjectType.Array)
            {
                var array = (ArrayObject)top.Value;
                // A Type below 6 gives a range error before the six slots from Offset are read.
                if (array.Type < 6)
                {
                    ErrorThrower.ThrowPsError(PsError.RangeCheck);
                }

                x = stack.Pop().GetNumber();
                y = stack.Peek().GetNumber();
                var elements = array.Elements;
                int offset = array.Offset;
                matrix = new Matrix3x2(elements[offset].GetNumber(), elements[offset + 1].GetNumber(), elements[offset + 2].GetNumber(), elements[offset + 3].GetNumber(), elements[offset + 4].GetNumber(), elements[offset + 5].GetNumber());
            }
            else
            {
                x = top.GetNumber();
                y = stack.Peek().GetNumber();
                matrix = context.CurrentMatrixProperty;
            }
            // Despite the variable names, the deeper operand feeds Vector2.X and the upper one
            // feeds Vector2.Y, so 1 2 under the identity matrix comes back as 1 2.
            var pos = Vector2.Transform(new Vector2(y, x), matrix);
            stack.Replace(new PsObjectValue(pos.X));
            stack.Push(new PsObjectValue(pos.Y));
        }

        public static readonly TransformOperator Instance = new TransformOperator();
    }
}
