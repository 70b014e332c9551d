/*
 * Finds where a line of text may be wrapped, following Japanese line-breaking rules (kinsoku) as
 * an option. GetLineBreak starts from the wanted break position and scans back, asking CanBreak at
 * each index. CanBreak uses the two character tables and IsJapan to decide whether the characters
 * on either side allow a split. When a break is chosen, WithEndLineChars moves it past a following
 * "\n" or "\r\n", so line terminators stay on the line they end.
 */
using System;        

namespace DataDynamics.QuaveRen.InternalC
{
    internal static class Kinsoku
    {
        /// <summary>
        /// Returns false for closing brackets, punctuation, small kana, prolonged-sound and repeat
        /// marks, both full- and half-width, which must not start a line; any other character
        /// returns true.
        /// </summary>
        internal static bool CanBeFirstCharOnNextLineJap(char ch)
        {
            switch (ch)
            {
                case '!':
                case '"':
                case '%':
                case ')':
                case ',':
                case '.':
                case ':':
                case ';':
                case '?':
                case ']':
                case '}':
                case '¢':
                case '°':
                case '’':
                case '‰':
                case '′':
                case '″':
                case '℃':
                case '、':
                case '。':
                case '々':
                case '〉':
                case '》':
                case '」':
                case '』':
                case '】':
                case '〕':
                case 'ぁ':
                case 'ぃ':
                case 'ぅ':
                case 'ぇ':
                case 'ぉ':
                case 'っ':
                case 'ゃ':
                case 'ゅ':
                case 'ょ':
                case 'ゎ':
                case '゛':
                case '゜':
                case 'ゝ':
                case 'ゞ':
                case 'ァ':
                case 'ィ':
                case 'ゥ':
                case 'ェ':
                case 'ォ':
                case 'ッ':
                case 'ャ':
                case 'ュ':
                case 'ョ':
                case 'ヮ':
                case 'ヵ':
                case 'ヶ':
                case '・':
                case 'ー':
                case 'ヽ':
                case 'ヾ':
                case '！':
                case '％':
                case '）':
                case '，':
                case '．':
                case '：':
                case '；':
                case '？':
                case '］':
                case '｝':
                case '｡':
                case '｣':
                case '､':
                case '･':
                case 'ｧ':
                case 'ｨ':
                case 'ｩ':
                case 'ｪ':
                case 'ｫ':
                case 'ｬ':
                case 'ｭ':
                case 'ｮ':
                case 'ｯ':
                case 'ｰ':
                case 'ﾞ':
                case 'ﾟ':
                case '￠':
                    return false;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Returns false for opening brackets, opening quotes and currency signs, which must not
        /// end a line; any other character returns true.
        /// </summary>
        internal static bool CanBeLastCharOnLineJap(char ch)
        {
            switch (ch)
            {
                case '"':
                case '$':
                case '(':
                case '[':
                case '\\':
                case '{':
                case '£':
                case '¥':
                case '‘':
                case '〈':
                case '《':
                case '「':
                case '『':
                case '【':
                case '〔':
                case '＄':
                case '（':
                case '［':
                case '｛':
                case '｢':
                case '￡':
                case '￥':
                    return false;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Default call: kinsoku rules on, no free breaks between two non-Japanese characters, and
        /// treated as the first segment on the line.
        /// </summary>
        internal static int GetLineBreak(string text, int lineBreakPos)
        {
            return GetLineBreak(text, lineBreakPos, true, false);
        }

        /// <summary>
        /// Returns the number of characters to keep on this line. Example: "ab cd" with position 4
        /// fails at index 4 ('c' before 'd', both non-Japanese), then succeeds at index 3 because
        /// the space before it is not in IsJapan's ranges, so the result is 3.
        /// </summary>
        internal static int GetLineBreak(string text, int lineBreakPos, bool useKinsoku, bool breakNotJapan, bool firstInLine = true)
        {
            if (string.IsNullOrEmpty(text))
                return 0;

            // Zero or negative positions, or null or empty text, give 0; a position at or past the
            // end keeps the whole text.
            if (lineBreakPos <= 0)
                return 0;

            if (lineBreakPos >= text.Length)
                return text.Length;

            int startPos = Math.Min(text.Length, lineBreakPos);
            // The loop stops at 1, so CanBreak can always read text[i - 1]; the earlier length
            // check keeps text[i] in range.
            for (int i = startPos; i > 0; i--)
            {
                if (CanBreak(text, i, useKinsoku, breakNotJapan))
                {
                    return WithEndLineChars(text, i);
                }
            }

            // No allowed break was found, so the line is cut at the requested position. When this
            // is not the first segment on the line and nothing was added, 0 is returned so no
            // characters stay on this line.
            int res = WithEndLineChars(text, lineBreakPos);
            if (!firstInLine && res == lineBreakPos)
                return 0;
            return res;
        }

        /// <summary>
        /// Example: for "ab\r\ncd" with position 2, the "\r\n" pair is taken in and 4 is returned.
        /// A lone "\r" is not taken in. Nothing moves when the character before the break is
        /// already '\n'.
        /// </summary>
        private static int WithEndLineChars(string text, int lineBreakPos)
        {
            char prevChar = text[lineBreakPos - 1];
            if (prevChar != '\n')
            {
                char ch = text[lineBreakPos];
                if (ch == '\n')
                {
                    lineBreakPos++;
                }
                else
                {
                    if (lineBreakPos + 1 < text.Length)
                    {
                        char ch1 = text[lineBreakPos + 1];
                        if (ch == '\r' && ch1 == '\n')
                            lineBreakPos += 2;
                    }
                }
            }

            return lineBreakPos;
        }

        /// <summary>
        /// A break is never placed before a character that cannot start a line when kinsoku is on;
        /// after that, the character on the left side decides first.
        /// </summary>
        private static bool CanBreak(string text, int lineBreakPos, bool useKinsouku, bool breakNotJapan)
        {
            char ch = text[lineBreakPos];

            if (useKinsouku && !CanBeFirstCharOnNextLineJap(ch))
                return false;

            var prevChar = text[lineBreakPos - 1];
            switch (prevChar)
            {
                // Hyphens, periods, commas and question marks allow a break after them whatever
                // follows.
                case '-':
                case '‐':
                case '.':
                case ',':
                case '?':
                    return true;
            }

            // A Japanese character on the left allows the break if kinsoku is off or that
            // character may end a line.
            if (IsJapan(prevChar))
            {
                if (!useKinsouku || CanBeLastCharOnLineJap(prevChar))
                    return true;
            }
            else
            {
                // With a non-Japanese left character, a Japanese right character allows the break
                // if kinsoku is off or it passes the line-end table. Between two non-Japanese
                // characters, only breakNotJapan allows it.
                if (IsJapan(ch))
                {
                    if (!useKinsouku || CanBeLastCharOnLineJap(ch))
                        return true;
                }
                else if (breakNotJapan)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns false for '@', for the range from '\'' to '9' and for characters from 'A' up to
        /// U+015F, which covers ASCII letters and digits and Latin accented letters. Every other
        /// character counts as Japanese, including space, '!', '#' and ':'.
        /// </summary>
        private static bool IsJapan(char prevChar)
        {
            if ((((prevChar == '@') || ((prevChar >= 'A') && (prevChar < '\u0160'))) || ((prevChar >= '\'') && (prevChar <= '9'))))
            {
                return false;
            }
            return true;
        }
    }
}
