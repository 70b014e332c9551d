/*
 * Replaces a file operand with a boolean derived from how many bytes remain in the context's
 * input. It gives FalseValue while BytesRemainingProperty is nonzero and TrueValue once it reaches
 * zero; a non-file operand raises a type error.
 */
using System;
using System.Numerics;
using GrapeCity.Documents.PostScript;

namespace GrapeCity.Documents.OpenType
{
    internal class StatusOperator : OperatorObject
    {
        private StatusOperator() : base(PsOperatorType.Status, "status") { }

        public override void Execute(PostScriptContext context)
        {
            PsObjectValue operand = context.OperandStackProperty.Peek();
            if (operand.ObjectType == PsObjectType.File)
            {
                context.OperandStackProperty.Replace(context.BytesRemainingProperty != 0 ? PsObjectValue.FalseValue : PsObjectValue.TrueValue);
            }
            else
            {
                ErrorThrower.ThrowPsError(PsError.TypeCheck);
            }
        }

        public static readonly StatusOperator Instance = new StatusOperator();
    }
}
