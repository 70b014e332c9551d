/*
 * Implements rcheck. For a string, real, boolean, array or procedure operand it replaces the
 * operand with a boolean, and for any other type it raises a type-check error.
 */
using System;
using System.Numerics;
namespace GrapeCity.Documents.OpenType
{
    using DP = GrapeCity.Documents.PostScript;
    sealed class RCheckOperator : OperatorObject
    {
        RCheckOperator() : base(DP.PsOperatorType.Rcheck, "rcheck") { }
        public static readonly RCheckOperator Instance = new();
        public override void Execute(PostScriptContext context)
        {
            PsObjectValue value = context.OperandStackProperty.Peek();
            // Only the object type decides what happens here; no access attribute of the operand
            // is read.
            switch (value.ObjectType)
            {
                case DP.PsObjectType.String:
                case DP.PsObjectType.Real:
                case DP.PsObjectType.Boolean:
                case DP.PsObjectType.Array:
                case DP.PsObjectType.Procedure:
                    context.OperandStackProperty.Replace(PsObjectValue.FalseValue);
                    break;
                default:
                    ErrorThrower.ThrowPsError(DP.PsError.TypeCheck);
                    break;
            }
        }
    }
}
