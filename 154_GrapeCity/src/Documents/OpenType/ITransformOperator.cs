/*
 * Implements itransform: it maps a point back through the inverse of a full matrix, translation
 * included. The matrix is taken from a six-element array operand, or else from the context's
 * current matrix. The results replace x and y on the stack.
 */
#nullable disable
using System.Numerics;
using GrapeCity.Documents.PostScript;

namespace GrapeCity.Documents.OpenType
{
    internal class ITransformOperator : OperatorObject
    {
        private ITransformOperator()
            : base(PsOperatorType.ITransform, "itransform")
        {
        }

        public static readonly ITransformOperator ITransformOperatorInstance = new ITransformOperator();

        public override void Execute(PostScriptContext ctx)
        {
            var os = ctx.OperandStackProperty;
            float x, y;
            Matrix3x2 mtx;

            var o3 = os.Pop();
            if (o3.ObjectType == PsObjectType.Array)
            {
                var array = (ArrayObject)o3.Value;
                if (array.Type < 6)
                    ErrorThrower.ThrowPsError(PsError.RangeCheck);

                y = os.Pop().GetNumber();
                x = os.Peek().GetNumber();

                PsObjectValue[] values = array.Elements;
                int pos = array.Offset;
                // All six elements are read, in the order M11, M12, M21, M22, then the translation
                // M31, M32.
                mtx = new Matrix3x2(
                    values[pos].GetNumber(), values[pos + 1].GetNumber(),
                    values[pos + 2].GetNumber(), values[pos + 3].GetNumber(),
                    values[pos + 4].GetNumber(), values[pos + 5].GetNumber());
            }
            else
            {
                y = o3.GetNumber();
                x = os.Peek().GetNumber();
                mtx = ctx.CurrentMatrixProperty;
            }


            // A matrix that cannot be inverted is reported as an undefined result.
            if (!Matrix3x2.Invert(mtx, out var imtx))
                ErrorThrower.ThrowPsError(PsError.UndefinedResult);

            // With [2 0 0 2 10 20], the point (30, 40) maps back to ((30 - 10) / 2, (40 - 20) / 2)
            // = (10, 10).
            var cp = Vector2.Transform(new Vector2(x, y), imtx);

            os.Replace(new PsObjectValue(cp.X));
            os.Push(new PsObjectValue(cp.Y));
        }
    }
}
