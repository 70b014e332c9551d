/*
 * Implements neg: replaces a numeric top operand with its negation. Integers stay integers, except
 * int.MinValue, whose negation is outside int range and is pushed as a real instead.
 */
using System;
using System.Numerics;
namespace GrapeCity.Documents.OpenType
{
    using DP = GrapeCity.Documents.PostScript;
    sealed class NegOperator : OperatorObject
    {
        NegOperator() : base(DP.PsOperatorType.Neg, "neg") { }
        public static readonly NegOperator Instance = new();
        public override void Execute(PostScriptContext context)
        {
            OperandStack stack = context.OperandStackProperty;
            PsObjectValue value = stack.Peek();
            int intValue;
            float realValue;
            if (value.ObjectType == DP.PsObjectType.Integer)
            {
                intValue = value.GetInt();
                // In unchecked arithmetic, -int.MinValue would wrap back to -2147483648, so that
                // single value takes the real path.
                if (intValue != int.MinValue)
                {
                    // Assumed no exception occurs
                    stack.Replace(new PsObjectValue(-intValue));
                    return;
                }
                // -2147483648 is exact as a float, so the real pushed is exactly 2147483648.
                realValue = intValue;
                stack.Replace(new PsObjectValue(-realValue));
            }
            else if (value.Value is RealObject real)
            {
                stack.Replace(new PsObjectValue(-real.Value));
            }
            else
            {
                ErrorThrower.ThrowPsError(DP.PsError.TypeCheck);
            }
        }
    }
}
