/*
 * Implements putinterval. It pops the source, the integer index and the target. It then copies
 * every element of a source array into a target array, or every byte of a source string into a
 * target string, starting at the index. Copies write into the shared backing storage, so every
 * view over the same elements sees the change. A negative index or a copy that would run past the
 * target raises a range-check error, and mismatched or other types raise a type-check error.
 */
using System;
using System.Numerics;
namespace GrapeCity.Documents.OpenType
{
    using DP = GrapeCity.Documents.PostScript;
    sealed class PutIntervalOperator : OperatorObject
    {
        PutIntervalOperator() : base(DP.PsOperatorType.PutInterval, "putinterval") { }
        public static readonly PutIntervalOperator Instance = new();
        public override void Execute(PostScriptContext context)
        {
            context.OperandStackProperty.Pop3(out PsObjectValue source, out PsObjectValue index, out PsObjectValue target);
            if (index.Value is IntegerObject indexValue)
            {
                int offset = indexValue.Value;
                if (offset < 0)
                {
                    ErrorThrower.ThrowPsError(DP.PsError.RangeCheck);
                }
                // When source and target are the same value, copying onto itself at index 0
                // changes nothing, and any other index is refused.
                if (source == target)
                {
                    if (offset != 0)
                    {
                        ErrorThrower.ThrowPsError(DP.PsError.RangeCheck);
                    }
                    return;
                }
                if (source.ObjectType == DP.PsObjectType.Array && target.ObjectType == DP.PsObjectType.Array)
                {
                    ArrayObject sourceArray = (ArrayObject)source.Value;
                    int count = sourceArray.Type;
                    // An empty source copies nothing and skips the bounds check, so it succeeds at
                    // any non-negative index.
                    if (count != 0)
                    {
                        ArrayObject targetArray = (ArrayObject)target.Value;
                        // For arrays Type holds the element count: in a 5-element target, 3
                        // elements fit at index 2 (3 + 2 = 5) but not at index 3.
                        if (targetArray.Type < count + offset)
                        {
                            ErrorThrower.ThrowPsError(DP.PsError.RangeCheck);
                        }
                        int sourceStart = sourceArray.Offset;
                        int targetStart = targetArray.Offset + offset;
                        PsObjectValue[] sourceElements = sourceArray.Elements;
                        PsObjectValue[] targetElements = targetArray.Elements;
                        // When both views start at the same slot of the same backing array, the
                        // copy would change nothing, so it is skipped.
                        if (sourceElements != targetElements || sourceStart != targetStart)
                        {
                            for (int position = 0; position < count; position++)
                            {
                                targetElements[targetStart + position] = sourceElements[sourceStart + position];
                            }
                        }
                    }
                    return;
                }
                if (source.ObjectType == DP.PsObjectType.String && target.ObjectType == DP.PsObjectType.String)
                {
                    StringObject sourceString = (StringObject)source.Value;
                    int length = sourceString.Length;
                    if (length != 0)
                    {
                        StringObject targetString = (StringObject)target.Value;
                        if (targetString.Length < length + offset)
                        {
                            ErrorThrower.ThrowPsError(DP.PsError.RangeCheck);
                        }
                        // For strings, Type holds the start offset into Bytes and Length the byte
                        // count, unlike arrays, which use Offset and Type.
                        int sourceOffset = sourceString.Type;
                        int targetOffset = targetString.Type + offset;
                        byte[] sourceBytes = sourceString.Bytes;
                        byte[] targetBytes = targetString.Bytes;
                        if (sourceBytes != targetBytes || sourceOffset != targetOffset)
                        {
                            // Copy
                            BytesHelper.CopyBytes(sourceBytes, sourceOffset, targetBytes, targetOffset, length);
                        }
                    }
                    return;
                }
            }
            // Reaching this line means the index was not an integer, or source and target were not
            // both arrays or both strings.
            ErrorThrower.ThrowPsError(DP.PsError.TypeCheck);
        }
    }
}
