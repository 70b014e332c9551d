/*
 * Rounds a real on top of the stack to the nearest whole value and keeps it a real; integers are
 * left untouched and other types raise a type error.
 */
using System;
using System.Numerics;
using GrapeCity.Documents.PostScript;

namespace GrapeCity.Documents.OpenType
{
    internal class RoundOperator : OperatorObject
    {
        private RoundOperator() : base(PsOperatorType.Round, "round") { }

        public override void Execute(PostScriptContext context)
        {
            var operand = context.OperandStackProperty.Peek();
            var real = operand.Value as RealObject;
            if (real != null)
            {
                float value = real.Value;
                if (value >= 0)
                {
                    // Non-negative halves round up, so 2.5 becomes 3.
                    value = (float)Math.Round((double)value, MidpointRounding.AwayFromZero);
                }
                else if (Math.Truncate(value) - value == 0.5)
                {
                    // For a negative half, the truncated value is 0.5 above the input: -2.5
                    // truncates to -2, so Ceiling gives -2, and halves move toward positive
                    // infinity.
                    value = (float)Math.Ceiling(value);
                }
                else
                {
                    value = (float)Math.Round(value);
                }
                context.OperandStackProperty.Replace(new PsObjectValue(value));
            }
            else
            {
                if (operand.ObjectType != PsObjectType.Integer)
                {
                    ErrorThrower.ThrowPsError(PsError.TypeCheck);
                }
            }
        }

        public static readonly RoundOperator Instance = new RoundOperator();
    }
}
