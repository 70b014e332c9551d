/*
 * Implements product: pushes a fixed text string, newly wrapped on each call, without consuming
 * any operand.
 */
using System.Numerics;
namespace GrapeCity.Documents.OpenType
{
    using DP = GrapeCity.Documents.PostScript;
    sealed class ProductOperator : OperatorObject
    {
        ProductOperator() : base(DP.PsOperatorType.Product, "product") { }
        public static readonly ProductOperator Instance = new();
        public override void Execute(PostScriptContext context)
        {
            context.OperandStackProperty.Push(new PsObjectValue("BriteNo PostScript"));
        }
    }
}
