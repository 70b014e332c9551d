/*
 * Looks for the first occurrence of one byte string inside another by comparing the pattern at
 * each start position in turn. The pattern is popped and the text is peeked. On a match, the text
 * slot becomes the part after the match, followed by the pattern, the part before it and then a
 * boolean. With no match, the text is put back and a boolean is pushed.
 */
using System;
using System.Numerics;
using GrapeCity.Documents.PostScript;

namespace GrapeCity.Documents.OpenType
{
    internal class SearchOperator : OperatorObject
    {
        private SearchOperator() : base(PsOperatorType.AnchorSearch, "search") { }

        public override void Execute(PostScriptContext context)
        {
            OperandStack stack = context.OperandStackProperty;
            PsObjectValue seekValue = stack.Pop();
            PsObjectValue textValue = stack.Peek();
            var seek = seekValue.Value as StringObject;
            if (seek != null)
            {
                var text = textValue.Value as StringObject;
                if (text != null)
                {
                    byte[] seekBytes = seek.Bytes;
                    byte[] textBytes = text.Bytes;
                    // Each string's Type is used as its starting index into its byte array, so the
                    // pieces made below are addressed in textBytes by offset and length.
                    int seekOffset = seek.Type;
                    int textOffset = text.Type;
                    int seekLength = seek.Length;
                    int textLength = text.Length;
                    // This is the number of start positions where the whole pattern fits: a text
                    // length of 5 and a pattern length of 2 give 4 (indexes 0 to 3). If the
                    // pattern is longer than the text, the count is zero or negative and the loop
                    // never runs.
                    int positions = textLength - seekLength + 1;
                    for (int index = 0; index < positions; index++)
                    {
                        if (BytesHelper.BytesEqual(textBytes, textOffset + index, seekBytes, seekOffset, seekLength))
                        {
                            if (seekLength + index < textLength)
                            {
                                stack.Replace(new PsObjectValue(new StringObject(textBytes, textOffset + seekLength + index, textLength - seekLength - index)));
                            }
                            else
                            {
                                stack.Replace(PsObjectValue.EmptyString);
                            }
                            stack.Push(seekValue);
                            if (index != 0)
                            {
                                stack.Push(new PsObjectValue(new StringObject(textBytes, textOffset, index)));
                            }
                            else
                            {
                                stack.Push(PsObjectValue.EmptyString);
                            }
                            stack.Push(PsObjectValue.FalseValue);
                            return;
                        }
                    }
                    stack.Replace(textValue);
                    stack.Push(PsObjectValue.TrueValue);
                    return;
                }
            }
            ErrorThrower.ThrowPsError(PsError.TypeCheck);
        }

        public static readonly SearchOperator Instance = new SearchOperator();
    }
}
