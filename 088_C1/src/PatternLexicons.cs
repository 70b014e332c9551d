/*
 * Builds four shared tokenizer lexicons for a regular-expression-like pattern syntax. Each lexicon
 * holds pattern objects, and each pattern pairs a Match method with a Filter method. Match returns
 * how many characters it recognizes at a start index, or 0. Filter rewrites exactly that matched
 * text. The static constructor calls Initialize once, and the four read-only properties return
 * those same instances to every caller. Escapes are accepted both in ASCII and in the full-width
 * forms that Symbols derives through CharHelper.
 */
using CharHelper = global::GrapeCity.Framework.Spread.InputMan.CellType.CharHelper; // 094's built character tests (one copy)
using System;
using C1.Framework.Text.Lexicons;
using System.Globalization;
internal abstract class PatternLexicons
{
    /// <summary>
    /// Assigned only in Initialize. These four fields back the public properties, so anything later
    /// added to a lexicon is seen by all callers.
    /// </summary>
    private static Lexicon patternLexicon;

    private static Lexicon characterClassLexicon;

    private static Lexicon quantifierLexicon;

    private static Lexicon alternationLexicon;

    /// <summary>
    /// Runs once before any static member is first used, so by the time a property is read all four
    /// lexicons have been built.
    /// </summary>
    static PatternLexicons()
    {
        Initialize();
    }

    public static Lexicon PatternLexicon
    {
        get
        {
            return patternLexicon;
        }
    }

    public static Lexicon CharacterClassLexicon
    {
        get
        {
            return characterClassLexicon;
        }
    }

    public static Lexicon QuantifierLexicon
    {
        get
        {
            return quantifierLexicon;
        }
    }

    public static Lexicon AlternationLexicon
    {
        get
        {
            return alternationLexicon;
        }
    }

    private static void Initialize()
    {
        // Twelve two-character escapes in ASCII/full-width pairs. KeywordPattern maps by position,
        // so index i here must line up with index i in ranges below.
        string[] rangeEscapes = new string[12]
        {
            string.Empty + Symbols.Backslash + Symbols.UpperA,
            string.Empty + Symbols.Backslash + Symbols.FullWidthA,
            string.Empty + Symbols.Backslash + Symbols.LowerA,
            string.Empty + Symbols.Backslash + Symbols.FullWidthLowerA,
            string.Empty + Symbols.Backslash + Symbols.UpperD,
            string.Empty + Symbols.Backslash + Symbols.FullWidthD,
            string.Empty + Symbols.Backslash + Symbols.UpperB,
            string.Empty + Symbols.Backslash + Symbols.FullWidthB,
            string.Empty + Symbols.Backslash + Symbols.UpperX,
            string.Empty + Symbols.Backslash + Symbols.FullWidthX,
            string.Empty + Symbols.Backslash + Symbols.UpperW,
            string.Empty + Symbols.Backslash + Symbols.FullWidthW
        };
        // Expansion text for each range escape. For example, index 4 turns backslash-D into "0-9",
        // and index 8 (backslash-X) concatenates three ranges into "0-9A-Fa-f". The leading
        // string.Empty makes the char additions join as text instead of summing as integers.
        string[] ranges = new string[12]
        {
            string.Empty + Symbols.UpperA + Symbols.Hyphen + Symbols.UpperZ,
            string.Empty + Symbols.FullWidthA + Symbols.Hyphen + Symbols.FullWidthZ,
            string.Empty + Symbols.LowerA + Symbols.Hyphen + Symbols.LowerZ,
            string.Empty + Symbols.FullWidthLowerA + Symbols.Hyphen + Symbols.FullWidthLowerZ,
            string.Empty + Symbols.Zero + Symbols.Hyphen + Symbols.Nine,
            string.Empty + Symbols.FullWidthZero + Symbols.Hyphen + Symbols.FullWidthNine,
            string.Empty + Symbols.Zero + Symbols.Hyphen + Symbols.One,
            string.Empty + Symbols.FullWidthZero + Symbols.Hyphen + Symbols.FullWidthOne,
            string.Empty + Symbols.Zero + Symbols.Hyphen + Symbols.Nine + string.Empty + Symbols.UpperA + Symbols.Hyphen + Symbols.UpperF + string.Empty + Symbols.LowerA + Symbols.Hyphen + Symbols.LowerF,
            string.Empty + Symbols.FullWidthZero + Symbols.Hyphen + Symbols.FullWidthNine + string.Empty + Symbols.FullWidthA + Symbols.Hyphen + Symbols.FullWidthUpperF + string.Empty + Symbols.FullWidthLowerA + Symbols.Hyphen + Symbols.FullWidthLowerF,
            string.Empty + Symbols.LowerA + Symbols.Hyphen + Symbols.LowerZ + string.Empty + Symbols.UpperA + Symbols.Hyphen + Symbols.UpperZ + string.Empty + Symbols.Underscore + string.Empty + Symbols.Zero + Symbols.Hyphen + Symbols.Nine,
            string.Empty + Symbols.FullWidthLowerA + Symbols.Hyphen + Symbols.FullWidthLowerZ + string.Empty + Symbols.FullWidthA + Symbols.Hyphen + Symbols.FullWidthZ + string.Empty + Symbols.FullWidthUnderscore + string.Empty + Symbols.FullWidthZero + Symbols.Hyphen + Symbols.FullWidthNine
        };
        // Class escapes in the same order as classNames, which holds the same letters without the
        // backslash.
        string[] classEscapes = new string[12]
        {
            string.Empty + Symbols.Backslash + Symbols.UpperK,
            string.Empty + Symbols.Backslash + Symbols.FullWidthK,
            string.Empty + Symbols.Backslash + Symbols.FullWidthJ,
            string.Empty + Symbols.Backslash + Symbols.FullWidthZ,
            string.Empty + Symbols.Backslash + Symbols.UpperH,
            string.Empty + Symbols.Backslash + Symbols.UpperN,
            string.Empty + Symbols.Backslash + Symbols.FullWidthN,
            string.Empty + Symbols.Backslash + Symbols.FullWidthG,
            string.Empty + Symbols.Backslash + Symbols.FullWidthT,
            string.Empty + Symbols.Backslash + Symbols.FullWidthM,
            string.Empty + Symbols.Backslash + Symbols.FullWidthI,
            string.Empty + Symbols.Backslash + Symbols.FullWidthV
        };
        // Position i must match classEscapes[i], because KeywordPattern pairs the two arrays by
        // index.
        string[] classNames = new string[12]
        {
            string.Empty + Symbols.UpperK,
            string.Empty + Symbols.FullWidthK,
            string.Empty + Symbols.FullWidthJ,
            string.Empty + Symbols.FullWidthZ,
            string.Empty + Symbols.UpperH,
            string.Empty + Symbols.UpperN,
            string.Empty + Symbols.FullWidthN,
            string.Empty + Symbols.FullWidthG,
            string.Empty + Symbols.FullWidthT,
            string.Empty + Symbols.FullWidthM,
            string.Empty + Symbols.FullWidthI,
            string.Empty + Symbols.FullWidthV
        };
        patternLexicon = new(Symbols.Backslash, Symbols.DefaultTokenKey);
        // Numeric escapes are added first, and each checks its own prefix and length, so they do
        // not collide. Backslash-x needs 4 characters, backslash-u needs 6, and octal needs a
        // backslash plus three octal digits, which x and u are not.
        patternLexicon.Add(new(Symbols.DefaultTokenKey, new HexByteEscapePattern(), MatchingSwitches.Priority));
        patternLexicon.Add(new(Symbols.DefaultTokenKey, new HexUnicodeEscapePattern(), MatchingSwitches.Priority));
        patternLexicon.Add(new(Symbols.DefaultTokenKey, new OctalEscapePattern(), MatchingSwitches.Priority));
        // Here range and class escapes map to themselves, so at pattern level they pass through
        // unchanged. The character class lexicon instead expands them.
        patternLexicon.Add(new(Symbols.SquareBracketKey, new KeywordPattern(rangeEscapes, rangeEscapes), MatchingSwitches.Priority));
        patternLexicon.Add(new(Symbols.CharacterClassKey, new KeywordPattern(classEscapes, classEscapes), MatchingSwitches.Priority));
        patternLexicon.Add(new(Symbols.CurlyBraceKey, new CharacterQuotationPattern('\\', '{', '}', false, true)));
        patternLexicon.Add(new(Symbols.SquareBracketKey, new CharacterQuotationPattern('\\', '[', ']', false, true)));
        patternLexicon.Add(new(Symbols.ParenthesisKey, new CharacterQuotationPattern('\\', '(', ')', false, true)));
        // Shorthand quantifiers are rewritten to brace-quantifier bodies under CurlyBraceKey. For
        // example, '+' matches with length 1 and filters to "1,", and '?' filters to "0,1".
        patternLexicon.Add(new(Symbols.CurlyBraceKey, new KeywordPattern(new string[3] { "*", "+", "?" }, new string[3] { "0,", "1,", "0,1" }), MatchingSwitches.Priority));
        characterClassLexicon = new(Symbols.Backslash, Symbols.DefaultTokenKey);
        characterClassLexicon.Add(new(Symbols.DefaultTokenKey, new HexByteEscapePattern(), MatchingSwitches.Priority));
        characterClassLexicon.Add(new(Symbols.DefaultTokenKey, new HexUnicodeEscapePattern(), MatchingSwitches.Priority));
        characterClassLexicon.Add(new(Symbols.DefaultTokenKey, new OctalEscapePattern(), MatchingSwitches.Priority));
        // Inside a character class, range escapes expand to their ranges, so backslash-a becomes
        // "a-z". Class escapes lose their backslash, so backslash-K becomes "K".
        characterClassLexicon.Add(new(Symbols.SquareBracketKey, new KeywordPattern(rangeEscapes, ranges), MatchingSwitches.Priority));
        characterClassLexicon.Add(new(Symbols.CharacterClassKey, new KeywordPattern(classEscapes, classNames), MatchingSwitches.Priority));
        // The hyphen is tagged with RangeKey and the caret with LiteralKey, so later stages can
        // tell them apart from ordinary characters.
        characterClassLexicon.Add(new(Symbols.RangeKey, new StringPattern(Symbols.Hyphen.ToString())));
        characterClassLexicon.Add(new(Symbols.LiteralKey, new StringPattern(Symbols.Caret.ToString())));
        quantifierLexicon = new(Symbols.Backslash, Symbols.DefaultTokenKey);
        // Besides the comma, the quantifier lexicon only tags a backslash under
        // QuantifierExcludeKey with an error message, so no numeric escapes are decoded there.
        quantifierLexicon.Add(new(Symbols.LiteralKey, new StringPattern(Symbols.Comma.ToString()), MatchingSwitches.Priority));
        quantifierLexicon.Add(new(Symbols.QuantifierExcludeKey, new ExcludeStringsPattern(new string[1] { Symbols.Backslash.ToString() }, "Not supports '\\' in the quantifier"), MatchingSwitches.Priority));
        alternationLexicon = new(Symbols.Backslash, Symbols.DefaultTokenKey);
        // Alternation text gets the same three numeric escapes as the other lexicons, plus the
        // pipe tagged as a literal.
        alternationLexicon.Add(new(Symbols.DefaultTokenKey, new HexByteEscapePattern(), MatchingSwitches.Priority));
        alternationLexicon.Add(new(Symbols.DefaultTokenKey, new HexUnicodeEscapePattern(), MatchingSwitches.Priority));
        alternationLexicon.Add(new(Symbols.DefaultTokenKey, new OctalEscapePattern(), MatchingSwitches.Priority));
        alternationLexicon.Add(new(Symbols.LiteralKey, new StringPattern(Symbols.Pipe.ToString())));
    }

    /// <summary>
    /// Recognizes one of a fixed list of keywords and rewrites it to the replacement at the same
    /// index.
    /// </summary>
    internal class KeywordPattern : IPattern, ITextFilter
    {
        private string[] keywords;

        private string[] replacements;

        public KeywordPattern(string[] keywords, string[] replacements)
        {
            // A null list becomes empty, so such a pattern never matches and its Filter returns an
            // empty string.
            if (keywords == null)
            {
                keywords = new string[0];
            }

            if (replacements == null)
            {
                replacements = new string[0];
            }

            // Both arrays must be the same length, because Filter looks up replacements by the
            // keyword's index.
            if (keywords.Length != replacements.Length)
            {
                throw new ArgumentException("keywords is invalid.");
            }

            this.keywords = keywords;
            this.replacements = replacements;
        }

        /// <summary>
        /// Returns the length of the first keyword, in array order, that appears at start. It does
        /// not look for the longest, so a keyword that is a prefix of a later one would be chosen
        /// first. The length test keeps Compare inside the text and fails when start is past the
        /// end.
        /// </summary>
        public int Match(string text, int start)
        {
            for (int i = 0; i < keywords.Length; i++)
            {
                if (keywords[i].Length <= text.Length - start && string.Compare(text, start, keywords[i], 0, keywords[i].Length, ignoreCase: false, CultureInfo.InvariantCulture) == 0)
                {
                    return keywords[i].Length;
                }
            }

            return 0;
        }

        /// <summary>
        /// Expects the whole matched token and compares it by exact ordinal equality. Text that is
        /// not a keyword yields an empty string rather than an error.
        /// </summary>
        public string Filter(string text)
        {
            for (int i = 0; i < keywords.Length; i++)
            {
                if (keywords[i] == text)
                {
                    return replacements[i];
                }
            }

            return string.Empty;
        }
    }

    /// <summary>
    /// Recognizes a backslash, a lowercase x and exactly two hex digits, so the token is always 4
    /// characters long.
    /// </summary>
    internal class HexByteEscapePattern : IPattern, ITextFilter
    {
        public int Match(string text, int start)
        {
            // This bounds check also protects the fixed-offset indexing below.
            if (text == null || text.Length < start + 4)
            {
                return 0;
            }

            if (text[start] != '\\' || text[start + 1] != 'x')
            {
                return 0;
            }

            if (!IsHexDigit(text[start + 2]) || !IsHexDigit(text[start + 3]))
            {
                return 0;
            }

            return 4;
        }

        /// <summary>
        /// Skips the two-character prefix and parses the rest in base 16. For example, "\x41" gives
        /// 65, which is "A". Any parse failure is rethrown as an ArgumentException.
        /// </summary>
        public string Filter(string text)
        {
            try
            {
                return ((char)Convert.ToInt16(text.Substring(2), 16)).ToString();
            }
            catch
            {
                throw new ArgumentException("HexAscIIPattern");
            }
        }

        /// <summary>
        /// Accepts 0-9, a-f and A-F. For 'G', the first test fails, G is at least 'A', and G is
        /// greater than 'F', so the result is false.
        /// </summary>
        internal bool IsHexDigit(char c)
        {
            if ((c < '0' || c > '9') && (c < 'a' || c > 'f'))
            {
                if (c >= 'A')
                {
                    return c <= 'F';
                }

                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// Recognizes a backslash, a lowercase u and exactly four hex digits, for a fixed token length
    /// of 6.
    /// </summary>
    internal class HexUnicodeEscapePattern : IPattern, ITextFilter
    {
        public int Match(string text, int start)
        {
            if (text == null || text.Length < start + 6)
            {
                return 0;
            }

            if (text[start] != '\\' || text[start + 1] != 'u')
            {
                return 0;
            }

            if (!IsHexDigit(text[start + 2]) || !IsHexDigit(text[start + 3]) || !IsHexDigit(text[start + 4]) || !IsHexDigit(text[start + 5]))
            {
                return 0;
            }

            return 6;
        }

        public string Filter(string text)
        {
            try
            {
                return ((char)Convert.ToInt16(text.Substring(2), 16)).ToString();
            }
            catch
            {
                throw new ArgumentException("HexUnicodePattern");
            }
        }

        internal bool IsHexDigit(char c)
        {
            if ((c < '0' || c > '9') && (c < 'a' || c > 'f'))
            {
                if (c >= 'A')
                {
                    return c <= 'F';
                }

                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// Recognizes a backslash followed by three octal digits, for a token length of 4.
    /// </summary>
    internal class OctalEscapePattern : IPattern, ITextFilter
    {
        public int Match(string text, int start)
        {
            if (text == null || text.Length < start + 4)
            {
                return 0;
            }

            if (text[start] != '\\')
            {
                return 0;
            }

            if (!IsOctalDigit(text[start + 1]) || !IsOctalDigit(text[start + 2]) || !IsOctalDigit(text[start + 3]))
            {
                return 0;
            }

            // Limiting the first digit to 0-3 keeps the value within one byte. "\377" is
            // 3*64+7*8+7 = 255, while "\400" would be 256 and returns 0 here.
            if(text[start+1]>='4'){
                return 0;
            }
            return 4;
        }

        /// <summary>
        /// Skips only the backslash and parses in base 8. For example, "\101" is 1*64+0*8+1 = 65,
        /// which is "A". A failure is rethrown as a FormatException that includes the text.
        /// </summary>
        public string Filter(string text)
        {
            try
            {
                return ((char)Convert.ToInt16(text.Substring(1), 8)).ToString();
            }
            catch
            {
                throw new FormatException(string.Format("Format is not valid. {0}", text));
            }
        }

        /// <summary>
        /// True only for '0' through '7'.
        /// </summary>
        internal bool IsOctalDigit(char c)
        {
            if (c < '0')
            {
                return false;
            }

            return c <= '7';
        }
    }

    /// <summary>
    /// Character constants used to build the escape tables, in ASCII and full-width forms, plus
    /// token keys. Each key is its own new object instance, so the keys act only as distinct tags.
    /// </summary>
    public sealed class Symbols
    {
        public static readonly char Backslash = '\\';

        public static readonly char Hyphen = '-';

        public static readonly char Pipe = '|';

        public static readonly char Comma = ',';

        public static readonly char Caret = '^';

        public static readonly char UpperA = 'A';

        public static readonly char LowerA = 'a';

        public static readonly char UpperB = 'B';

        public static readonly char UpperD = 'D';

        public static readonly char UpperJ = 'J';

        public static readonly char UpperK = 'K';

        public static readonly char UpperW = 'W';

        public static readonly char UpperX = 'X';

        public static readonly char UpperZ = 'Z';

        public static readonly char UpperN = 'N';

        public static readonly char UpperG = 'G';

        public static readonly char LowerZ = 'z';

        public static readonly char Zero = '0';

        public static readonly char One = '1';

        public static readonly char Nine = '9';

        public static readonly char UpperF = 'F';

        public static readonly char LowerF = 'f';

        public static readonly char Underscore = '_';

        public static readonly char UpperH = 'H';

        /// <summary>
        /// Full-width characters are computed once from their ASCII counterparts through
        /// CharHelper.ToFullWidth, when Symbols is first initialized.
        /// </summary>
        public static readonly char FullWidthA = CharHelper.ToFullWidth('A');

        public static readonly char FullWidthLowerA = CharHelper.ToFullWidth('a');

        public static readonly char FullWidthB = CharHelper.ToFullWidth('B');

        public static readonly char FullWidthD = CharHelper.ToFullWidth('D');

        public static readonly char FullWidthJ = CharHelper.ToFullWidth('J');

        public static readonly char FullWidthK = CharHelper.ToFullWidth('K');

        public static readonly char FullWidthW = CharHelper.ToFullWidth('W');

        public static readonly char FullWidthX = CharHelper.ToFullWidth('X');

        public static readonly char FullWidthZ = CharHelper.ToFullWidth('Z');

        public static readonly char FullWidthT = CharHelper.ToFullWidth('T');

        public static readonly char FullWidthN = CharHelper.ToFullWidth('N');

        public static readonly char FullWidthG = CharHelper.ToFullWidth('G');

        public static readonly char FullWidthM = CharHelper.ToFullWidth('M');

        public static readonly char FullWidthI = CharHelper.ToFullWidth('I');

        public static readonly char FullWidthV = CharHelper.ToFullWidth('V');

        public static readonly char FullWidthLowerZ = CharHelper.ToFullWidth('z');

        public static readonly char FullWidthZero = CharHelper.ToFullWidth('0');

        public static readonly char FullWidthOne = CharHelper.ToFullWidth('1');

        public static readonly char FullWidthNine = CharHelper.ToFullWidth('9');

        public static readonly char FullWidthUpperF = CharHelper.ToFullWidth('F');

        public static readonly char FullWidthLowerF = CharHelper.ToFullWidth('f');

        public static readonly char FullWidthUnderscore = CharHelper.ToFullWidth('_');

        /// <summary>
        /// Each key is a separate plain object, so no two keys are equal and no key carries data.
        /// </summary>
        public static readonly object DefaultTokenKey = new();

        public static readonly object LiteralKey = new();

        public static readonly object RangeKey = new();

        public static readonly object SquareBracketKey = new();

        public static readonly object CurlyBraceKey = new();

        public static readonly object ParenthesisKey = new();

        public static readonly object CharacterClassKey = new();

        public static readonly object QuantifierExcludeKey = new();
    }
}
