/*
 * Rotates the top elements of the operand stack: it pops a shift and a count, checks that both are
 * integers, and hands them to the stack's Roll.
 */
using System.Numerics;
using GrapeCity.Documents.PostScript;

namespace GrapeCity.Documents.OpenType
{
    internal class RollOperator : OperatorObject
    {
        private RollOperator() : base(PsOperatorType.Roll, "roll") { }

        public override void Execute(PostScriptContext context)
        {
            PsObjectValue shiftValue;
            PsObjectValue countValue;
            context.OperandStackProperty.Pop2(out shiftValue, out countValue);
            var count = countValue.Value as IntegerObject;
            if (count != null)
            {
                var shift = shiftValue.Value as IntegerObject;
                if (shift != null)
                {
                    context.OperandStackProperty.Roll(count.Value, shift.Value);
                    return;
                }
            }
            // Reached when either the count or the shift is not an integer object; reals are
            // rejected here, not converted.
            ErrorThrower.ThrowPsError(PsError.TypeCheck);
        }

        public static readonly RollOperator Instance = new RollOperator();
    }
}
