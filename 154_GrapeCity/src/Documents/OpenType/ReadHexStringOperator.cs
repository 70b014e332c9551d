/*
 * Implements readhexstring. It pops a string buffer, checks that the operand beneath is a file and
 * fills the buffer with bytes decoded by PsScanner.ReadHexBytes. The file is then replaced by the
 * filled part, followed by a boolean. A full buffer keeps the original string, while a short read
 * yields a new string over the same bytes trimmed to the count read. An empty buffer raises a
 * range-check error, and wrong operand types raise a type-check error.
 */
using System;
using System.IO;
using System.Numerics;
namespace GrapeCity.Documents.OpenType
{
    using DP = GrapeCity.Documents.PostScript;
    sealed class ReadHexStringOperator : OperatorObject
    {
        ReadHexStringOperator() : base(DP.PsOperatorType.ReadHexString, "readhexstring") { }
        public static readonly ReadHexStringOperator Instance = new();
        public override unsafe void Execute(PostScriptContext context)
        {
            OperandStack stack = context.OperandStackProperty;
            PsObjectValue buffer = stack.Pop();
            PsObjectValue file = stack.Peek();
            if (file.ObjectType == DP.PsObjectType.File)
            {
                StringObject text = buffer.Value as StringObject;
                if (text != null)
                {
                    int length = text.Length;
                    if (length == 0)
                    {
                        ErrorThrower.ThrowPsError(DP.PsError.RangeCheck);
                    }
                    int count;
                    // The byte array is pinned so the scanner can write through a pointer starting
                    // at the string's offset Type within the shared Bytes.
                    fixed (byte* bytes = text.Bytes)
                    {
                        count = PsScanner.ReadHexBytes(context, bytes + text.Type, length);
                    }
                    if (count == length)
                    {
                        stack.Replace(buffer);
                        stack.Push(PsObjectValue.FalseValue);
                    }
                    else
                    {
                        // The shorter string shares Bytes with the buffer: a 10-byte buffer that
                        // received 4 bytes yields a string covering only those 4.
                        stack.Replace(new PsObjectValue(new StringObject(text.Bytes, text.Type, count)));
                        stack.Push(PsObjectValue.TrueValue);
                    }
                    return;
                }
            }
            ErrorThrower.ThrowPsError(DP.PsError.TypeCheck);
        }
    }
}
