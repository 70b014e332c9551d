/*
 * Implements exp: it pops the exponent, reads the base beneath it, raises the base to the exponent
 * in double precision and replaces the base with the result cast to a real.
 */
using System;
using GrapeCity.Documents.PostScript;

namespace GrapeCity.Documents.OpenType
{
    internal class ExpOperator : OperatorObject
    {
        private ExpOperator()
            : base(PsOperatorType.Exp, "exp")
        {
        }

        public static readonly ExpOperator ExpOperatorInstance = new ExpOperator();

        public override void Execute(PostScriptContext ctx)
        {
            var o2 = ctx.OperandStackProperty.Pop();
            var o1 = ctx.OperandStackProperty.Peek();

            // Each operand must be an integer or a real object; either type is widened to double
            // first, so 2 10 exp yields the real 1024.
            double f2 = 0;
            if (o2.ObjectType == PsObjectType.Integer)
                f2 = o2.GetInt();
            else if (o2.Value is RealObject num)
                f2 = num.Value;
            else
                ErrorThrower.ThrowPsError(PsError.TypeCheck);

            double f1 = 0;
            if (o1.ObjectType == PsObjectType.Integer)
                f1 = o1.GetInt();
            else if (o1.Value is RealObject num)
                f1 = num.Value;
            else
                ErrorThrower.ThrowPsError(PsError.TypeCheck);

            // The float cast can lose precision for very large or very small results.
            ctx.OperandStackProperty.Replace(new PsObjectValue((float)Math.Pow(f1, f2)));
        }
    }
}
