/*
 * Implements ln: replaces a numeric top operand with its natural logarithm. The logarithm is
 * computed in double via Math.Log and narrowed to float, and non-numbers raise a type-check error.
 */
using System;
using System.Numerics;
namespace GrapeCity.Documents.OpenType
{
    using DP = GrapeCity.Documents.PostScript;
    sealed class LnOperator : OperatorObject
    {
        LnOperator() : base(DP.PsOperatorType.Ln, "ln") { }
        public static readonly LnOperator Instance = new();
        public override void Execute(PostScriptContext context)
        {
            PsObjectValue value = context.OperandStackProperty.Peek();
            // number starts at 0 only so it is definitely assigned on the error path.
            double number = 0;
            if (value.ObjectType == DP.PsObjectType.Integer)
            {
                number = value.GetInt();
            }
            else if (value.Value is RealObject real)
            {
                number = real.Value;
            }
            else
            {
                ErrorThrower.ThrowPsError(DP.PsError.TypeCheck);
            }
            // For example, the integer 1 gives Math.Log(1) = 0, which is pushed as the real 0.0.
            context.OperandStackProperty.Replace(new PsObjectValue((float)Math.Log(number)));
        }
    }
}
