/*
 * Prepares and measures text for line layout. The Prepare methods rewrite whitespace depending on
 * whether line feeds and tabs are kept, and the measuring methods cut text at break points and
 * measure the pieces through an ITextMetricsProvider. Break points come from FindChar, which asks
 * FindCondition about each character and its successor, with CheckType limiting the code points;
 * MeasureMultilineWidth, GetFittingLength and GetFirstLineLength build on it. The rest parses
 * CSS-style values, resolves text-indent and copies layout state, and the only shared state is a
 * read-only lookup table.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Text;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css;
using GrapeCity.QuaveRen.Rendering.Bidi;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
using GrapeCity.QuaveRen.Rendering.Tools;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    internal static class TextLayoutHelper
    {
        /// <summary>
        /// Keys match case-insensitively, so "Repeat-X" finds the same entry as "repeat-x";
        /// anything else falls back to Repeat in ParseBackgroundRepeat.
        /// </summary>
        private static readonly Dictionary<string, BackgroundRepeatOption> backgroundRepeatOptions = new Dictionary<string, BackgroundRepeatOption>(StringComparer.InvariantCultureIgnoreCase)
        {
            {"repeat", BackgroundRepeatOption.Repeat},
            {"no-repeat", BackgroundRepeatOption.NoRepeat},
            {"repeat-x", BackgroundRepeatOption.RepeatX},
            {"repeat-y", BackgroundRepeatOption.RepeatY}
        };

        /// <summary>
        /// int.Parse uses the current culture; a null, badly formatted or out-of-range string gives
        /// false with result 0, so "2147483648" fails through the OverflowException caught here.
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

        public static SizeF CalcStringSize(ITextMetricsProvider context, string text, FontInfo font)
        {
            var stringFormat = StringFormatEx.GetGenericTypographic;
            // MeasureTrailingSpaces makes trailing spaces count toward the width, and the
            // float.MaxValue limits leave the layout area unbounded.
            stringFormat.FormatFlags |= StringFormatFlagsEx.MeasureTrailingSpaces;
            TextMetrics metrics = context.MeasureString(font, text, stringFormat, float.MaxValue, float.MaxValue);
            return new SizeF(metrics.Width, metrics.Height);
        }

        public static BackgroundRepeatOption ParseBackgroundRepeat(string s)
        {
            if (string.IsNullOrEmpty(s))
                return BackgroundRepeatOption.Repeat;

            BackgroundRepeatOption repeatOption;
            return backgroundRepeatOptions.TryGetValue(s, out repeatOption) ? repeatOption : BackgroundRepeatOption.Repeat;
        }

        /// <summary>
        /// Returns 0 when the style has no text-indent. A percentage resolves against the
        /// containing block's ChildSize.Width, so 10% of 400 gives 40; other units go through
        /// GetPointValue.
        /// </summary>
        internal static float ResolveTextIndent(CssStyle style, BlockBox containingBlock)
        {
            float textIndent = 0;

            CssValue textIndentCssValue = style.GetPropertyCssValue("text-indent");

            if (textIndentCssValue != null)
            {
                var textIndentCssPrimitiveValue = (CssPrimitiveValue)textIndentCssValue;
                float textIndentVal = textIndentCssPrimitiveValue.PrimitiveType == CssPrimitiveType.Percentage
                                      ? (float) (containingBlock.ChildSize.Width *
                                                 textIndentCssPrimitiveValue.GetFloatValue(
                                                     CssPrimitiveType.Percentage)) / 100
                                      : textIndentCssPrimitiveValue.GetPointValue();
                textIndent = textIndentVal;
            }
            return textIndent;
        }

        /// <summary>
        /// Cuts the trimmed text at every break FindChar reports and returns the width of the
        /// widest piece, which is what the longest unbreakable run needs; text that is empty after
        /// trimming gives 0.
        /// </summary>
        internal static float MeasureMultilineWidth(ITextMetricsProvider context, string text, FontInfo font)
        {
            float width = 0;

            text = text.Trim();
            // FindChar returns the index of a segment's last character, so adding 1 gives its
            // length; with no break the whole text is one segment.
            int length = FindChar(0, text, out bool success) + 1;
            if (!success)
            {
                if (text.Length == 0)
                    return width;

                length = text.Length;
                success = true;
            }

            while (success && length > 0 && length <= text.Length)
            {
                string partString = text.Substring(0, length);
                width = Math.Max(width, CalcStringSize(context, partString, font).Width);
                // Removing the segment and re-trimming keeps the spaces between segments out of
                // every measured width.
                text = text.Remove(0, length).Trim();
                if (text.Length == 0)
                    break;
                length = FindChar(0, text, out success) + 1;
                if (!success)
                {
                    length = text.Length;
                    success = true;
                }
            }

            return width;
        }

        /// <summary>
        /// Strips spaces, tabs and carriage returns on both sides of every line feed but keeps the
        /// line feeds, so "a \r\n  b" becomes "a\nb" and consecutive line feeds survive.
        /// </summary>
        internal static string NormalizeNewlines(string text)
        {
            int start = 0;
            int lineEndIndex = text.IndexOf('\n', start);
            while (lineEndIndex != -1)
            {
                if (lineEndIndex + 1 > text.Length)
                    break;

                string before = text.Substring(0, lineEndIndex).TrimEnd(' ', '\r', '\t');
                string after = text.Substring(lineEndIndex + 1).TrimStart(' ', '\r', '\t');
                text = before + "\n" + after;
                start = before.Length + 1;
                lineEndIndex = text.IndexOf('\n', start);
            }
            return text;
        }

        /// <summary>
        /// Drops each space that follows another space, so "a   b" becomes "a b"; only ' ' counts,
        /// and the z == 0 test keeps the first character whatever wasPreviousSpace starts as.
        /// </summary>
        internal static string CollapseSpaces(string text)
        {
            int length = text.Length;
            var sb = new StringBuilder(length);

            bool wasPreviousSpace = true;
            for (int z = 0; z < length; ++z)
            {
                char x = text[z];
                bool isNowSpace = x == ' ';
                if (z == 0 || isNowSpace == false || wasPreviousSpace == false)
                    sb.Append(x);
                wasPreviousSpace = isNowSpace;
            }

            return sb.ToString();
        }

        /// <summary>
        /// Turns line feeds and tabs into single spaces after trimming around each line feed, and
        /// the first box also loses its leading space: "a \n\tb" gives "a b".
        /// </summary>
        internal static string PrepareTextWithNewlines(string text, bool firstBox)
        {
            string replacedText = NormalizeNewlines(text);

            replacedText = replacedText.Replace("\n", " ");
            replacedText = replacedText.Replace("\t", " ");
            replacedText = CollapseSpaces(replacedText);
            if (firstBox)
                replacedText = replacedText.TrimStart(' ');

            return replacedText;
        }

        /// <summary>
        /// Shares the Prepare signature but ignores firstBox and returns the text untouched.
        /// </summary>
        internal static string PrepareTextUnchanged(string text, bool firstBox)
        {
            return text;
        }

        /// <summary>
        /// Keeps line feeds and only turns tabs into spaces, so "a\t\tb\n c" gives "a b\nc".
        /// </summary>
        internal static string PrepareTextWithTabs(string text, bool firstBox)
        {
            string replacedText = NormalizeNewlines(text);

            replacedText = replacedText.Replace("\t", " ");
            replacedText = CollapseSpaces(replacedText);
            if (firstBox)
                replacedText = replacedText.TrimStart(' ');

            return replacedText;
        }

        internal static string PrepareTextPassThrough(string text, bool firstBox)
        {
            return text;
        }

        /// <summary>
        /// Performs the same steps as PrepareTextWithNewlines.
        /// </summary>
        internal static string PrepareTextWithBreaks(string text, bool firstBox)
        {
            string replacedText = NormalizeNewlines(text);

            replacedText = replacedText.Replace("\n", " ");
            replacedText = replacedText.Replace("\t", " ");
            replacedText = CollapseSpaces(replacedText);
            if (firstBox)
                replacedText = replacedText.TrimStart(' ');

            return replacedText;
        }

        /// <summary>
        /// Grows a prefix one break at a time while its measured width stays within width; height
        /// is not compared. Returns text.Length if the whole text fits, otherwise the last index of
        /// the longest fitting prefix, or -1 with success false when even the first segment is too
        /// wide. With segments ending at 3 and 8 and the prefix up to 8 too wide, it returns 3.
        /// </summary>
        internal static int GetFittingLength(ITextMetricsProvider context, string text, float width, SizeF maxSize, FontInfo font, out bool success)
        {
            success = false;

            int i = 0;
            // Leading space separators only move where the first break search starts; the measured
            // prefix still begins at index 0.
            while (i < text.Length && IsSpaceSeparator(text[i]))
                ++i;

            int charWraps = FindChar(i, text, out success);
            if (!success)
                charWraps = text.Length - 1;

            string partString = text.Substring(0, charWraps + 1);

            SizeF size = CalcStringSize(context, partString, font);
            int prevCharWraps = -1;
            success = false;
            while (size.Width <= width)
            {
                prevCharWraps = charWraps;
                i = charWraps;

                // Starting at charWraps + 2 skips the segment's last character and the one after
                // it, so the search cannot report the break just used again.
                charWraps = FindChar(i + 2, text, out success);
                if (!success)
                {
                    partString = text;
                    size = CalcStringSize(context, partString, font);
                    success = true;
                    if (size.Width <= width)
                        return text.Length;
                    break;
                }

                partString = text.Substring(0, charWraps + 1);
                size = CalcStringSize(context, partString, font);

                success = true;
            }
            return prevCharWraps;
        }

        /// <summary>
        /// Copies only the listed properties from givingBox and calls PrepareToLayout last, so the
        /// receiver runs it with the copied values in place; other properties keep their values.
        /// </summary>
        internal static void CopyLayoutState(TextBox2 receivingBox, TextBox2 givingBox)
        {
            receivingBox.AllowsSplit = givingBox.AllowsSplit;
            receivingBox.BidiOverride = givingBox.BidiOverride;
            receivingBox.Depth = givingBox.Depth;
            receivingBox.Baseline = givingBox.Baseline;
            receivingBox.ClearanceSetting = givingBox.ClearanceSetting;
            receivingBox.FloatSide = givingBox.FloatSide;
            receivingBox.HasForcedBreakBefore = givingBox.HasForcedBreakBefore;
            receivingBox.HasForcedBreakAfter = givingBox.HasForcedBreakAfter;
            receivingBox.Location = givingBox.Location;
            receivingBox.PseudoState = givingBox.PseudoState;
            receivingBox.BoxKind = givingBox.BoxKind;
            receivingBox.PrepareToLayout();
        }

        /// <summary>
        /// Length of the text up to the first break, or the whole length when there is no break.
        /// </summary>
        internal static int GetFirstLineLength(string text, out bool success)
        {
            int charWraps = FindChar(0, text, out success) + 1;
            if (!success)
                return text.Length;

            return charWraps;
        }

        /// <summary>
        /// Returns the index of the last character before the first break at or after startIndex,
        /// with success true, or -2 with success false when there is none, including when
        /// startIndex is past the end. A character with a successor is judged by FindCondition:
        /// After ends the segment at it, Before ends it one earlier.
        /// </summary>
        private static int FindChar(int startIndex, string text, out bool success)
        {
            success = false;
            for (int i = 0; startIndex + i < text.Length; ++i)
            {
                char current = text[startIndex + i];

                if (startIndex + i + 1 < text.Length)
                {
                    LineBreakType functinCondition = FindCondition(text, startIndex + i);
                    if (functinCondition == LineBreakType.After)
                    {
                        success = true;
                        return startIndex + i;
                    }

                    if (functinCondition == LineBreakType.Before)
                    {
                        success = true;
                        return startIndex + i - 1;
                    }

                    if (char.IsSurrogatePair(text, (startIndex + i)))
                    {
                        ++i;
                    }

                    continue;
                }

                // Reached only for the last character, which has no successor to pair with; a
                // trailing space separator is left out of the segment.
                if (IsSpaceSeparator(current))
                {
                    success = true;
                    return startIndex + i - 1;
                }
            }
            return -2;
        }

        /// <summary>
        /// Only SpaceSeparator counts, so ordinary and no-break spaces match while tabs and line
        /// feeds, being control characters, do not.
        /// </summary>
        internal static bool IsSpaceSeparator(char ch)
        {
            UnicodeCategory unicodeCategory = char.GetUnicodeCategory(ch);
            if (unicodeCategory == UnicodeCategory.SpaceSeparator)
                return true;

            return false;
        }

        private enum LineBreakType
        {
            None,
            Before,
            After,
        }
        /// <summary>
        /// Needs index + 1 inside the string and returns None for a surrogate pair. The next
        /// character must pass CanBeLastCharOnLineJap and this one CanBeFirstCharOnNextLineJap;
        /// then a pair whose code points both pass CheckType breaks after index, and otherwise a
        /// space separator at index breaks before it.
        /// </summary>
        private static LineBreakType FindCondition(string text, int index)
        {
            bool isSurrogate = char.IsSurrogatePair(text, index);
            char c;

            if (isSurrogate)
                return LineBreakType.None;

            c = text[index];

            bool hiraganaKatakana = Kinsoku.CanBeLastCharOnLineJap(text[index + 1]);

            if (!hiraganaKatakana)
                return LineBreakType.None;

            bool canBeFirstCharOnJapaneseNextLine = Kinsoku.CanBeFirstCharOnNextLineJap(c);

            if (!canBeFirstCharOnJapaneseNextLine)
                return LineBreakType.None;

            if (!char.IsSurrogate(c) && !char.IsSurrogate(text[index + 1]) && CheckType(char.ConvertToUtf32(text, index)) && CheckType(char.ConvertToUtf32(text, index + 1)))
                return LineBreakType.After;

            if (IsSpaceSeparator(c))
                return LineBreakType.Before;

            return LineBreakType.None;
        }
        /// <summary>
        /// Accepts a code point only inside 0x2E80 to 0x2FA1D and one of the listed ranges, minus
        /// the listed exceptions. For example 0x4E00 passes the outer bounds, misses the earlier
        /// ranges and lands in 0x4E00 to 0x9FAF, so it is accepted; 0x3001 matches no range and is
        /// rejected.
        /// </summary>
        static bool CheckType(int unicodeValue)
        {
            if (unicodeValue < 0x2E80 || unicodeValue > 0x2FA1D)
            {
                return false;
            }
            if (unicodeValue <= 0x3000)
            {
                return true;
            }
            if (unicodeValue >= 0x3042 && unicodeValue <= 0x3094)
            {
                switch(unicodeValue)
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
                        return false;
                    default:
                        return true;
                }
            }
            if (unicodeValue >= 0x30A2 && unicodeValue <= 0x30FA)
            {
                switch(unicodeValue)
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
                        return false;
                    default:
                        return true;
                }
            }
            if (unicodeValue >= 0x3400 && unicodeValue <= 0x4DBF)
            {
                return true;
            }
            if (unicodeValue >= 0x4E00 && unicodeValue <= 0x9FAF)
            {
                return true;
            }
            if (unicodeValue >= 0xF900 && unicodeValue <= 0xFAFF)
            {
                return true;
            }
            if (unicodeValue >= 0xA000 && unicodeValue <= 0xA4CF)
            {
                return true;
            }
            if (unicodeValue >= 0xFE62 && unicodeValue <= 0xFE66)
            {
                return true;
            }
            if (unicodeValue >= 0xFF10 && unicodeValue <= 0xFF19)
            {
                return true;
            }
            if (unicodeValue >= 0x20000 && unicodeValue <= 0x2A6D6)
            {
                return true;
            }
            if (unicodeValue >= 0x2F800 && unicodeValue <= 0x2FA1D)
            {
                return true;
            }
            return false; 
        }

        /// <summary>
        /// Returns the earlier of the next "\r\n" and the next literal backslash-A pair, or -1 when
        /// neither appears or startIndex is past the end. The index is the marker's first
        /// character, and both markers are two characters long.
        /// </summary>
        internal static int FindNextWindowsLineEnd(int startIndex, string text)
        {
            if (startIndex >= text.Length)
                return -1;

            int escapeIndex = text.IndexOf("\\A", startIndex);
            int lineEndIndex = text.IndexOf("\r\n", startIndex);
            if (lineEndIndex == -1)
                return escapeIndex;
            if (escapeIndex == -1)
                return lineEndIndex;
            return Math.Min(lineEndIndex, escapeIndex);
        }

        /// <summary>
        /// Same search with "\n"; here a match may be one or two characters long and the result
        /// does not say which.
        /// </summary>
        internal static int FindNextUnixLineEnd(int startIndex, string text)
        {
            if (startIndex >= text.Length)
                return -1;

            int escapeIndex = text.IndexOf("\\A", startIndex);
            int lineEndIndex = text.IndexOf("\n", startIndex);
            if (escapeIndex == -1)
                return lineEndIndex;
            if (lineEndIndex == -1)
                return escapeIndex;
            return Math.Min(lineEndIndex, escapeIndex);
        }
    }
}
