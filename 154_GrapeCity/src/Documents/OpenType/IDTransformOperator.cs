/*
 * Implements idtransform: it maps a distance vector back through the inverse of a translation-free
 * matrix. The matrix is taken from an array operand on top of the stack, or else from the
 * context's current matrix. The two results are left in place of the inputs.
 */
#nullable disable
using System.Numerics;
using GrapeCity.Documents.PostScript;

namespace GrapeCity.Documents.OpenType
{
    internal class IDTransformOperator : OperatorObject
    {
        private IDTransformOperator()
            : base(PsOperatorType.IDTransform, "idtransform")
        {
        }

        public static readonly IDTransformOperator IDTransformOperatorInstance = new IDTransformOperator();

        public override void Execute(PostScriptContext ctx)
        {
            var os = ctx.OperandStackProperty;
            float x, y;
            Matrix3x2 mtx;

            var o3 = os.Pop();
            if (o3.ObjectType == PsObjectType.Array)
            {
                var array = (ArrayObject)o3.Value;
                // At least six elements are required, though only the first four build the matrix.
                if (array.Type < 6)
                    ErrorThrower.ThrowPsError(PsError.RangeCheck);

                y = os.Pop().GetNumber();
                x = os.Peek().GetNumber();

                PsObjectValue[] values = array.Elements;
                int pos = array.Offset;
                mtx = new Matrix3x2(
                    values[pos].GetNumber(), values[pos + 1].GetNumber(),
                    values[pos + 2].GetNumber(), values[pos + 3].GetNumber(),
                    0, 0);
            }
            else
            {
                y = o3.GetNumber();
                x = os.Peek().GetNumber();

                // use ctm without translation
                mtx = ctx.CurrentMatrixProperty;
                mtx.M31 = mtx.M32 = 0;
            }

            // A singular matrix, such as one with a zero scale, has no inverse and is reported as
            // an undefined result.
            if (!Matrix3x2.Invert(mtx, out var imtx))
                ErrorThrower.ThrowPsError(PsError.UndefinedResult);

            // With a scale of 2, (6, 8) comes back as (3, 4).
            var cp = Vector2.Transform(new Vector2(x, y), imtx);

            os.Replace(new PsObjectValue(cp.X));
            os.Push(new PsObjectValue(cp.Y));
        }
    }
}
