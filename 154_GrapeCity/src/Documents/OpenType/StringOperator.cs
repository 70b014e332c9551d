/*
 * Replaces an integer length on top of the stack with a new string of that many zero bytes; a
 * length of zero gives the shared empty string.
 */
using System;
using System.Numerics;
using GrapeCity.Documents.PostScript;

namespace GrapeCity.Documents.OpenType
{
    internal class StringOperator : OperatorObject
    {
        private StringOperator() : base(PsOperatorType.String, "string") { }

        public override void Execute(PostScriptContext context)
        {
            PsObjectValue operand = context.OperandStackProperty.Peek();
            var integer = operand.Value as IntegerObject;
            if (integer != null)
            {
                int length = integer.Value;
                // Lengths must lie in 0..65535. Negatives give a range error and 65536 or more
                // give a limit error, so 70000 is rejected before any allocation.
                if (length < 0)
                {
                    ErrorThrower.ThrowPsError(PsError.RangeCheck);
                }

                if (length >= 65536)
                {
                    ErrorThrower.ThrowPsError(PsError.LimitCheck);
                }

                // A zero length reuses PsObjectValue.EmptyString instead of allocating an empty
                // array.
                if (length != 0)
                {
                    context.OperandStackProperty.Replace(new PsObjectValue(new StringObject(new byte[length])));
                }
                else
                {
                    context.OperandStackProperty.Replace(PsObjectValue.EmptyString);
                }
            }
            else
            {
                ErrorThrower.ThrowPsError(PsError.TypeCheck);
            }
        }

        public static readonly StringOperator Instance = new StringOperator();
    }
}
