/*
 * Implements mul: pops the right factor, keeps the left on the stack and replaces it with the
 * product. Two integers multiply in 64 bits and stay an integer when the product fits in int;
 * otherwise the product becomes a real. Any pairing that involves a real multiplies as float, and
 * non-numeric operands raise a type-check error.
 */
using System;
using System.Numerics;
namespace GrapeCity.Documents.OpenType
{
    using DP = GrapeCity.Documents.PostScript;
    sealed class MulOperator : OperatorObject
    {
        MulOperator() : base(DP.PsOperatorType.Mul, "mul") { }
        public static readonly MulOperator Instance = new();
        public override void Execute(PostScriptContext context)
        {
            PsObjectValue right = context.OperandStackProperty.Pop();
            PsObjectValue left = context.OperandStackProperty.Peek();
            PsObjectValue result;
            if (left.ObjectType == DP.PsObjectType.Integer)
            {
                if (right.ObjectType == DP.PsObjectType.Integer)
                {
                    // Assumed no exception occurs
                    long product = left.GetInt();
                    // Widening to long first means int times int cannot overflow: the largest
                    // magnitude, int.MinValue squared, is 2^62.
                    product *= right.GetInt();

                    if (int.MinValue <= product && product <= int.MaxValue)
                    {
                        result = new PsObjectValue((int)product);
                    }
                    else
                    {
                        // For example, 65536 * 65536 = 4294967296 exceeds int.MaxValue and is
                        // pushed as the real 4.2949673E9.
                        result = new PsObjectValue((float)product);
                    }
                }
                else if (right.Value is RealObject rightReal)
                {
                    // The integer is converted to float before multiplying, so large integers may
                    // round.
                    result = new PsObjectValue(rightReal.Value * left.GetInt());
                }
                else
                {
                    ErrorThrower.ThrowPsError(DP.PsError.TypeCheck); result = null;
                }
            }
            else if (left.Value is RealObject leftReal)
            {
                result = new PsObjectValue(leftReal.Value * right.GetNumber());
            }
            else
            {
                ErrorThrower.ThrowPsError(DP.PsError.TypeCheck); result = null;
            }
            context.OperandStackProperty.Replace(result);
        }
    }
}
