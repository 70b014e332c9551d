/*
 * Finds an emoji-like character at a string position and reports how many UTF-16 chars it spans.
 * TryGetEmojiLength tries three tests in order. The first is a two-char sequence of '#' or a digit
 * followed by the Emoji code point. The second is the code point at start falling in an
 * EmojiBlocks range, and the third is that code point appearing in EmojiList.
 */
using System.Collections.Generic;

internal class EmojiDetector
{
    static int Emoji = 0x20E3;
    static List<int> Emojifirst = new List<int>() { 0x23, 0x30, 0x31, 0x32, 0x33, 0x34, 0x35, 0x36, 0x37, 0x38, 0x39 };

    /// <summary>
    /// Flat list of inclusive start/end pairs read two at a time by IsValidEmoji; because the loop
    /// runs Length / 2 times, an odd trailing value would be ignored.
    /// </summary>
    static int[] EmojiBlocks = {
        0x2600, 0x26FF, // Miscellaneous Symbols
        0x2700, 0x27BF, // Dingbats
        0x2800, 0x28FF, // Braille Patterns
        0x2B00, 0x2BFF, // Miscellaneous Symbols and Arrows
        0x4DC0, 0x4DFF, // Yijing Hexagram Symbols
        0x10190, 0x101CF, // Ancient Symbols
        0x1D000, 0x1D0FF, // Byzantine Musical Symbols
        0x1D100, 0x1D1FF, // Musical Symbols
        0x1D200, 0x1D24F, // Ancient Greek Musical Notation
        0x1D300, 0x1D35F, // Tai Xuan Jing Symbols
        0x1F000, 0x1F02F, // Mahjong Tiles
        0x1F030, 0x1F09F, // Domino Tiles
        0x1F0A0, 0x1F0FF, // Playing Cards
        0x1F100, 0x1F1FF, // Enclosed Alphanumeric Supplement
        0x1F200, 0x1F2FF, // Enclosed Ideographic Supplement
        0x1F300, 0x1F5FF, // Miscellaneous Symbols And Pictographs
        0x1F600, 0x1F64F, // Emoticons
        0x1F680, 0x1F6FF, // Transport And Map Symbols
        0x1F700, 0x1F77F  // Alchemical Symbols
    };

    static List<int> EmojiList = new List<int>() { 0xA9, 0xAE, 0x2002, 0x2003, 0x2005, 0x203C, 0x2049, 0x2122, 0x2139, 0x2194, 0x2195, 0x2196, 0x2197, 0x2198, 0x2199, 0x21A9, 0x21AA, 0x231A, 0x231B, 0x23E9, 0x23EA, 0x23EB, 0x23EC, 0x23F0, 0x23F3, 0x24C2, 0x25AA, 0x25AB, 0x25B6, 0x25C0, 0x25FB, 0x25FC, 0x25FD, 0x25FE, 0x2934, 0x2935, 0x3030, 0x303D, 0x3297, 0x3299 };

    public static bool TryGetEmojiLength(string value, int start, out int matchLen)
    {
        matchLen = 0;
        // A null value, an out-of-range start or a lone surrogate makes Length or ConvertToUtf32
        // throw; the empty catch turns that into false with matchLen 0, and a throw in the first
        // test skips the other two.
        try
        {
            if (IsValidSurrogatePair(value, start))
            {
                // actual character length
                matchLen = 2;
                return true;
            }
            else if (IsValidEmoji(value, start) || IsListedEmoji(value, start))
            {
                // A code point above 0xFFFF, such as 0x1F600 in the Emoticons range, is stored as
                // two chars, so it spans 2; a BMP one such as 0x2600 spans 1.
                if (char.IsHighSurrogate(value, start))
                {
                    matchLen = 2;
                }
                else
                {
                    matchLen = 1;
                }
                return true;
            }
        }
        catch { }

        return false;
    }

    private static bool IsValidSurrogatePair(string value, int start)
    {
        // Needs a char at start + 1, so the last index returns false instead of throwing.
        if (start >= value.Length - 1)
        {
            return false;
        }

        if (char.IsHighSurrogate(value, start))
        {
            return false;
        }

        // Without a surrogate, ConvertToUtf32 returns the char itself: "5" (0x35, in Emojifirst)
        // followed by the Emoji code point matches as 2 chars.
        if (Emojifirst.Contains(char.ConvertToUtf32(value, start)) && Emoji == char.ConvertToUtf32(value, start + 1))
        {
            return true;
        }
        return false;
    }

    private static bool IsValidEmoji(string value, int start)
    {
        int cp = char.ConvertToUtf32(value, start);
        for (int i = 0, n = EmojiBlocks.Length / 2; i < n; i++)
        {
            if (EmojiBlocks[i * 2] <= cp && cp <= EmojiBlocks[i * 2 + 1])
            {
                return true;
            }
        }
        return false;
    }

    private static bool IsListedEmoji(string value, int start)
    {
        int cp = char.ConvertToUtf32(value, start);
        return EmojiList.Contains(cp);
    }
}
