/*
 * Subtracts the top number from the one beneath it and leaves the difference in place of both. Two
 * integers give an integer unless the result falls outside the int range; a real on either side
 * makes the result a real.
 */
using System;
using System.Numerics;
using GrapeCity.Documents.PostScript;

namespace GrapeCity.Documents.OpenType
{
    internal class SubOperator : OperatorObject
    {
        private SubOperator() : base(PsOperatorType.Sub, "sub") { }

        public override void Execute(PostScriptContext context)
        {
            PsObjectValue right = context.OperandStackProperty.Pop();
            PsObjectValue left = context.OperandStackProperty.Peek();
            PsObjectValue result;
            if (left.ObjectType == PsObjectType.Integer)
            {
                if (right.ObjectType == PsObjectType.Integer)
                {
                    // Both sides are widened to long so the subtraction itself cannot overflow.
                    // For example, int.MinValue minus 1 gives -2147483649, which is outside int
                    // and is stored as a float instead.
                    long difference = (long)left.GetInt() - (long)right.GetInt();
                    if ((long)int.MinValue <= difference && difference <= int.MaxValue)
                    {
                        result = new PsObjectValue((int)difference);
                    }
                    else
                    {
                        result = new PsObjectValue((float)difference);
                    }
                }
                else
                {
                    var rightReal = right.Value as RealObject;
                    if (rightReal != null)
                    {
                        float leftValue = (float)left.GetInt();
                        result = new PsObjectValue(leftValue - rightReal.Value);
                    }
                    else
                    {
                        ErrorThrower.ThrowPsError(PsError.TypeCheck);
                        // result is assigned after the throw call so it is definitely assigned on
                        // every path before Replace.
                        result = null;
                    }
                }
            }
            else
            {
                var leftReal = left.Value as RealObject;
                if (leftReal != null)
                {
                    // With a real on the left, right.GetNumber accepts either number type, so 5.5
                    // minus 2 gives 3.5.
                    result = new PsObjectValue(leftReal.Value - right.GetNumber());
                }
                else
                {
                    ErrorThrower.ThrowPsError(PsError.TypeCheck);
                    result = null;
                }
            }
            context.OperandStackProperty.Replace(result);
        }

        public static readonly SubOperator Instance = new SubOperator();
    }
}
