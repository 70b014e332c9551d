/*
 * Implements MID and MIDB. The text, start and length are read, and a start below 1 or a negative
 * length gives #VALUE!. Otherwise a substring is cut from the text. For MIDB under a double-byte
 * ANSI code page, start and length are byte counts converted to character counts. A boundary that
 * splits a character becomes a space on that side. From Version2 compatibility on, positions count
 * text elements rather than UTF-16 units.
 */
using System.Globalization;

namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    sealed class MidFunctionExpression : ThreeArgumentsFunctionExpression
    {
        #region ctor
        public MidFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }
        #endregion

        #region methods
        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result)
        {
            var source = context.GetValue(startIndex).GetText(context, true);

            var valStart = context.GetValue(startIndex + 1);
            var start = context.CastToInt(valStart.GetNumber(context, true));
            var valLength = context.GetValue(startIndex + 2);
            var length = context.CastToInt(valLength.GetNumber(context, true));

            if (context.Error == CalcError.None)
            {
                if (start < 1 || length < 0)
                {
                    context.Error = CalcError.Value;
                    return;
                }

                bool padLeft = false;
                bool padRight = false;

                bool isDoubleByteCodepage = false;
                int codepage = 0;
                // Only MIDB reads the current culture's ANSI code page. The four code pages below
                // enable byte counting; with any other code page MIDB acts like MID.
                if (_function._functionId == BuiltinFunction.MIDB)
                {
                    codepage = CultureInfo.CurrentCulture.TextInfo.ANSICodePage;
                    switch (codepage)
                    {
                        case 932:
                        case 936:
                        case 949:
                        case 950:
                            isDoubleByteCodepage = true;
                            break;
                    }
                }

                if (isDoubleByteCodepage)
                {
                    // check if "start" is in the middle of a character.
                    int utf16Index = CoreRT.GetCharacterLengthFromBytes(source, 0, start - 1, codepage);
                    // A negative result is the complement of a character count and marks a start
                    // inside a character. The complemented count becomes the start, a leading
                    // space stands in for the split character, and one byte of length is used up.
                    if (utf16Index < 0)
                    {
                        utf16Index = ~utf16Index;
                        padLeft = true;

                        // correction of start
                        length--;
                    }
                    start = utf16Index;

                    // check if (start + length) is in the middle of a character.
                    int utf16Length = CoreRT.GetCharacterLengthFromBytes(source, utf16Index, length, codepage);
                    // A length that ends inside a character is cut back by one character, and a
                    // trailing space is added.
                    if (utf16Length < 0)
                    {
                        utf16Length = ~utf16Length;
                        padRight = true;

                        // correction of length
                        utf16Length--;
                    }
                    length = utf16Length;
                }
                else
                {
                    // MID counts from 1, so start becomes zero-based. MID("abcdef", 2, 3) cuts
                    // from index 1 and gives "bcd".
                    start -= 1;
                }

                // if the length is more than the source
                if (start >= source.Length)
                {
                    // A start past the end gives empty text, or a single space if a split
                    // character was padded.
                    result.SetValue(padLeft | padRight ? " " : "");
                    return;
                }


                // Version2 and later count text elements, so a surrogate pair, or a base letter
                // with a combining mark, is one position.
                if ((int)context.Compatibility >= (int)WorkbookCompatibility.Version2)
                {
                    var si = new System.Globalization.StringInfo(source);
                    var inLength = si.LengthInTextElements;
                    if (start >= inLength)
                    {
                        result.SetValue(padLeft | padRight ? " " : "");
                        return;
                    }
                    // The length is clipped to what remains, so MID("abc", 2, 10) gives "bc".
                    source = si.SubstringByTextElements(start, (start + length <= inLength) ? length : inLength - start);
                }
                else
                {
                    var inLength = source.Length;
                    source = source.Substring(start, (start + length <= inLength) ? length : inLength - start);
                }

                // Spaces are added on whichever sides a double-byte character was split.
                if (padLeft)
                {
                    if (padRight)
                        result.SetValue(' ' + source + ' ');
                    else
                        result.SetValue(' ' + source);
                }
                else if (padRight)
                {
                    result.SetValue(source + ' ');
                }
                else
                {
                    result.SetValue(source);
                }
            }
        }
        #endregion

        /// <summary>
        /// A change is reported only across the Version1 boundary: from Version1 to any later
        /// level, or from any other level back to Version1.
        /// </summary>
        internal override bool IsChangedBehavior(WorkbookCompatibility from, WorkbookCompatibility to)
        {
            if (from != WorkbookCompatibility.Version1) return to == WorkbookCompatibility.Version1;
            else return (int)to > (int)WorkbookCompatibility.Version1;
        }
    }
}
