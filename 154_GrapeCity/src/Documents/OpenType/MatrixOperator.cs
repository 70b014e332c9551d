/*
 * Implements matrix: pushes a new six-element array holding the identity transform 1 0 0 1 0 0,
 * built from the shared one and zero real values.
 */
using System.Numerics;
namespace GrapeCity.Documents.OpenType
{
    using DP = GrapeCity.Documents.PostScript;
    sealed class MatrixOperator : OperatorObject
    {
        MatrixOperator() : base(DP.PsOperatorType.Matrix, "matrix") { }
        public static readonly MatrixOperator Instance = new();
        public override void Execute(PostScriptContext context)
        {
            // A fresh array is built on each call, so writing into one matrix's slots never alters
            // another matrix.
            ArrayObject matrix = new ArrayObject(new PsObjectValue[] {
                PsObjectValue.OneReal, PsObjectValue.ZeroReal,
                PsObjectValue.ZeroReal, PsObjectValue.OneReal,
                PsObjectValue.ZeroReal, PsObjectValue.ZeroReal });
            context.OperandStackProperty.Push(new PsObjectValue(matrix));
        }
    }
}
