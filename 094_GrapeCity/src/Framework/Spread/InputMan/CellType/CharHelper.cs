namespace GrapeCity.Framework.Spread.InputMan.CellType
{
    /// <summary>
    /// Classifies and converts characters the way Japanese input needs: full and half width
    /// (ASCII, the ideographic space and katakana, with the voiced sound marks joined or split),
    /// hiragana and katakana, and the small kana.
    /// </summary>
    internal static class CharHelper
    {
        private const char VoicedMark = '\uFF9E';
        private const char SemiVoicedMark = '\uFF9F';

        // Full-width forms of the half-width katakana U+FF61 to U+FF9F, in code order.
        private const string FullKatakana =
            "\u3002\u300C\u300D\u3001\u30FB\u30F2\u30A1\u30A3\u30A5\u30A7\u30A9\u30E3\u30E5\u30E7\u30C3" +
            "\u30FC\u30A2\u30A4\u30A6\u30A8\u30AA\u30AB\u30AD\u30AF\u30B1\u30B3\u30B5\u30B7\u30B9\u30BB\u30BD" +
            "\u30BF\u30C1\u30C4\u30C6\u30C8\u30CA\u30CB\u30CC\u30CD\u30CE\u30CF\u30D2\u30D5\u30D8\u30DB" +
            "\u30DE\u30DF\u30E0\u30E1\u30E2\u30E4\u30E6\u30E8\u30E9\u30EA\u30EB\u30EC\u30ED\u30EF\u30F3\u309B\u309C";

        // Small kana and the large kana they stand for.
        private const string SmallKana = "\u3041\u3043\u3045\u3047\u3049\u3063\u3083\u3085\u3087\u308E\u3095\u3096" +
            "\u30A1\u30A3\u30A5\u30A7\u30A9\u30C3\u30E3\u30E5\u30E7\u30EE\u30F5\u30F6" +
            "\uFF67\uFF68\uFF69\uFF6A\uFF6B\uFF6F\uFF6C\uFF6D\uFF6E";
        private const string LargeKana = "\u3042\u3044\u3046\u3048\u304A\u3064\u3084\u3086\u3088\u308F\u304B\u3051" +
            "\u30A2\u30A4\u30A6\u30A8\u30AA\u30C4\u30E4\u30E6\u30E8\u30EF\u30AB\u30B1" +
            "\uFF71\uFF72\uFF73\uFF74\uFF75\uFF82\uFF94\uFF95\uFF96";

        public static bool IsFullWidth(char c)
        {
            return !(c < '\u0080' || (c >= '\uFF61' && c <= '\uFF9F') || (c >= '\uFFE8' && c <= '\uFFEE'));
        }

        public static bool IsDigit(char c)
        {
            return (c >= '0' && c <= '9') || (c >= '\uFF10' && c <= '\uFF19');
        }

        public static bool IsUpper(char c)
        {
            return (c >= 'A' && c <= 'Z') || (c >= '\uFF21' && c <= '\uFF3A');
        }

        public static bool IsLower(char c)
        {
            return (c >= 'a' && c <= 'z') || (c >= '\uFF41' && c <= '\uFF5A');
        }

        public static bool IsAlphabet(char c)
        {
            return IsUpper(c) || IsLower(c);
        }

        /// <summary>Punctuation and symbols of either width.</summary>
        public static bool IsSymbol(char c)
        {
            return char.IsPunctuation(c) || char.IsSymbol(c);
        }

        public static bool IsHiragana(char c)
        {
            return (c >= '\u3041' && c <= '\u3096') || c == '\u309D' || c == '\u309E';
        }

        /// <summary>Full-width katakana (with the prolonged sound mark) and half-width katakana.</summary>
        public static bool IsKatakana(char c)
        {
            return (c >= '\u30A1' && c <= '\u30FA') || (c >= '\u30FC' && c <= '\u30FE') || (c >= '\uFF66' && c <= '\uFF9D');
        }

        public static bool IsLowerKana(char c)
        {
            return SmallKana.IndexOf(c) >= 0;
        }

        public static bool IsUpperKana(char c)
        {
            return LargeKana.IndexOf(c) >= 0;
        }

        /// <summary>True when the kana has a small form.</summary>
        public static bool HasLowerKana(char c)
        {
            return IsUpperKana(c);
        }

        public static char ToLowerKana(char c)
        {
            int i = LargeKana.IndexOf(c);
            return i >= 0 ? SmallKana[i] : c;
        }

        public static char ToUpperKana(char c)
        {
            int i = SmallKana.IndexOf(c);
            return i >= 0 ? LargeKana[i] : c;
        }

        /// <summary>Katakana (of either width) to hiragana; other characters are kept.</summary>
        public static char ToHiragana(char c)
        {
            if (c >= '\uFF61' && c <= '\uFF9F')
                c = ToFullWidth(c);
            if ((c >= '\u30A1' && c <= '\u30F6') || c == '\u30FD' || c == '\u30FE')
                return (char)(c - 0x60);
            return c;
        }

        public static char ToKatakana(char c)
        {
            if ((c >= '\u3041' && c <= '\u3096') || c == '\u309D' || c == '\u309E')
                return (char)(c + 0x60);
            return c;
        }

        /// <summary>ASCII, the space and half-width katakana to their full-width forms.</summary>
        public static char ToFullWidth(char c)
        {
            if (c == ' ')
                return '\u3000';
            if (c > ' ' && c <= '~')
                return (char)(c - 0x21 + 0xFF01);
            if (c >= '\uFF61' && c <= '\uFF9F')
                return FullKatakana[c - 0xFF61];
            return c;
        }

        /// <summary>
        /// A half-width katakana with an optional following voiced or semi-voiced mark to one
        /// full-width katakana. isSeparated is true when the second character is such a mark that
        /// cannot be joined to the first, so the two stay separate.
        /// </summary>
        public static char ToFullWidth(out bool isSeparated, char[] characters)
        {
            isSeparated = false;
            char full = ToFullWidth(characters[0]);
            if (characters.Length < 2 || (characters[1] != VoicedMark && characters[1] != SemiVoicedMark))
                return full;
            char joined = Join(full, characters[1] == SemiVoicedMark);
            if (joined == full)
            {
                isSeparated = true;
                return full;
            }
            return joined;
        }

        private static char Join(char katakana, bool semiVoiced)
        {
            if (semiVoiced)
                return katakana >= '\u30CF' && katakana <= '\u30DB' && (katakana - 0x30CF) % 3 == 0 ? (char)(katakana + 2) : katakana;
            if (katakana == '\u30A6')
                return '\u30F4';
            if ((katakana >= '\u30AB' && katakana <= '\u30C1' && (katakana - 0x30AB) % 2 == 0) ||
                (katakana >= '\u30C4' && katakana <= '\u30C8' && (katakana - 0x30C4) % 2 == 0) ||
                (katakana >= '\u30CF' && katakana <= '\u30DB' && (katakana - 0x30CF) % 3 == 0))
                return (char)(katakana + 1);
            return katakana;
        }

        /// <summary>Full-width ASCII, the ideographic space, katakana and hiragana to one half-width character where there is one.</summary>
        public static char ToHalfWidth(char c)
        {
            if (c == '\u3000')
                return ' ';
            if (c >= '\uFF01' && c <= '\uFF5E')
                return (char)(c - 0xFF01 + 0x21);
            c = ToKatakana(c);
            int i = FullKatakana.IndexOf(c);
            return i >= 0 ? (char)(0xFF61 + i) : c;
        }

        /// <summary>As ToHalfWidth, but a voiced or semi-voiced katakana becomes its base and the mark.</summary>
        public static char[] ToHalfWidthEx(char c)
        {
            char katakana = ToKatakana(c);
            if (katakana == '\u30F4')
                return new[] { ToHalfWidth('\u30A6'), VoicedMark };
            for (int offset = 1; offset <= 2; offset++)
            {
                char baseChar = (char)(katakana - offset);
                if (FullKatakana.IndexOf(baseChar) >= 0 && Join(baseChar, offset == 2) == katakana)
                    return new[] { ToHalfWidth(baseChar), offset == 2 ? SemiVoicedMark : VoicedMark };
            }
            return new[] { ToHalfWidth(c) };
        }
    }
}
