/*
 * Implements div: it pops the divisor, divides the number beneath it and replaces that number with
 * the quotient, which is always a real, so 7 2 div yields 3.5.
 */
using GrapeCity.Documents.PostScript;

namespace GrapeCity.Documents.OpenType
{
    internal class DivOperator : OperatorObject
    {
        private DivOperator()
            : base(PsOperatorType.Div, "div")
        {
        }

        public static readonly DivOperator DivOperatorInstance = new DivOperator();

        public override void Execute(PostScriptContext ctx)
        {
            var o2 = ctx.OperandStackProperty.Pop();
            var o1 = ctx.OperandStackProperty.Peek();

            float f2 = o2.GetNumber();
            // A zero divisor is rejected before the dividend's type is examined.
            if (f2 == 0)
                ErrorThrower.ThrowPsError(PsError.UndefinedResult);

            if (o1.ObjectType == PsObjectType.Integer)
            {
                float v1 = o1.GetInt();
                ctx.OperandStackProperty.Replace(new PsObjectValue(v1 / f2));
            }
            else if (o1.Value is RealObject num)
            {
                var v1 = num.Value;
                ctx.OperandStackProperty.Replace(new PsObjectValue(v1 / f2));
            }
            else
            {
                // Any dividend that is neither an integer nor a real object is a type error.
                ErrorThrower.ThrowPsError(PsError.TypeCheck);
            }
        }
    }
}
