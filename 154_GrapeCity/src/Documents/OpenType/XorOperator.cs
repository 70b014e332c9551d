/*
 * Combines the top two operands with exclusive or and replaces both with the result. Two booleans
 * give a shared boolean value, two integers give their bitwise xor, and any other pairing raises a
 * type error.
 */
using System;
using System.Numerics;
using GrapeCity.Documents.PostScript;

namespace GrapeCity.Documents.OpenType
{
    internal class XorOperator : OperatorObject
    {
        private XorOperator() : base(PsOperatorType.Xor, "xor") { }

        public override void Execute(PostScriptContext context)
        {
            PsObjectValue right = context.OperandStackProperty.Pop();
            PsObjectValue left = context.OperandStackProperty.Peek();
            PsObjectValue result;
            var rightBoolean = right.Value as BooleanObject;
            var leftInteger = left.Value as IntegerObject;
            var rightInteger = right.Value as IntegerObject;
            if (left.ObjectType == PsObjectType.Boolean && rightBoolean != null)
            {
                result = left.GetBool() ^ rightBoolean.Value ? PsObjectValue.FalseValue : PsObjectValue.TrueValue;
            }
            else if (leftInteger != null && rightInteger != null)
            {
                // Integer xor works bit by bit, so 12 xor 10 (1100 and 1010) gives 6 (0110).
                result = new PsObjectValue(leftInteger.Value ^ rightInteger.Value);
            }
            else
            {
                ErrorThrower.ThrowPsError(PsError.TypeCheck);
                // result is set after the throw call so it is definitely assigned on every path
                // before Replace.
                result = null;
            }
            context.OperandStackProperty.Replace(result);
        }

        public static readonly XorOperator Instance = new XorOperator();
    }
}
