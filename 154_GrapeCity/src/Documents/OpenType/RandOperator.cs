/*
 * Implements rand: pushes the next value from the context's NextRandom, so successive calls share
 * the generator state kept in the context.
 */
using System.Numerics;
namespace GrapeCity.Documents.OpenType
{
    using DP = GrapeCity.Documents.PostScript;
    sealed class RandOperator : OperatorObject
    {
        RandOperator() : base(DP.PsOperatorType.Rand, "rand") { }
        public static readonly RandOperator Instance = new();
        public override void Execute(PostScriptContext context)
        {
            context.OperandStackProperty.Push(new PsObjectValue(context.NextRandom()));
        }
    }
}
