/*
 * Implements packedarray: pops an integer count, then pops that many operands and pushes them as
 * one new array in their original stack order. A negative count raises a range-check error, and a
 * count of 65536 or more raises a limit-check error.
 */
using System.Numerics;
namespace GrapeCity.Documents.OpenType
{
    using DP = GrapeCity.Documents.PostScript;
    sealed class PackedArrayOperator : OperatorObject
    {
        PackedArrayOperator() : base(DP.PsOperatorType.PackedArray, "packedarray") { }
        public static readonly PackedArrayOperator Instance = new();
        public override void Execute(PostScriptContext context)
        {
            OperandStack stack = context.OperandStackProperty;
            PsObjectValue countValue = stack.Pop();
            if (countValue.Value is IntegerObject countObject
                )
            {
                int count = countObject.Value;
                if (count < 0)
                {
                    ErrorThrower.ThrowPsError(DP.PsError.RangeCheck);
                }
                // This limit is checked before anything is allocated, so the array never holds
                // more than 65535 elements.
                if (count >= 65536)
                {
                    ErrorThrower.ThrowPsError(DP.PsError.LimitCheck);
                }
                if (count == 0)
                {
                    stack.Push(PsObjectValue.EmptyName);
                    return;
                }
                PsObjectValue[] elements = new PsObjectValue[count];
                // Filling from the last index down keeps stack order: with a b c 3 on the stack, c
                // lands in slot 2 and a in slot 0.
                for (var index = count - 1; index >= 0; index--)
                {
                    elements[index] = stack.Pop();
                }
                context.OperandStackProperty.Push(new PsObjectValue(new ArrayObject(elements)));
            }
            else
            {
                ErrorThrower.ThrowPsError(DP.PsError.TypeCheck);
            }
        }
    }
}
