/*
 * Pops an array and loads six numbers, starting at the array's Offset, into the current matrix in
 * the order M11, M12, M21, M22, M31, M32. A non-array operand raises a type error.
 */
using System;
using System.Numerics;
using GrapeCity.Documents.PostScript;

namespace GrapeCity.Documents.OpenType
{
    internal class SetMatrixOperator : OperatorObject
    {
        private SetMatrixOperator() : base(PsOperatorType.SetMatrix, "setmatrix") { }

        public override void Execute(PostScriptContext context)
        {
            var operand = context.OperandStackProperty.Pop();
            var array = operand.Value as ArrayObject;
            if (array != null)
            {
                // An array whose Type is below 6 is refused with a range error before any of the
                // six slots are read.
                if (array.Type < 6)
                {
                    ErrorThrower.ThrowPsError(PsError.RangeCheck);
                }

                var elements = array.Elements;
                int offset = array.Offset;
                context.CurrentMatrixProperty = new Matrix3x2(elements[offset].GetNumber(), elements[offset + 1].GetNumber(), elements[offset + 2].GetNumber(), elements[offset + 3].GetNumber(), elements[offset + 4].GetNumber(), elements[offset + 5].GetNumber());
            }
            else
            {
                ErrorThrower.ThrowPsError(PsError.TypeCheck);
            }
        }

        public static readonly SetMatrixOperator Instance = new SetMatrixOperator();
    }
}
