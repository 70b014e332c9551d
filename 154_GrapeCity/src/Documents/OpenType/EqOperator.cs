/*
 * Implements eq by popping one operand, comparing its value with the one beneath through Equals,
 * and replacing the lower operand with a boolean; what counts as equal is decided by the value
 * types' Equals.
 */
using GrapeCity.Documents.PostScript;

namespace GrapeCity.Documents.OpenType
{
    internal class EqOperator : OperatorObject
    {
        private EqOperator()
            : base(PsOperatorType.Eq, "eq")
        {
        }

        public static readonly EqOperator EqOperatorInstance = new EqOperator();

        public override void Execute(PostScriptContext ctx)
        {
            PsObjectValue a1 = ctx.OperandStackProperty.Pop();
            PsObjectValue a2 = ctx.OperandStackProperty.Peek();
            var result = a2.Value.Equals(a1.Value) ? PsObjectValue.FalseValue : PsObjectValue.TrueValue;
            ctx.OperandStackProperty.Replace(result);
        }
    }
}
