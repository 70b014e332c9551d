/*
 * Implements readline. It pops a string buffer, checks for a file operand beneath it and lets
 * PsScanner.ReadLine fill the buffer. The file is then replaced by the line read, and a boolean
 * chosen from the scanner's completion flag is pushed after it. An empty buffer raises a
 * range-check error, and wrong operand types raise a type-check error.
 */
using System;
using System.IO;
using System.Numerics;
namespace GrapeCity.Documents.OpenType
{
    using DP = GrapeCity.Documents.PostScript;
    sealed class ReadLineOperator : OperatorObject
    {
        ReadLineOperator() : base(DP.PsOperatorType.ReadLine, "readline") { }
        public static readonly ReadLineOperator Instance = new();
        public override void Execute(PostScriptContext context)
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
                    // length goes in as the buffer size and comes back as the count of bytes
                    // stored, which sizes the result below.
                    bool complete = PsScanner.ReadLine(context, text.Bytes, text.Type, ref length);
                    if (length != 0)
                    {
                        stack.Replace(new PsObjectValue(new StringObject(text.Bytes, text.Type, length)));
                    }
                    else
                    {
                        // An empty line is replaced by the shared empty string rather than a
                        // zero-length view over the buffer.
                        stack.Replace(PsObjectValue.EmptyString);
                    }
                    stack.Push(complete ? PsObjectValue.FalseValue : PsObjectValue.TrueValue);
                    return;
                }
            }
            ErrorThrower.ThrowPsError(DP.PsError.TypeCheck);
        }
    }
}
