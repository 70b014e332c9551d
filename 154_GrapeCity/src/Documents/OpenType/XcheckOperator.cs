/*
 * Replaces any operand with a boolean. Strings and names map according to their TokenType,
 * operators and procedures map to FalseValue, and every other kind maps to TrueValue.
 */
using System;
using System.Numerics;
using GrapeCity.Documents.PostScript;

namespace GrapeCity.Documents.OpenType
{
    internal class XcheckOperator : OperatorObject
    {
        private XcheckOperator() : base(PsOperatorType.Xcheck, "xcheck") { }

        public override void Execute(PostScriptContext context)
        {
            // The operand is peeked so each case swaps it in place with Replace; no operand kind
            // raises an error here.
            PsObjectValue operand = context.OperandStackProperty.Peek();
            switch (operand.ObjectType)
            {
                case PsObjectType.String:
                case PsObjectType.Name:
                    context.OperandStackProperty.Replace(operand.TokenType == 0 ? PsObjectValue.TrueValue : PsObjectValue.FalseValue);
                    break;

                case PsObjectType.Operator:
                case PsObjectType.Procedure:
                    context.OperandStackProperty.Replace(PsObjectValue.FalseValue);
                    break;

                default:
                    context.OperandStackProperty.Replace(PsObjectValue.TrueValue);
                    break;
            }
        }

        public static readonly XcheckOperator Instance = new XcheckOperator();
    }
}
