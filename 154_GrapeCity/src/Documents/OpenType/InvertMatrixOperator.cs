/*
 * Implements invertmatrix: it inverts the six-element source matrix beneath the top of the stack
 * and writes the inverse into the destination array on top. Only the destination is left on the
 * stack.
 */
#nullable disable
using System.Numerics;
using GrapeCity.Documents.PostScript;

namespace GrapeCity.Documents.OpenType
{
    internal class InvertMatrixOperator : OperatorObject
    {
        private InvertMatrixOperator()
            : base(PsOperatorType.InvertMatrix, "invertmatrix")
        {
        }

        public static readonly InvertMatrixOperator InvertMatrixOperatorInstance = new InvertMatrixOperator();

        public override void Execute(PostScriptContext ctx)
        {
            var o1 = ctx.OperandStackProperty.Pop();
            var o2 = ctx.OperandStackProperty.Peek();
            if (o2.Value is ArrayObject src && o1.Value is ArrayObject dst)
            {
                // Both arrays need at least six elements; Type is their element count.
                if (src.Type < 6 || dst.Type < 6)
                    ErrorThrower.ThrowPsError(PsError.RangeCheck);

                var s = src.Elements;
                int sPos = src.Offset;
                var mtx = new Matrix3x2(
                    s[sPos].GetNumber(), s[sPos + 1].GetNumber(),
                    s[sPos + 2].GetNumber(), s[sPos + 3].GetNumber(),
                    s[sPos + 4].GetNumber(), s[sPos + 5].GetNumber());

                // A singular source matrix is reported as an undefined result, and the destination
                // is left untouched.
                if (!Matrix3x2.Invert(mtx, out var imtx))
                    ErrorThrower.ThrowPsError(PsError.UndefinedResult);

                s = dst.Elements;
                sPos = dst.Offset;
                // The values are written into the destination's Elements array at its offset, so
                // [2 0 0 4 6 8] yields [0.5 0 0 0.25 -3 -2].
                s[sPos] = new PsObjectValue(imtx.M11);
                s[sPos + 1] = new PsObjectValue(imtx.M12);
                s[sPos + 2] = new PsObjectValue(imtx.M21);
                s[sPos + 3] = new PsObjectValue(imtx.M22);
                s[sPos + 4] = new PsObjectValue(imtx.M31);
                s[sPos + 5] = new PsObjectValue(imtx.M32);

                // Replacing the source with the destination removes the source from the stack and
                // returns the filled array.
                ctx.OperandStackProperty.Replace(o1);
            }
            else
                ErrorThrower.ThrowPsError(PsError.TypeCheck);
        }
    }
}
