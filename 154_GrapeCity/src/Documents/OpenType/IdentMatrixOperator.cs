/*
 * Implements the PostScript identmatrix operator. It fills the array on top of the operand stack,
 * in place, with the identity matrix [1 0 0 1 0 0] and leaves that array on the stack.
 */
using GrapeCity.Documents.PostScript;

namespace GrapeCity.Documents.OpenType
{
    internal class IdentMatrixOperator : OperatorObject
    {
        private IdentMatrixOperator()
            : base(PsOperatorType.IdentMatrix, "identmatrix")
        {
        }

        public static readonly IdentMatrixOperator IdentMatrixOperatorInstance = new IdentMatrixOperator();

        public override void Execute(PostScriptContext ctx)
        {
            // Peek rather than Pop, because the operator returns the same array it received.
            var o = ctx.OperandStackProperty.Peek();
            var matrix = o.Value as ArrayObject;
            if (matrix == null)
                ErrorThrower.ThrowPsError(PsError.TypeCheck);


            if (matrix.Type < 6)
                ErrorThrower.ThrowPsError(PsError.RangeCheck);

            // The six values are written from Offset onward as real objects, in matrix order a b c
            // d tx ty.
            var values = matrix.Elements;
            int pos = matrix.Offset;

            values[pos + 0] = PsObjectValue.OneReal;
            values[pos + 1] = PsObjectValue.ZeroReal;
            values[pos + 2] = PsObjectValue.ZeroReal;
            values[pos + 3] = PsObjectValue.OneReal;
            values[pos + 4] = PsObjectValue.ZeroReal;
            values[pos + 5] = PsObjectValue.ZeroReal;
        }
    }
}
