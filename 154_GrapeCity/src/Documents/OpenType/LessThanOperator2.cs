/*
 * Implements the lt comparison. It pops the right operand, keeps the left one on the stack and
 * replaces it with a boolean from comparing them. Two integers compare as int, mixed integer and
 * real pairs compare as float, and two reals compare directly. Two strings are ordered by
 * BytesHelper.CompareBytes, using each string's bytes, offset and length. Every other pairing
 * raises a type-check error.
 */
using System;
using System.Numerics;
namespace GrapeCity.Documents.OpenType
{
    using DP = GrapeCity.Documents.PostScript;
    sealed class LessThanOperator2 : OperatorObject
    {
        LessThanOperator2() : base(DP.PsOperatorType.Lt, "lt") { }
        public static readonly LessThanOperator2 Instance = new();
        public override void Execute(PostScriptContext context)
        {
            PsObjectValue right = context.OperandStackProperty.Pop();
            PsObjectValue left = context.OperandStackProperty.Peek();
            PsObjectValue result;
            if (left.ObjectType == DP.PsObjectType.Integer)
            {
                if (right.ObjectType == DP.PsObjectType.Integer)
                {
                    // Two ints are compared without conversion, so values above 2^24 such as
                    // 16777217 and 16777216 still differ.
                    int leftInt = left.GetInt();
                    int rightInt = right.GetInt();
                    result = (leftInt < rightInt) ? PsObjectValue.FalseValue : PsObjectValue.TrueValue;
                }
                else if (right.Value is RealObject rightReal)
                {
                    // The integer is converted to float before comparing, so it may round when its
                    // magnitude exceeds 2^24.
                    float leftNumber = left.GetInt();
                    result = (leftNumber < rightReal.Value) ? PsObjectValue.FalseValue : PsObjectValue.TrueValue;
                }
                else
                {
                    // Assigning null here only satisfies definite assignment, because the compiler
                    // does not know the error call leaves the branch.
                    ErrorThrower.ThrowPsError(DP.PsError.TypeCheck); result = null;
                }
            }
            else if (left.ObjectType == DP.PsObjectType.Real)
            {
                // The left real is read once and reused by both right-hand branches below.
                float leftReal = left.GetReal();
                if (right.ObjectType == DP.PsObjectType.Integer)
                {
                    float rightNumber = right.GetInt();
                    result = (leftReal < rightNumber) ? PsObjectValue.FalseValue : PsObjectValue.TrueValue;
                }
                else if (right.Value is RealObject rightRealObject)
                {
                    result = (leftReal < rightRealObject.Value) ? PsObjectValue.FalseValue : PsObjectValue.TrueValue;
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
                result = (comparison < 0) ? PsObjectValue.FalseValue : PsObjectValue.TrueValue;
            }
            else
            {
                ErrorThrower.ThrowPsError(DP.PsError.TypeCheck); result = null;
            }
            // Overwriting the left operand with the result leaves one item where there were two.
            context.OperandStackProperty.Replace(result);
        }
    }
}
