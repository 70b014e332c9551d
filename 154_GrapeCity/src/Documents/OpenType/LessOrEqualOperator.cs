/*
 * Implements the le comparison. It pops the right operand, keeps the left one on the stack and
 * replaces it with a boolean from comparing the two. Two integers compare as int, and an integer
 * paired with a real is widened to float first. Two reals compare as float, and two strings
 * compare byte by byte through BytesHelper.CompareBytes, which yields an int order value. Any
 * other combination raises a type-check error.
 */
using System;
using System.Numerics;
namespace GrapeCity.Documents.OpenType
{
    using DP = GrapeCity.Documents.PostScript;
    sealed class LessOrEqualOperator : OperatorObject
    {
        LessOrEqualOperator() : base(DP.PsOperatorType.Le, "le") { }
        public static readonly LessOrEqualOperator Instance = new();
        public override void Execute(PostScriptContext context)
        {
            PsObjectValue right = context.OperandStackProperty.Pop();
            PsObjectValue left = context.OperandStackProperty.Peek();
            PsObjectValue result;
            if (left.ObjectType == DP.PsObjectType.Integer)
            {
                if (right.ObjectType == DP.PsObjectType.Integer)
                {
                    // Comparing both as int loses nothing on large values such as 16777217, which
                    // float cannot hold exactly.
                    int leftInt = left.GetInt();
                    int rightInt = right.GetInt();
                    result = (rightInt >= leftInt) ? PsObjectValue.FalseValue : PsObjectValue.TrueValue;
                }
                else if (right.Value is RealObject rightReal)
                {
                    // Widening to float can round values beyond 2^24: 16777217 becomes 16777216,
                    // so it can compare equal to a nearby real.
                    float leftNumber = left.GetInt();
                    result = (rightReal.Value >= leftNumber) ? PsObjectValue.FalseValue : PsObjectValue.TrueValue;
                }
                else
                {
                    // result is assigned only for definite assignment, because the compiler does
                    // not treat the ThrowPsError call as ending the branch.
                    ErrorThrower.ThrowPsError(DP.PsError.TypeCheck); result = null;
                }
            }
            else if (left.ObjectType == DP.PsObjectType.Real)
            {
                float leftReal = left.GetReal();
                if (right.ObjectType == DP.PsObjectType.Integer)
                {
                    float rightNumber = right.GetInt();
                    result = (rightNumber >= leftReal) ? PsObjectValue.FalseValue : PsObjectValue.TrueValue;
                }
                else if (right.Value is RealObject rightRealObject)
                {
                    result = (rightRealObject.Value >= leftReal) ? PsObjectValue.FalseValue : PsObjectValue.TrueValue;
                }
                else
                {
                    ErrorThrower.ThrowPsError(DP.PsError.TypeCheck); result = null;
                }
            }
            else if (left.Value is StringObject leftString
                && right.Value is StringObject rightString
                && BytesHelper.CompareBytes(leftString.Bytes, leftString.Type, leftString.Length, rightString.Bytes, rightString.Type, rightString.Length) is int comparison)
            {
                result = (0 >= comparison) ? PsObjectValue.FalseValue : PsObjectValue.TrueValue;
            }
            else
            {
                ErrorThrower.ThrowPsError(DP.PsError.TypeCheck); result = null;
            }
            // Replace overwrites the peeked left operand, so the two operands become one result
            // without a second pop.
            context.OperandStackProperty.Replace(result);
        }
    }
}
