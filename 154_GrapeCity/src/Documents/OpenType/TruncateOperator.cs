/*
 * Cuts the fractional part off a real on top of the stack toward zero and keeps it a real, so -2.7
 * becomes -2.0. Integers stay as they are and other types give a type error.
 */
using System;
using System.Numerics;
using GrapeCity.Documents.PostScript;

namespace GrapeCity.Documents.OpenType
{
    internal class TruncateOperator : OperatorObject
    {
        private TruncateOperator() : base(PsOperatorType.Truncate, "truncate") { }

        public override void Execute(PostScriptContext context)
        {
            var operand = context.OperandStackProperty.Peek();
            var real = operand.Value as RealObject;
            if (real != null)
            {
                context.OperandStackProperty.Replace(new PsObjectValue((float)Math.Truncate(real.Value)));
            }
            else
            {
                if (operand.ObjectType != PsObjectType.Integer)
                {
                    ErrorThrower.ThrowPsError(PsError.TypeCheck);
                }
            }
        }

        public static readonly TruncateOperator Instance = new TruncateOperator();
    }
}
