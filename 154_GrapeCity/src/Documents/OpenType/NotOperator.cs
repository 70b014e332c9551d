/*
 * Implements not for booleans and integers. A boolean operand is replaced by one of the shared
 * boolean values, and an integer by its bitwise complement. Other types raise a type-check error.
 */
using System;
using System.Numerics;
namespace GrapeCity.Documents.OpenType
{
    using DP = GrapeCity.Documents.PostScript;
    sealed class NotOperator : OperatorObject
    {
        NotOperator() : base(DP.PsOperatorType.Not, "not") { }
        public static readonly NotOperator Instance = new();
        public override void Execute(PostScriptContext context)
        {
            PsObjectValue value = context.OperandStackProperty.Peek();
            if (value.ObjectType == DP.PsObjectType.Boolean)
            {
                context.OperandStackProperty.Replace(value.GetBool() ? PsObjectValue.TrueValue : PsObjectValue.FalseValue);
                return;
            }
            if (value.Value is IntegerObject integer)
            {
                // ~ flips every bit, so 0 becomes -1 and 5 becomes -6.
                context.OperandStackProperty.Replace(new PsObjectValue(~integer.Value));
                return;
            }
            ErrorThrower.ThrowPsError(DP.PsError.TypeCheck);
        }
    }
}
