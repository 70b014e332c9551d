/*
 * Text layout helpers for boxes: whitespace handling for each CSS white-space mode, string
 * measurement through an ITextMetricsProvider, and finding where a run of text should split to fit
 * a width. DetermineSplitIndex finds the first word and measures it and a line height, then hands
 * off to GetSplitIndex. GetSplitIndex measures the text twice, with character and with word
 * wrapping, and chooses between the two positions. Break positions come from NextBreakChar, which
 * walks the text with IsBreakOp and treats spaces and adjacent ideographs as break opportunities,
 * subject to the Kinsoku checks. A split index points at the last character kept before the break,
 * and -1 (NoActionRequired) with a false success flag means no split.
 */
using System;

using System.Collections.Generic;
using System.Text;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css;
using GrapeCity.QuaveRen.FormattedText.Layout.Boxes;
using System.Globalization;

namespace GrapeCity.QuaveRen.FormattedText.Layout.Utils
{
    internal static class TextHelper
    {
        /// <summary>
        /// Maps background-repeat keywords to options; the comparer ignores case, so "Repeat-X"
        /// also matches.
        /// </summary>
        private static readonly Dictionary<string, BackgroundRepeatOption> BackgroundRepeatOptions;

        /// <summary>
        /// Sentinel for "no split" returned by the split methods. It equals the -1 that
        /// String.IndexOf gives when nothing is found, which the loop in RemoveSpaceAroundLinefeeds
        /// relies on.
        /// </summary>
        private const int NoActionRequired = -1;

        static TextHelper()
        {
            BackgroundRepeatOptions = new Dictionary<string, BackgroundRepeatOption>(StringComparer.InvariantCultureIgnoreCase);
            BackgroundRepeatOptions.Add("repeat", BackgroundRepeatOption.Repeat);
            BackgroundRepeatOptions.Add("no-repeat", BackgroundRepeatOption.NoRepeat);
            BackgroundRepeatOptions.Add("repeat-x", BackgroundRepeatOption.RepeatX);
            BackgroundRepeatOptions.Add("repeat-y", BackgroundRepeatOption.RepeatY);
        }

        /// <summary>
        /// Parses with int.Parse under the current culture and turns the null, format and overflow
        /// exceptions into false with a result of 0; "12a" and "99999999999" both give false.
        /// </summary>
        public static bool TryParseInt32(string s, out int result)
        {
            try
            {
                result = int.Parse(s);
                return true;
            }
            catch (ArgumentException)
            {
                result = 0;
                return false;
            }
            catch (FormatException)
            {
                result = 0;
                return false;
            }
            catch (OverflowException)
            {
                result = 0;
                return false;
            }
        }

        /// <summary>
        /// Measures with the typographic format and with trailing spaces counted, inside a
        /// float.MaxValue area, so no width or height limit constrains the result; "ab " therefore
        /// measures wider than "ab".
        /// </summary>
        public static System.Drawing.SizeF CalcStringSize(ITextMetricsProvider context, string text, FontInfo font)
        {
            var format = StringFormatEx.GetGenericTypographic;
            format.MeasureTrailingSpaces = true;
            var textMetrics = context.MeasureString(font, text, format, float.MaxValue, float.MaxValue);
            return new System.Drawing.SizeF(textMetrics.Width, textMetrics.Height);
        }

        /// <summary>
        /// Returns the index of the last character to keep for a box of the given size, or -1 with
        /// success false when nothing fits or no acceptable break exists. Each of the two
        /// measurements yields CharsFitted - 1 when the text did not fully fit, otherwise -1.
        /// </summary>
        public static Int32 GetSplitIndex(ITextMetricsProvider context, string text, FontInfo font, float width, float height, out bool success)
        {
            success = true;
            var format = StringFormatEx.GetGenericTypographic;
            format.MeasureTrailingSpaces = false;
            format.Trimming = StringTrimmingEx.Word;
            format.NoClip = false;
            format.WrapMode = WrapMode.CharWrap;
            TextMetrics tm = context.MeasureString(font, text, format, width, height);
            // When not even one character fits, failure is reported without trying word wrapping.
            if (tm.CharsFitted == 0)
            {
                success = false;
                return NoActionRequired;
            }
            // Example: for "hello world", if character wrapping fits 9 characters, charWrapSplit
            // is 8; if word wrapping then fits 6, wordWrapSplit is 5 and the comparison below
            // picks 5.
            int charWrapSplit = !tm.Fitted ? tm.CharsFitted - 1 : NoActionRequired;
            format.WrapMode = WrapMode.WordWrap;
            tm = context.MeasureString(font, text, format, width, height);
            int wordWrapSplit = !tm.Fitted ? tm.CharsFitted - 1 : NoActionRequired;

            // If splitting by word returns that no splits have been made when we know there should be one exit loop
            // this only happens when words are too long to fit in the block.  The words will just clip
            // normally when wrapping by character it checks for CJK and knows to break there otherwise it breaks verbatim
            if (wordWrapSplit == charWrapSplit
                    && !tm.Fitted
                    && !IsBreakChar(text[wordWrapSplit])
                    && wordWrapSplit != NoActionRequired
                    && text[wordWrapSplit] != '\r'
                    && text[wordWrapSplit] != '\n')
            {
                // Reached when word wrapping stopped at the same character as character wrapping
                // and that character is neither a space nor a line break, so no word boundary was
                // found inside the width. The fitted prefix is scanned: any ideographic or
                // supplementary-plane code point allows the char-wrap split; otherwise the call
                // fails with -1.
                int codePoint = 0;
                text = text.Substring(0, tm.CharsFitted);
                for (int i = 0; i < text.Length; i++)
                {
                    codePoint = Char.ConvertToUtf32(text, i);
                    if (IsIdeographic(codePoint)     // if its a CJK character break at current split
                        || codePoint > 0xFFFF)
                    {
                        return charWrapSplit;
                    }
                    if (codePoint > 0xFFFF)
                    {
                        ++i;
                    }
                }
                success = false;
                return NoActionRequired;
            }
            // edge case where too long of a word is there breaking at charwrap point
            else if (wordWrapSplit < charWrapSplit)
            {
                // Word wrapping stopped earlier, so the split falls at the word boundary. When
                // word wrapping fitted everything (-1) but character wrapping did not, this
                // returns -1 with success still true.
                return wordWrapSplit;
            }
            // Also -1 when both measurements fitted the whole text.
            return charWrapSplit;
        }

        /// <summary>
        /// Null, empty and unrecognised values all fall back to Repeat.
        /// </summary>
        public static BackgroundRepeatOption ParseBackgroundRepeat(string s)
        {
            if (string.IsNullOrEmpty(s))
                return BackgroundRepeatOption.Repeat;

            BackgroundRepeatOption option;
            if (!BackgroundRepeatOptions.TryGetValue(s, out option))
                return BackgroundRepeatOption.Repeat;
            return option;
        }


        /// <summary>
        /// Returns 0 when text-indent is absent. A percentage is taken of the containing block's
        /// ChildSize.Width, so 10% of a width of 7200 gives 720. Other values go through ToTwips,
        /// and the value is expected to be a CssPrimitiveValue.
        /// </summary>
        internal static float CalculateTextIndent(ICssStyleDeclaration style, IFlow containingBlock)
        {
                float indent = 0;
                var cssValue = style.GetPropertyCssValue("text-indent");
                if (cssValue != null)
                {
                    if (((CssPrimitiveValue)cssValue).PrimitiveType == CssPrimitiveType.Percentage)
                    {
                        indent = (float)(containingBlock.ChildSize.Width * ((CssPrimitiveValue)cssValue).GetFloatValue(CssPrimitiveType.Percentage));
                        indent /= 100.0F;
                    }
                    else
                    {
                        indent = ((CssPrimitiveValue)cssValue).ToTwips();
                    }
                }
                return indent;
            }

        /// <summary>
        /// Returns the width of the widest piece of the trimmed text when it is cut at every break
        /// NextBreakChar finds, where the returned index + 1 is the piece length. For "ab cd", if
        /// the break is found before the space, "ab" is measured first. The remainder trims to
        /// "cd", no further break is found (-2 + 1 = -1), and "cd" is measured last.
        /// </summary>
        internal static float DetermineLargestString(ITextMetricsProvider context, string text, FontInfo font)
        {
            float min = 0f;
            text = text.Trim();
            bool success;
            var charIndex = NextBreakChar(0, text, out success) + 1;
            if (!success)
            {
                // With no break at all, the whole trimmed text is one piece; empty or all-space
                // text returns 0.
                if (text.Length == 0)
                    return min;

                charIndex = text.Length;
                success = true;
            }
            while (success && charIndex > 0 && charIndex <= text.Length)
            {
                string minimumContent = text.Substring(0, charIndex);
                min = Math.Max(min, TextHelper.CalcStringSize(context, minimumContent, font).Width);
                text = text.Remove(0, charIndex).Trim();
                if (text.Length == 0)
                    break;

                charIndex = NextBreakChar(0, text, out success) + 1;
                // The -1 comes from NextBreakChar's -2; after this measurement the loop exits
                // because charIndex is not positive.
                if (charIndex == -1) //no match esentially means last word
                {
                    min = Math.Max(min, TextHelper.CalcStringSize(context, text, font).Width);
                }
            }

            return min;
        }

        /// <summary>
        /// Strips spaces, tabs and carriage returns on both sides of every line feed, so "a \r\n
        /// b" becomes "a\nb". The search restarts just after the kept line feed, so consecutive
        /// line feeds are all kept.
        /// </summary>
        internal static string RemoveSpaceAroundLinefeeds(string text)
        {
            int start = 0;
            int index = text.IndexOf('\n', start);
            while (index != NoActionRequired)
            {
                if (index + 1 > text.Length)
                {
                    break;
                }
                string pre = text.Substring(0, index);
                pre = pre.TrimEnd(' ', '\r', '\t');
                string post = text.Substring(index + 1);
                post = post.TrimStart(' ', '\r', '\t');
                text = pre + "\n" + post;
                start = pre.Length + 1;
                index = text.IndexOf('\n', start);
            }
            return text;
        }

        /// <summary>
        /// Collapses each run of ordinary spaces to one. Only ' ' counts, so tabs and other
        /// whitespace are left as they are. The first character is always kept, so "  a   b"
        /// becomes " a b".
        /// </summary>
        internal static string CompressSpaces(string text)
        {
            StringBuilder retval = new StringBuilder(text.Length);
            var lastCharWasWhiteSpace = true;
            for (int i = 0; i < text.Length; i++)
            {
                var curChar = text[i];
                bool thisCharIsWhiteSpace = curChar == ' ';
                if (i == 0 || !thisCharIsWhiteSpace || !lastCharWasWhiteSpace)
                {
                    retval.Append(curChar);
                }
                lastCharWasWhiteSpace = thisCharIsWhiteSpace;
            }
            return retval.ToString();
        }

        /// <summary>
        /// Finds the first word, measures it and a line height, and passes them to GetSplitIndex.
        /// text is passed by ref because line-break characters may be stripped, and the caller
        /// keeps the stripped string.
        /// </summary>
        internal static Int32 DetermineSplitIndex(ITextMetricsProvider context, ref string text, Single width, FontInfo font, Boolean isFirstBox, out Boolean success)
        {
            success = false;
            // Lone CR and LF are removed only when the text has no Environment.NewLine sequence;
            // text that contains one keeps all its line breaks.
            if (!text.Contains(Environment.NewLine))
            {
                text = text.Replace("\r", string.Empty);
                text = text.Replace("\n", string.Empty);
            }

            int start = 0;
            // Leading spaces are skipped so the break search starts at the first word; those
            // spaces still belong to firstWord.
            for (; start < text.Length && IsBreakChar(text[start]); start++) ;

            int splitIndex = NextBreakChar(start, text, out success);
            if (!success)
            {
                // No break found: the first word is the whole text.
                splitIndex = text.Length - 1;
            }

            var firstWord = text.Substring(0, splitIndex + 1); // the first word in this text
            var ideographic = false;
            // A lone ideographic first word is replaced by the whole text and flagged, so the
            // width test below never rejects it; IsBreakOp allows breaks between adjacent
            // ideographs.
            if (firstWord.Length == 1 && IsIdeographic(Char.ConvertToUtf32(firstWord, 0)))
            {
                firstWord = text;
                ideographic = true;
            }

            var size = CalcStringSize(context, firstWord, font);
            float height = size.Height;
            // The height passed on limits GetSplitIndex's measurement to one line. It is the whole
            // text's height when the text has no line breaks, otherwise the height of the first
            // non-empty line.
            if (firstWord != text)
            {
                if (!text.Contains("\n") && !text.Contains("\r"))
                {
                    height = Math.Max(height, CalcStringSize(context, text, font).Height);
                }
                else // use the height of the first row of text
                {
                    char[] breakChar = { '\r', '\n' };
                    var textArr = text.Split(breakChar, StringSplitOptions.RemoveEmptyEntries);
                    height = CalcStringSize(context, textArr[0], font).Height;
                }
            }

            // In the first box, a non-ideographic first word at least as wide as the available
            // width gives -1 and failure instead of a split.
            if (!ideographic && size.Width >= width && isFirstBox)
            {
                success = false;
                return NoActionRequired;
            }

            // Otherwise the split comes from measuring the possibly stripped text within width by
            // the chosen height.
            return GetSplitIndex(context, text, font, width, height, out success);
        }

        /// <summary>
        /// Copies direction, embedding, baseline, clearance, float, location, pseudo-selector and
        /// type settings from givingBox to receivingBox. PrepareToLayout runs on the receiver only
        /// after all of them are set.
        /// </summary>
        internal static void CopyProperties(TextBox receivingBox, TextBox givingBox)
        {
            receivingBox.LeftToRight = givingBox.LeftToRight;
            receivingBox.DirectionalOverrideStatus = givingBox.DirectionalOverrideStatus;
            receivingBox.EmbeddingLevel = givingBox.EmbeddingLevel;
            receivingBox.Baseline = givingBox.Baseline;
            receivingBox.Clearance = givingBox.Clearance;
            receivingBox.FloatLocation = givingBox.FloatLocation;
            receivingBox.IsFirstBoxOfInlineElement = givingBox.IsFirstBoxOfInlineElement;
            receivingBox.IsLastBoxOfInlineElement = givingBox.IsLastBoxOfInlineElement;
            receivingBox.Location = givingBox.Location;
            receivingBox.PseudoSelectors = givingBox.PseudoSelectors;
            receivingBox.Type = givingBox.Type;
            receivingBox.PrepareToLayout();
        }

        /// <summary>
        /// Returns the length of the first word, or the full length with success false when there
        /// is no break; for "ab cd" that is 2 if the break is found before the space.
        /// </summary>
        internal static Int32 DetermineFirstSplitIndex(String text, out Boolean success)
        {
            // return the first space char as the split index
            var charIndex = NextBreakChar(0, text, out success) + 1;
            if (!success)
            {
                return text.Length;
            }
            return charIndex;
        }

        #region CJK support
        /// <summary>
        /// Scans from startIndex for the first break opportunity and returns the index of the last
        /// character before it, with success true. It returns -2 with success false when none is
        /// found or startIndex is past the end, so callers that add 1 get -1. Every character
        /// except the last is tested with IsBreakOp, which also reads the next character, and a
        /// surrogate pair is stepped over as a unit.
        /// </summary>
        private static Int32 NextBreakChar(Int32 startIndex, String text, out Boolean success)
        {
            success = false;
            int index = 0;
            if (startIndex >= text.Length)
            {
                return -2;
            }

            while (startIndex + index < text.Length)
            {
                char cur = text[startIndex + index];
                if (startIndex + index + 1 < text.Length)
                {
                    LineBreakType lb = IsBreakOp(text, startIndex + index);
                    if (lb == LineBreakType.After)
                    {
                        success = true;
                        return (startIndex + index);
                    }
                    else if (lb == LineBreakType.Before)
                    {
                        success = true;
                        // Before means the break precedes the current character, so the previous
                        // index is the last one kept.
                        return (startIndex + index - 1);
                    }
                    else if (char.IsSurrogatePair(text, startIndex + index))
                    {
                        index++;
                    }
                    index++;
                }
                else
                {
                    // The last character has no successor, so only a trailing space counts; for
                    // "ab " from 0 this returns 1.
                    if (IsBreakChar(cur))
                    {
                        success = true;
                        return (startIndex + index - 1);
                    }
                    else
                    {
                        index++;
                    }
                }
            }
            return -2;
        }

        /// <summary>
        /// True for any Unicode space separator, such as the ordinary space and the no-break space;
        /// tabs and line breaks are not in that category.
        /// </summary>
        internal static Boolean IsBreakChar(Char ch)
        {
            if (Char.GetUnicodeCategory(ch) == UnicodeCategory.SpaceSeparator)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Classifies the gap after text[index]; callers pass only indexes with a following
        /// character. A surrogate pair at index never breaks.
        /// </summary>
        private static LineBreakType IsBreakOp(String text, Int32 index)
        {
            if (char.IsSurrogatePair(text, index))
            {
                return LineBreakType.None;
            }
            char cur = text[index];
            // If the next character in the subsequence is Kinsoku start cannot break at this point
            if (!Kinsoku.CanBeLastCharOnLineJap(text[index + 1]))
            {
                return LineBreakType.None;
            }
            //If the current character in the subsequence is Kinsoku end cannot break at this point
            if (!Kinsoku.CanBeFirstCharOnNextLineJap(cur))
            {
                return LineBreakType.None;
            }
            //If the current character and next character are both ideographic break between them
            if (!Char.IsSurrogate(cur) && !Char.IsSurrogate(text[index + 1]) && IsIdeographic(Char.ConvertToUtf32(text, index)) && IsIdeographic(Char.ConvertToUtf32(text, index + 1)))
            {
                return LineBreakType.After;
            }
            //When the character is a space character break before it
            if (IsBreakChar(cur))
            {
                // The space is left out of the piece that ends at this break.
                return LineBreakType.Before;
            }
            return LineBreakType.None;
        }

        /// <summary>
        /// Tests a code point against a fixed set of ranges. Values outside 0x2E80 to 0x2FA1D are
        /// rejected first, and code points between the listed ranges also return false. Within the
        /// two ranges checked in detail, the listed code points return false and all others return
        /// true.
        /// </summary>
        private static Boolean IsIdeographic(Int32 unicodeValue)
        {
            //First we take a rough sample and check if the value even falls between the blocks. 
            if (unicodeValue < 0x2E80 || unicodeValue > 0x2FA1D)
            {
                return false;
            }
            //Check the radicals and symbols blocks
            if (unicodeValue >= 0x2E80 && unicodeValue <= 0x3000)
            {
                return true;
            }
            //Check Hiragana block in detail
            if (unicodeValue >= 0x3042 && unicodeValue <= 0x3094)
            {
                switch (unicodeValue)
                {
                    case 0x3043:
                    case 0x3045:
                    case 0x3047:
                    case 0x3049:
                    case 0x3063:
                    case 0x3083:
                    case 0x3085:
                    case 0x3087:
                    case 0x308E:
                    case 0x3095:
                    case 0x3096:
                    case 0x3099:
                    case 0x309A:
                        {
                            return false;
                        }
                    default:
                        {
                            return true;
                        }
                }
            }
            //Check the Katakana block in detail
            if (unicodeValue >= 0x30A2 && unicodeValue <= 0x30FA)
            {
                switch (unicodeValue)
                {
                    case 0x30A3:
                    case 0x30A5:
                    case 0x30A7:
                    case 0x30A9:
                    case 0x30C3:
                    case 0x30E3:
                    case 0x30E5:
                    case 0x30E7:
                    case 0x30EE:
                    case 0x30F5:
                    case 0x30F6:
                        {
                            return false;
                        }
                    default:
                        {
                            return true;
                        }
                }
            }
            //CJK Unified Ideographs Ext. A
            if (unicodeValue >= 0x3400 && unicodeValue <= 0x4DBF)
            {
                return true;
            }
            //CJK Unified Ideograms block
            if (unicodeValue >= 0x4E00 && unicodeValue <= 0x9FAF)
            {
                return true;
            }
            //CJK Compatibility Ideographs block
            if (unicodeValue >= 0xF900 && unicodeValue <= 0xFAFF)
            {
                return true;
            }
            //Yi Syllables and Radicals
            if (unicodeValue >= 0xA000 && unicodeValue <= 0xA4CF)
            {
                return true;
            }
            //Small Form variants check
            if ((unicodeValue >= 0xFE62 && unicodeValue <= 0xFE66))
            {
                return true;
            }
            //These are the fullwidth digit forms
            if ((unicodeValue >= 0xFF10 && unicodeValue <= 0xFF19))
            {
                return true;
            }
            //CJK Unified Ideographs Ext. B
            if (unicodeValue >= 0x20000 && unicodeValue <= 0x2A6D6)
            {
                return true;
            }
            //CJK Compatibility Ideographs Supplement block
            if (unicodeValue >= 0x2F800 && unicodeValue <= 0x2FA1D)
            {
                return true;
            }
            return false;
        }

        #endregion

        /// <summary>
        /// Returns the start of whichever comes first at or after startIndex: a literal backslash-A
        /// sequence (the CSS escape for a line feed) or a CRLF pair. It returns -1 when neither
        /// occurs or startIndex is past the end.
        /// </summary>
        internal static Int32 NextLineBreakChar(Int32 startIndex, String text)
        {
            if (startIndex >= text.Length)
            {
                return -1;
            }

            int index1 = text.IndexOf(@"\A", startIndex);
            int index2 = text.IndexOf("\r\n", startIndex);

            if (index2 == -1)
            {
                return index1;
            }
            else if (index1 == -1)
            {
                return index2;
            }
            return Math.Min(index2, index1);
        }

        /// <summary>
        /// Same search as NextLineBreakChar, except a lone line feed counts instead of CRLF; in
        /// "a\r\nb" that is index 2.
        /// </summary>
        internal static Int32 NextLineFeedChar(Int32 startIndex, String text)
        {
            if (startIndex >= text.Length)
            {
                return -1;
            }

            int index1 = text.IndexOf(@"\A", startIndex);
            int index2 = text.IndexOf("\n", startIndex);

            if (index1 == -1)
            {
                return index2;
            }
            else if (index2 == -1)
            {
                return index1;
            }
            return Math.Min(index2, index1);
        }

        /// <summary>
        /// Whitespace around line feeds is removed before line feeds and tabs become spaces; once
        /// line feeds are gone, that step would have nothing to match. Space runs then collapse,
        /// and the first box also loses leading spaces, so "a \n\tb" gives "a b".
        /// </summary>
        internal static String ProcessNormalWhiteSpace(String text, Boolean firstBox)
        {
            text = RemoveSpaceAroundLinefeeds(text);
            text = text.Replace("\n", " ");
            text = text.Replace("\t", " ");
            text = TextHelper.CompressSpaces(text);
            if (firstBox)
            {
                text = text.TrimStart(' ');
            }
            return text;
        }

        /// <summary>
        /// Text is returned unchanged; firstBox is ignored.
        /// </summary>
        internal static String ProcessPreWhiteSpace(String text, Boolean firstBox)
        {
            return text;
        }

        /// <summary>
        /// Like ProcessNormalWhiteSpace but line feeds are kept, so "a  \n  b" becomes "a\nb".
        /// </summary>
        internal static String ProcessPreLineWhiteSpace(String text, Boolean firstBox)
        {
            text = RemoveSpaceAroundLinefeeds(text);
            text = text.Replace("\t", " ");
            text = TextHelper.CompressSpaces(text);
            if (firstBox)
            {
                text = text.TrimStart(' ');
            }
            return text;
        }

        /// <summary>
        /// Text is returned unchanged here as well.
        /// </summary>
        internal static String ProcessPreWrapWhiteSpace(String text, Boolean firstBox)
        {
            return text;
        }

        /// <summary>
        /// Applies the same steps as ProcessNormalWhiteSpace.
        /// </summary>
        internal static String ProcessNoWrapWhiteSpace(String text, Boolean firstBox)
        {
            text = RemoveSpaceAroundLinefeeds(text);
            text = text.Replace("\n", " ");
            text = text.Replace("\t", " ");
            text = TextHelper.CompressSpaces(text);
            if (firstBox)
            {
                text = text.TrimStart(' ');
            }
            return text;
        }
    
        /// <summary>
        /// Result of IsBreakOp: no break, a break before the current character, or a break after
        /// it.
        /// </summary>
        private enum LineBreakType
        {
            None = 0,
            Before = 1,
            After = 2    
        }
    }
}
