/*
 * Implements log: replaces a numeric top operand with its base-10 logarithm, computed in double
 * via Math.Log10 and stored as float. Operands that are not integers or reals raise a type-check
 * error.
 */
using System;
using System.Numerics;
namespace GrapeCity.Documents.OpenType
{
    using DP = GrapeCity.Documents.PostScript;
    sealed class LogOperator : OperatorObject
    {
        LogOperator() : base(DP.PsOperatorType.Log, "log") { }
        public static readonly LogOperator Instance = new();
        public override void Execute(PostScriptContext context)
        {
            PsObjectValue value = context.OperandStackProperty.Peek();
            // The initial 0 only gives number a definite value on the error path.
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
            // For example, the integer 100 gives Math.Log10(100) = 2, which is pushed as the real
            // 2.0.
            context.OperandStackProperty.Replace(new PsObjectValue((float)Math.Log10(number)));
        }
    }
}
