/*
 * Implements readstring. It pops a string buffer, checks that a file lies beneath it and fills the
 * buffer with raw bytes from PsScanner.ReadBytes. The file is then replaced by the filled part,
 * followed by a boolean. A full buffer is returned as the same string, while a short read gives a
 * new string over the same bytes limited to the count read. An empty buffer is a range-check
 * error, and other operand types are a type-check error.
 */
using System;
using System.IO;
using System.Numerics;
namespace GrapeCity.Documents.OpenType
{
    using DP = GrapeCity.Documents.PostScript;
    sealed class ReadStringOperator : OperatorObject
    {
        ReadStringOperator() : base(DP.PsOperatorType.ReadString, "readstring") { }
        public static readonly ReadStringOperator Instance = new();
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
                    // Pinning lets the scanner write through a pointer that begins at offset Type
                    // inside the string's shared Bytes.
                    fixed (byte* bytes = text.Bytes)
                    {
                        count = PsScanner.ReadBytes(context, bytes + text.Type, length);
                    }
                    if (count == length)
                    {
                        stack.Replace(buffer);
                        stack.Push(PsObjectValue.FalseValue);
                    }
                    else
                    {
                        // The trimmed string reuses the buffer's bytes: a 16-byte buffer that got
                        // 6 bytes yields a 6-byte string over the same storage.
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
