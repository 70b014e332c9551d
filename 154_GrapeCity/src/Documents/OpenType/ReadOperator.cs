/*
 * Implements read: with a file operand on top, it asks PsScanner.ReadByteToken for the next byte
 * as a value. When a value comes back, the file is replaced by it and a boolean is pushed after
 * it. When none comes back, the file is replaced by a single boolean, so the stack holds one item
 * instead of two.
 */
using System;
using System.IO;
using System.Numerics;
namespace GrapeCity.Documents.OpenType
{
    using DP = GrapeCity.Documents.PostScript;
    sealed class ReadOperator : OperatorObject
    {
        ReadOperator() : base(DP.PsOperatorType.Read, "read") { }
        public static readonly ReadOperator Instance = new();
        public override void Execute(PostScriptContext context)
        {
            PsObjectValue file = context.OperandStackProperty.Peek();
            if (file.ObjectType == DP.PsObjectType.File)
            {
                PsObjectValue token = PsScanner.ReadByteToken(context);
                if (token == null)
                {
                    context.OperandStackProperty.Replace(PsObjectValue.TrueValue);
                }
                else
                {
                    context.OperandStackProperty.Replace(token);
                    context.OperandStackProperty.Push(PsObjectValue.FalseValue);
                }
            }
            else
            {
                ErrorThrower.ThrowPsError(DP.PsError.TypeCheck);
            }
        }
    }
}
