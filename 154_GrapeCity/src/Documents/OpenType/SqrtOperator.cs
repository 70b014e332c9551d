/*
 * Replaces a non-negative integer or real on top of the stack with its square root as a real.
 * Negative numbers give a range error and other types give a type error.
 */
using System;
using System.Numerics;
using GrapeCity.Documents.PostScript;

namespace GrapeCity.Documents.OpenType
{
    internal class SqrtOperator : OperatorObject
    {
        private SqrtOperator() : base(PsOperatorType.Sqrt, "sqrt") { }

        public override void Execute(PostScriptContext context)
        {
            // The operand is peeked rather than popped, so Replace swaps the result in place.
            PsObjectValue operand = context.OperandStackProperty.Peek();
            if (operand.ObjectType == PsObjectType.Integer)
            {
                // An integer result is still stored as a real, so 9 becomes 3.0 rather than the
                // integer 3.
                int value = operand.GetInt();
                if (value < 0)
                {
                    ErrorThrower.ThrowPsError(PsError.RangeCheck);
                }

                context.OperandStackProperty.Replace(new PsObjectValue((float)Math.Sqrt(value)));
                return;
            }
            var real = operand.Value as RealObject;
            if (real != null)
            {
                if (real.Value < 0)
                {
                    ErrorThrower.ThrowPsError(PsError.RangeCheck);
                }

                context.OperandStackProperty.Replace(new PsObjectValue((float)Math.Sqrt(real.Value)));
            }
            else
            {
                ErrorThrower.ThrowPsError(PsError.TypeCheck);
            }
        }

        public static readonly SqrtOperator Instance = new SqrtOperator();
    }
}
