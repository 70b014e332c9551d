/*
 * Applies a rotation by an angle in degrees. With a matrix array on top, it fills that array with
 * the rotation matrix and leaves the array in place of the angle; otherwise it pops the angle and
 * premultiplies the current matrix by the rotation.
 */
using System;
using System.Numerics;
using GrapeCity.Documents.PostScript;

namespace GrapeCity.Documents.OpenType
{
    internal class RotateOperator : OperatorObject
    {
        private RotateOperator() : base(PsOperatorType.Rotate, "rotate") { }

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

                // The angle is peeked, not popped, so Replace below swaps it for the array.
                // Degrees become radians first, so 90 gives cos of about 0 and sin of 1.
                double angle = stack.Peek().GetNumber() * (Math.PI / 180.0);
                float sin = (float)Math.Sin(angle);
                float cos = (float)Math.Cos(angle);
                var elements = array.Elements;
                int offset = array.Offset;
                elements[offset] = new PsObjectValue(cos);
                elements[offset + 1] = new PsObjectValue(sin);
                elements[offset + 2] = new PsObjectValue(-sin);
                // Slot 3 reuses the cos value already stored in slot 0.
                elements[offset + 3] = elements[offset];
                elements[offset + 4] = PsObjectValue.ZeroReal;
                elements[offset + 5] = PsObjectValue.ZeroReal;
                stack.Replace(top);
            }
            else
            {
                double angle = top.GetNumber() * (Math.PI / 180.0);
                context.CurrentMatrixProperty = Matrix3x2.Multiply(Matrix3x2.CreateRotation((float)angle), context.CurrentMatrixProperty);
            }
        }

        public static readonly RotateOperator Instance = new RotateOperator();
    }
}
