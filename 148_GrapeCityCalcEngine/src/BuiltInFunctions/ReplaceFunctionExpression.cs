/*
 * Replaces length characters of the old text, starting at a 1-based position, with new text
 * (REPLACE), or counts start and length in bytes (REPLACEB) under the listed double-byte code
 * pages. Byte positions are turned into character positions through CoreRT, and negative results
 * from that conversion add padding spaces. From compatibility Version2 on, positions count text
 * elements instead of UTF-16 chars. The result is assembled in the context's shared StringBuilder.
 */
using System.Globalization;
using System.Text;

namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class ReplaceFunctionExpression : MultiArgumentsFunctionExpression
    {
        public ReplaceFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
        {
            string oldText = context.GetValue(startIndex).GetText(context, true);
            int start = context.CastToInt(context.GetValue(startIndex + 1).GetNumber(context, true));
            int length = context.CastToInt(context.GetValue(startIndex + 2).GetNumber(context, true));
            string newText = context.GetValue(startIndex + 3).GetText(context, true);

            if (context.Error != CalcError.None)
            {
                return;
            }

            // 1 << 15 is 32768, so start must lie in 1..32767 and length in 0..32767 before any
            // text is touched.
            if (start < 1 || length < 0 || start >= 1 << 15 || length >= 1 << 15)
            {
                context.Error = CalcError.Value;
                return;
            }

            bool insertSpace = false;
            bool appendSpace = false;

            // This logic is for REPLACEB function so that works in the same way as the other CALC products.
            if (_function._functionId == BuiltinFunction.REPLACEB)
            {
                int codePage = CultureInfo.CurrentCulture.TextInfo.ANSICodePage;
                if (codePage == 932 ||  // Shift JIS
                    codePage == 936 ||  // Chinese
                    codePage == 949 || codePage == 20949 /* Hangul */)
                {
                    // The byte offset start - 1 is converted into a character count; a negative
                    // result is decoded with ~ and makes the replacement begin with an extra space
                    // through insertSpace.
                    start = CoreRT.GetCharacterLengthFromBytes(oldText, 0, start - 1, codePage);
                    if (start < 0)
                    {
                        start = ~start;
                        if (length == 0)
                        {
                            // With a zero byte length, the length becomes the rest of the text
                            // counted from the decoded start, and start moves back one to become
                            // zero-based.
                            length = oldText.Length - start + 1;
                            start--;
                        }
                        else
                        {
                            length = CoreRT.GetCharacterLengthFromBytes(oldText, start, length - 1, codePage);
                            if (length < 0)
                            {
                                // A negative converted length is decoded with ~ and grown by one,
                                // and appendSpace adds a trailing space after the new text.
                                length = ~length + 1;
                                appendSpace = true;
                            }
                            else
                            {
                                length++;
                            }
                            start--;
                        }
                        insertSpace = true;
                    }
                    else
                    {
                        // Unlike the other branches, start is not decremented here: the character
                        // count before the byte position already serves as the zero-based index.
                        length = CoreRT.GetCharacterLengthFromBytes(oldText, start, length, codePage);
                        if (length < 0)
                        {
                            length = ~length;
                            appendSpace = true;
                        }
                    }
                }
                else
                {
                    // Converts the 1-based start into a zero-based index.
                    start--;
                }
            }
            else
            {
                // The above 'REPLACEB' is a new feature from version 1.1.0. so the behevior isn't changed.
                start--;
            }

            // Text-element counting treats a surrogate pair or combining sequence as one
            // character, where the older mode counts each UTF-16 char.
            bool useGrapheme = context.Compatibility >= WorkbookCompatibility.Version2;

            System.Globalization.StringInfo s;
            int oldTextLen;

            System.Globalization.StringInfo t;
            int newTextLen;

            if (useGrapheme)
            {
                s = new System.Globalization.StringInfo(oldText);
                oldTextLen = s.LengthInTextElements;

                t = new System.Globalization.StringInfo(newText);
                newTextLen = t.LengthInTextElements;
            }
            else
            {
                // The StringInfo objects are only read on the grapheme path, so null is assigned
                // here just to satisfy definite assignment.
                t = null!;
                s = null!;

                oldTextLen = oldText.Length;
                newTextLen = newText.Length;
            }

            // A start past the end appends the new text, e.g. REPLACE("abc",10,1,"x") gives
            // "abcx", unless the joined length would reach 32768, which gives #VALUE.
            if (start >= oldTextLen)
            {
                if (oldTextLen + newTextLen < 1 << 15)
                {
                    result.SetValue(context, oldText + newText);
                }
                else
                {
                    context.Error = CalcError.Value;
                    result.SetValue(CalcError.Value);
                }
                return;
            }

            // The shared builder is reset to length 0 after the result is taken, so the next user
            // finds it empty.
            StringBuilder sb = context._stringBuilder;

            if (useGrapheme)
            {
                // E.g. REPLACE("abcdef",2,3,"XY"): start is 1, so "a" and then "XY" are written;
                // start becomes 4 and "ef" is appended, giving "aXYef".
                if (start != 0)
                {
                    sb.Append(s.SubstringByTextElements(0, start));
                }
                if (insertSpace)
                {
                    sb.Append(' ');
                }
                sb.Append(newText);
                if (appendSpace)
                {
                    sb.Append(' ');
                }

                start += length;
                if (start < oldTextLen)
                {
                    sb.Append(s.SubstringByTextElements(start, oldTextLen - start));
                }
            }
            else
            {
                if (start != 0)
                {
                    sb.Append(oldText, 0, start);
                }
                if (insertSpace)
                {
                    sb.Append(' ');
                }
                sb.Append(newText);
                if (appendSpace)
                {
                    sb.Append(' ');
                }

                start += length;
                if (start < oldTextLen)
                {
                    sb.Append(oldText, start, oldTextLen - start);
                }
            }

            result.SetValue(context, sb.ToString());
            sb.Length = 0;
        }

        /// <summary>
        /// Reports a behavior change whenever a workbook moves between Version1 and any other
        /// version, in either direction, because the counting mode depends on that split; moves
        /// between two non-Version1 versions report none.
        /// </summary>
        internal override bool IsChangedBehavior(WorkbookCompatibility from, WorkbookCompatibility to)
        {
            if (from == WorkbookCompatibility.Version1)
            {
                return to != WorkbookCompatibility.Version1;
            }
            else
            {
                return to == WorkbookCompatibility.Version1;
            }
        }
    }
}
