/*
 * Implements mod. It pops the divisor, keeps the dividend on the stack and replaces it with the C#
 * remainder of the two integers. A zero divisor raises an undefined-result error, and non-integer
 * operands raise a type-check error.
 */
using System;
using System.Numerics;
namespace GrapeCity.Documents.OpenType
{
    using DP = GrapeCity.Documents.PostScript;
    sealed class ModOperator : OperatorObject
    {
        ModOperator() : base(DP.PsOperatorType.Mod, "mod") { }
        public static readonly ModOperator Instance = new();
        public override void Execute(PostScriptContext context)
        {
            PsObjectValue right = context.OperandStackProperty.Pop();
            PsObjectValue left = context.OperandStackProperty.Peek();
            if (left.Value is IntegerObject dividend
                && right.Value is IntegerObject divisor
                )
            {
                if (divisor.Value == 0)
                {
                    ErrorThrower.ThrowPsError(DP.PsError.UndefinedResult);
                }
                // C# % takes the sign of the dividend, so -7 mod 3 gives -1 and 7 mod -3 gives 1.
                context.OperandStackProperty.Replace(new PsObjectValue(dividend.Value % divisor.Value));
            }
            else
            {
                ErrorThrower.ThrowPsError(DP.PsError.TypeCheck);
            }
        }
    }
}
