/*
 * Implements ne. It pops the right operand, keeps the left one and replaces it with a boolean from
 * comparing their underlying PsObject values through Equals. The outcome therefore depends on how
 * each PsObject type defines equality.
 */
using System;
using System.Numerics;
namespace GrapeCity.Documents.OpenType
{
    using DP = GrapeCity.Documents.PostScript;
    sealed class NotEqualOperator : OperatorObject
    {
        NotEqualOperator() : base(DP.PsOperatorType.Ne, "ne") { }
        public static readonly NotEqualOperator Instance = new();
        public override void Execute(PostScriptContext context)
        {
            PsObjectValue right = context.OperandStackProperty.Pop();
            PsObjectValue left = context.OperandStackProperty.Peek();
            PsObjectValue result = left.Value.Equals(right.Value) ? PsObjectValue.TrueValue : PsObjectValue.FalseValue;
            context.OperandStackProperty.Replace(result);
        }
    }
}
