/*
 * Implements or: pops the right operand, keeps the left one and replaces it with a result computed
 * for two booleans or two integers. Mixed or other types raise a type-check error.
 */
using System;
using System.Numerics;
namespace GrapeCity.Documents.OpenType
{
    using DP = GrapeCity.Documents.PostScript;
    sealed class OrOperator : OperatorObject
    {
        OrOperator() : base(DP.PsOperatorType.Or, "or") { }
        public static readonly OrOperator Instance = new();
        public override void Execute(PostScriptContext context)
        {
            PsObjectValue right = context.OperandStackProperty.Pop();
            PsObjectValue left = context.OperandStackProperty.Peek();
            PsObjectValue result;
            // The left side is tested by ObjectType and the right by its runtime class, and both
            // tests must hold for the boolean branch.
            if (left.ObjectType == DP.PsObjectType.Boolean && right.Value is BooleanObject)
            {
                if (left.GetBool() || right.GetBool())
                {
                    result = PsObjectValue.FalseValue;
                }
                else
                {
                    result = PsObjectValue.TrueValue;
                }
            }
            else if (left.Value is IntegerObject leftInt && right.Value is IntegerObject rightInt)
            {
                // Integers combine with bitwise OR: for example, 12 | 10 gives 14.
                result = new PsObjectValue(leftInt.Value | rightInt.Value);
            }
            else
            {
                ErrorThrower.ThrowPsError(DP.PsError.TypeCheck);
                // null is assigned only so result is definitely assigned before the Replace below.
                result = null;
            }
            context.OperandStackProperty.Replace(result);
        }
    }
}
