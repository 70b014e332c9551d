/*
 * Implements the dtransform operator. It maps a distance vector (dx, dy) on the operand stack
 * through a matrix whose translation is dropped. The matrix comes from an array operand when one
 * is on top, and otherwise from the context's current matrix. The two results are left on the
 * stack in place of the inputs.
 */
#nullable disable
using System.Numerics;
using GrapeCity.Documents.PostScript;

namespace GrapeCity.Documents.OpenType
{
    internal class DTransformOperator : OperatorObject
    {
        private DTransformOperator()
            : base(PsOperatorType.DTransform, "dtransform")
        {
        }

        public static readonly DTransformOperator DTransformOperatorInstance = new DTransformOperator();

        public override void Execute(PostScriptContext ctx)
        {
            var os = ctx.OperandStackProperty;
            Matrix3x2 mtx;
            float x, y;

            var o3 = os.Pop();
            if (o3.ObjectType == PsObjectType.Array)
            {
                var array = (ArrayObject)o3.Value;
                // The Type member serves as the element count here; fewer than six elements is a
                // range error even though only the first four are read.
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

            // With a scale of 2 and any translation, (3, 4) becomes (6, 8), because the
            // translation terms are zero.
            var cp = Vector2.Transform(new Vector2(x, y), mtx);

            // Replacing x in place and then pushing y leaves the results in the same order the
            // inputs had.
            os.Replace(new PsObjectValue(cp.X));
            os.Push(new PsObjectValue(cp.Y));
        }
    }
}
