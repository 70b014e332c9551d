using System;
using GrapeCity.Framework.Spread;
using GrapeCity.Framework.Spread.InputMan.CellType;
using C1.Framework.Text.Lexicons;

namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
    /// <summary>
    /// Every member is static and the class is abstract, so it only holds the shared tables and the
    /// pattern types nested below.
    /// </summary>
    internal abstract class MaskFormatLexicons
    {
        /// <summary>
        /// Each of the four tables is assigned only in CreateLexicons and never replaced
        /// afterwards.
        /// </summary>
        private static Lexicon _lexicon;
        private static Lexicon _charSubsetLexicon;
        private static Lexicon _quantifierLexicon;
        private static Lexicon _enumGroupLexicon;

        /// <summary>
        /// Running CreateLexicons here means every property below returns a populated table,
        /// because the runtime completes the static constructor before any static member is read.
        /// </summary>
        static MaskFormatLexicons()
        {
            CreateLexicons();
        }

        /// <summary>
        /// Table for the raw mask text; bracketed blocks come back whole as CharSubset, Quantifier
        /// or EnumGroup tokens, whose contents match the item sets of the other three tables.
        /// </summary>
        public static Lexicon Lexicon
        {
            get { return _lexicon; }
        }

        public static Lexicon CharSubsetLexicon
        {
            get { return _charSubsetLexicon; }
        }

        public static Lexicon QuantifierLexicon
        {
            get { return _quantifierLexicon; }
        }

        public static Lexicon EnumGroupLexicon
        {
            get { return _enumGroupLexicon; }
        }

        /// <summary>
        /// The arrays below are shared between tables, and within each CharacterSetPattern the
        /// keyword at index i is replaced by the text at index i. Each keyword/text pair of arrays
        /// must therefore keep the same order and length, or the constructor throws.
        /// </summary>
        private static void CreateLexicons()
        {
            // Twelve two-character shortcuts, each a backslash and a letter, listed as the plain
            // letter followed by its CharHelper.ToFullWidth form.
            string[] shortCharSubsetWESternEuro = new string[]{
                "\\" + Keywords.UNICODE_A, "\\" + Keywords.DBCS_A,
                "\\" + Keywords.UNICODE_a, "\\" + Keywords.DBCS_a,
                "\\" + Keywords.UNICODE_D, "\\" + Keywords.DBCS_D,
                "\\" + Keywords.UNICODE_B, "\\" + Keywords.DBCS_B,
                "\\" + Keywords.UNICODE_X, "\\" + Keywords.DBCS_X,
                "\\" + Keywords.UNICODE_W, "\\" + Keywords.DBCS_W};

            // Range text for each shortcut above, by index: \A -> A-Z, \a -> a-z, \D -> 0-9, \B ->
            // 0-1, \X -> 0-9A-Fa-f and \W -> a-zA-Z_0-9. Each is followed by the same range built
            // from the full-width characters.
            string[] charSubsetWestEuro = new string[]{
                "" + Keywords.UNICODE_A + Keywords.HyphenChar + Keywords.UNICODE_Z,
                "" + Keywords.DBCS_A + Keywords.HyphenChar + Keywords.DBCS_Z,
                      "" + Keywords.UNICODE_a + Keywords.HyphenChar + Keywords.UNICODE_z,
                      "" + Keywords.DBCS_a + Keywords.HyphenChar + Keywords.DBCS_z,
                "" + Keywords.UNICODE_0 + Keywords.HyphenChar + Keywords.UNICODE_9,
                "" + Keywords.DBCS_0 + Keywords.HyphenChar + Keywords.DBCS_9,
                "" + Keywords.UNICODE_0 + Keywords.HyphenChar + Keywords.UNICODE_1,
                "" + Keywords.DBCS_0 + Keywords.HyphenChar + Keywords.DBCS_1,
                "" + Keywords.UNICODE_0 + Keywords.HyphenChar + Keywords.UNICODE_9 + "" + Keywords.UNICODE_A + Keywords.HyphenChar + Keywords.UNICODE_F + "" + Keywords.UNICODE_a + Keywords.HyphenChar + Keywords.UNICODE_f,
                "" + Keywords.DBCS_0 + Keywords.HyphenChar + Keywords.DBCS_9 + "" + Keywords.DBCS_A + Keywords.HyphenChar + Keywords.DBCS_F + "" + Keywords.DBCS_a + Keywords.HyphenChar + Keywords.DBCS_f,
                "" + Keywords.UNICODE_a + Keywords.HyphenChar + Keywords.UNICODE_z + "" + Keywords.UNICODE_A + Keywords.HyphenChar + Keywords.UNICODE_Z + "" + Keywords.UNICODE__ + "" + Keywords.UNICODE_0 + Keywords.HyphenChar + Keywords.UNICODE_9,
                "" + Keywords.DBCS_a + Keywords.HyphenChar + Keywords.DBCS_z + "" + Keywords.DBCS_A + Keywords.HyphenChar + Keywords.DBCS_Z + "" + Keywords.DBCS__ + "" + Keywords.DBCS_0 + Keywords.HyphenChar + Keywords.DBCS_9};

            // Named character sets, each a backslash and a letter; some appear in one width only,
            // so this array and definedCharSubsetStandard have to be kept index-aligned by hand.
            string[] charSubsetStandard = new string[]{
                "\\" + Keywords.UNICODE_K, "\\" + Keywords.DBCS_K,
                "\\" + Keywords.DBCS_J,
                "\\" + Keywords.DBCS_Z,
                "\\" + Keywords.UNICODE_H,
                "\\" + Keywords.UNICODE_N, "\\" + Keywords.DBCS_N,
                "\\" + Keywords.DBCS_G,
                "\\" + Keywords.DBCS_T,
                "\\" + Keywords.DBCS_M,
                "\\" + Keywords.DBCS_I,
                "\\" + Keywords.DBCS_V};

            // Same letters as charSubsetStandard without the backslash, so inside brackets \K
            // filters to K.
            string[] definedCharSubsetStandard = new string[]{
                "" + Keywords.UNICODE_K, "" + Keywords.DBCS_K,
                "" + Keywords.DBCS_J,
                "" + Keywords.DBCS_Z,
                "" + Keywords.UNICODE_H,
                "" + Keywords.UNICODE_N, "" + Keywords.DBCS_N,
                "" + Keywords.DBCS_G,
                "" + Keywords.DBCS_T,
                "" + Keywords.DBCS_M,
                "" + Keywords.DBCS_I,
                "" + Keywords.DBCS_V};

            // At top level the shortcut and named-set items get the same array as both keywords
            // and texts, so Filter hands those tokens back unchanged; only the three escape
            // patterns decode anything.
            _lexicon = new Lexicon(Keywords.EscapeChar, Keywords.Literials);

            //-- literials
            _lexicon.Add(new LexiconItem(Keywords.Literials, new HexAscIIPattern(), MatchingSwitches.Priority));
            _lexicon.Add(new LexiconItem(Keywords.Literials, new HexUnicodePattern(), MatchingSwitches.Priority));
            _lexicon.Add(new LexiconItem(Keywords.Literials, new OctalAscIIPattern(), MatchingSwitches.Priority));

            //-- charactor subset
            _lexicon.Add(new LexiconItem(Keywords.CharSubset, new CharacterSetPattern(shortCharSubsetWESternEuro, shortCharSubsetWESternEuro), MatchingSwitches.Priority));

            //-- defined charactor subset
            _lexicon.Add(new LexiconItem(Keywords.DefinedCharacterSet, new CharacterSetPattern(charSubsetStandard, charSubsetStandard), MatchingSwitches.Priority));

            //-- Quantifier
            _lexicon.Add(new LexiconItem(Keywords.Quantifier, new CharacterQuotationPattern(Keywords.EscapeChar, '{', '}', false, true)));
            // A whole [ ... ] block becomes one CharSubset token, and its inner text is what
            // CharSubsetLexicon's items describe.
            _lexicon.Add(new LexiconItem(Keywords.CharSubset, new CharacterQuotationPattern(Keywords.EscapeChar, '[', ']', false, true)));
            // A whole ( ... ) block becomes one EnumGroup token, whose alternatives
            // EnumGroupLexicon separates at the vertical bar.
            _lexicon.Add(new LexiconItem(Keywords.EnumGroup, new CharacterQuotationPattern(Keywords.EscapeChar, '(', ')', false, true)));
            // Shorthand quantifiers are rewritten into the min,max text that QuantifierLexicon
            // splits at the comma: * gives "0,", + gives "1," and ? gives "0,1".
            _lexicon.Add(new LexiconItem(Keywords.Quantifier, new CharacterSetPattern(new string[] { "*", "+", "?" }, new string[] { "0,", "1,", "0,1" }), MatchingSwitches.Priority));

            // Inside brackets the same three escapes are decoded, but shortcuts now expand to
            // ranges, so \D yields the text 0-9 and its full-width form yields the full-width
            // range.
            _charSubsetLexicon = new Lexicon(Keywords.EscapeChar, Keywords.Literials);

            //-- literials
            _charSubsetLexicon.Add(new LexiconItem(Keywords.Literials, new HexAscIIPattern(), MatchingSwitches.Priority));
            _charSubsetLexicon.Add(new LexiconItem(Keywords.Literials, new HexUnicodePattern(), MatchingSwitches.Priority));
            _charSubsetLexicon.Add(new LexiconItem(Keywords.Literials, new OctalAscIIPattern(), MatchingSwitches.Priority));

            //-- charactor subset
            _charSubsetLexicon.Add(new LexiconItem(Keywords.CharSubset, new CharacterSetPattern(shortCharSubsetWESternEuro, charSubsetWestEuro), MatchingSwitches.Priority));

            //-- defined charactor subset
            _charSubsetLexicon.Add(new LexiconItem(Keywords.DefinedCharacterSet, new CharacterSetPattern(charSubsetStandard, definedCharSubsetStandard), MatchingSwitches.Priority));

            //-- Hyphen and Separator
            _charSubsetLexicon.Add(new LexiconItem(Keywords.Hyphen, new StringPattern(Keywords.HyphenChar.ToString())));
            // Together with the Hyphen item, a range such as a-z yields a Hyphen token between its
            // two ends; the caret is matched as its own Separator token.
            _charSubsetLexicon.Add(new LexiconItem(Keywords.Separator, new StringPattern(Keywords.ArrowChar.ToString())));

            // Quantifier content gets no escape decoding: a comma is a Separator, and a backslash
            // is matched as Unknow carrying the given message text.
            _quantifierLexicon = new Lexicon(Keywords.EscapeChar, Keywords.Literials);
            _quantifierLexicon.Add(new LexiconItem(Keywords.Separator, new StringPattern(Keywords.CommaChar.ToString()), MatchingSwitches.Priority));
            _quantifierLexicon.Add(new LexiconItem(Keywords.Unknow, new ExcludeStringsPattern(new string[] { Keywords.EscapeChar.ToString() }, "Not supports '\\' in the quantifier"), MatchingSwitches.Priority));

            // Enum-group content decodes the same three escapes as the other tables, and a
            // vertical bar is matched as the Separator between alternatives.
            _enumGroupLexicon = new Lexicon(Keywords.EscapeChar, Keywords.Literials);

            //-- literials
            _enumGroupLexicon.Add(new LexiconItem(Keywords.Literials, new HexAscIIPattern(), MatchingSwitches.Priority));
            _enumGroupLexicon.Add(new LexiconItem(Keywords.Literials, new HexUnicodePattern(), MatchingSwitches.Priority));
            _enumGroupLexicon.Add(new LexiconItem(Keywords.Literials, new OctalAscIIPattern(), MatchingSwitches.Priority));

            _enumGroupLexicon.Add(new LexiconItem(Keywords.Separator, new StringPattern(Keywords.VerticalBarChar.ToString())));
        }

        /// <summary>
        /// Maps a fixed list of keywords to replacement texts. Match tries keywords in array order
        /// and returns the length of the first one found at startIndex, so a keyword that is a
        /// prefix of a later one would hide it. Filter needs the whole token to equal a keyword
        /// exactly.
        /// </summary>
        internal class CharacterSetPattern : IPattern, ITextFilter
        {
            public CharacterSetPattern(string[] keywords, string[] texts)
            {
                // Null arrays become empty, giving a pattern whose Match always returns 0 and
                // whose Filter always returns an empty string.
                if (keywords == null) { keywords = new string[0]; }
                if (texts == null) { texts = new string[0]; }
                // Filter reads texts at the index where the keyword was found, so a length
                // mismatch is rejected here rather than surfacing there.
                if (keywords.Length != texts.Length) { throw new ArgumentException("keywords is invalid."); }
                _keywords = keywords;
                _texts = texts;
            }

            public int Match(string text, int startIndex)
            {
                for (int i = 0; i < _keywords.Length; i++)
                {
                    // The length check keeps string.Compare from reading past the end of text; the
                    // compare is case-sensitive and uses the invariant culture, not an ordinal
                    // comparison.
                    if (_keywords[i].Length <= text.Length - startIndex
                        && string.Compare(text, startIndex, _keywords[i], 0, _keywords[i].Length, false, System.Globalization.CultureInfo.InvariantCulture) == 0)
                    {
                        return _keywords[i].Length;
                    }
                }
                // Zero tells the caller that no keyword starts at startIndex.
                return 0;
            }

            public string Filter(string text)
            {
                for (int i = 0; i < _keywords.Length; i++)
                {
                    if (_keywords[i] == text)
                    {
                        return _texts[i];
                    }
                }
                // A token that equals no keyword filters to an empty string instead of throwing.
                return string.Empty;
            }

            private string[] _keywords;
            private string[] _texts;
        }

        /// <summary>
        /// Recognises \x followed by exactly two hex digits and decodes it to one character, e.g.
        /// \x41 -&gt; 0x41 = 65 -&gt; 'A'.
        /// </summary>
        internal class HexAscIIPattern : IPattern, ITextFilter
        {
            public int Match(string text, int startIndex)
            {
                // A null text or fewer than four characters from startIndex means no match, which
                // keeps the indexing below inside the string.
                if (text == null || text.Length < startIndex + 4) { return 0; }
                if (text[startIndex] != '\\' || text[startIndex + 1] != 'x') { return 0; }
                if (!IsHexChar(text[startIndex + 2]) || !IsHexChar(text[startIndex + 3])) { return 0; }
                return 4;
            }

            public string Filter(string text)
            {
                try
                {
                    // Filter expects the whole four-character token: the digits after \x are
                    // parsed as base 16, and any parse failure is rethrown as an ArgumentException
                    // naming the class.
                    char ch = (char)Convert.ToInt16(text.Substring(2), 0x10);
                    return ch.ToString();
                }
                catch
                {
                    throw new ArgumentException("HexAscIIPattern");
                }
            }

            /// <summary>
            /// Accepts 0-9, a-f and A-F only.
            /// </summary>
            internal bool IsHexChar(char c)
            {
                return ((((c >= '0') && (c <= '9'))
                    || ((c >= 'a') && (c <= 'f')))
                    || ((c >= 'A') && (c <= 'F')));
            }
        }

        internal class HexUnicodePattern : IPattern, ITextFilter
        {
            public int Match(string text, int startIndex)
            {
                // Six characters must remain from startIndex before any of them is indexed.
                if (text == null || text.Length < startIndex + 6) { return 0; }
                if (text[startIndex] != '\\' || text[startIndex + 1] != 'u') { return 0; }
                if (!IsHexChar(text[startIndex + 2]) || !IsHexChar(text[startIndex + 3])
                    || !IsHexChar(text[startIndex + 4]) || !IsHexChar(text[startIndex + 5])) { return 0; }
                return 6;
            }

            public string Filter(string text)
            {
                try
                {
                    char ch =  (char)Convert.ToInt16(text.Substring(2), 0x10);
                    return ch.ToString();
                }
                catch
                {
                    throw new ArgumentException("HexUnicodePattern");
                }
            }

            internal bool IsHexChar(char c)
            {
                return ((((c >= '0') && (c <= '9'))
                    || ((c >= 'a') && (c <= 'f')))
                    || ((c >= 'A') && (c <= 'F')));
            }
        }

        /// <summary>
        /// Recognises a backslash and three octal digits whose first digit is 0 to 3. The largest
        /// accepted escape is therefore \377 = 3*64+7*8+7 = 255, and \101 = 64+0+1 = 65 decodes to
        /// 'A'.
        /// </summary>
        internal class OctalAscIIPattern : IPattern, ITextFilter
        {
            public int Match(string text, int startIndex)
            {
                if (text == null || text.Length < startIndex + 4) { return 0; }
                if (text[startIndex] != '\\') { return 0; }
                if (!IsOctalChar(text[startIndex + 1]) || !IsOctalChar(text[startIndex + 2]) || !IsOctalChar(text[startIndex + 3])) { return 0; }
                // A first digit of 4 or more would give at least \400 = 256, more than 255, so it
                // counts as no match.
                if (text[startIndex + 1] >= '4') { return 0; }
                return 4;
            }

            public string Filter(string text)
            {
                try
                {
                    // Only the backslash is skipped; the three digits are parsed as base 8.
                    char ch = (char)Convert.ToInt16(text.Substring(1), 8);
                    return ch.ToString();
                }
                catch
                {
                    // Unlike the hex patterns, a failure here is reported as a FormatException
                    // whose localized message names the pattern and the text.
                    throw new FormatException(SR.GetString("FormatException.ValueIsNotValid", "OctalAscIIPattern", text));
                }
            }

            internal bool IsOctalChar(char c)
            {
                return ((c >= '0') && (c <= '7'));
            }
        }

        /// <summary>
        /// Characters shared by the tables, plus marker objects naming token kinds.
        /// </summary>
        internal sealed class Keywords
        {
            public static readonly char EscapeChar = '\\';
            public static readonly char HyphenChar = '-';
            public static readonly char VerticalBarChar = '|';
            public static readonly char CommaChar = ',';
            public static readonly char ArrowChar = '^';

            /// <summary>
            /// Plain letters, digits and underscore from which the shortcuts and ranges above are
            /// assembled.
            /// </summary>
            public static readonly char UNICODE_A = 'A';
            public static readonly char UNICODE_a = 'a';
            public static readonly char UNICODE_B = 'B';
            public static readonly char UNICODE_D = 'D';
            public static readonly char UNICODE_J = 'J';
            public static readonly char UNICODE_K = 'K';
            public static readonly char UNICODE_W = 'W';
            public static readonly char UNICODE_X = 'X';
            public static readonly char UNICODE_Z = 'Z';
            public static readonly char UNICODE_N = 'N';
            public static readonly char UNICODE_G = 'G';
            public static readonly char UNICODE_z = 'z';
            public static readonly char UNICODE_0 = '0';
            public static readonly char UNICODE_1 = '1';
            public static readonly char UNICODE_9 = '9';
            public static readonly char UNICODE_F = 'F';
            public static readonly char UNICODE_f = 'f';
            public static readonly char UNICODE__ = '_';
            public static readonly char UNICODE_H = 'H';

            /// <summary>
            /// Counterparts obtained by passing the plain characters through
            /// CharHelper.ToFullWidth; they are paired index by index with the plain ones in the
            /// arrays above.
            /// </summary>
            public static readonly char DBCS_A = CharHelper.ToFullWidth('A');
            public static readonly char DBCS_a = CharHelper.ToFullWidth('a');
            public static readonly char DBCS_B = CharHelper.ToFullWidth('B');
            public static readonly char DBCS_D = CharHelper.ToFullWidth('D');
            public static readonly char DBCS_J = CharHelper.ToFullWidth('J');
            public static readonly char DBCS_K = CharHelper.ToFullWidth('K');
            public static readonly char DBCS_W = CharHelper.ToFullWidth('W');
            public static readonly char DBCS_X = CharHelper.ToFullWidth('X');
            public static readonly char DBCS_Z = CharHelper.ToFullWidth('Z');
            public static readonly char DBCS_T = CharHelper.ToFullWidth('T');
            public static readonly char DBCS_N = CharHelper.ToFullWidth('N');
            public static readonly char DBCS_G = CharHelper.ToFullWidth('G');
            public static readonly char DBCS_M = CharHelper.ToFullWidth('M');
            public static readonly char DBCS_I = CharHelper.ToFullWidth('I');
            public static readonly char DBCS_V = CharHelper.ToFullWidth('V');
            public static readonly char DBCS_z = CharHelper.ToFullWidth('z');
            public static readonly char DBCS_0 = CharHelper.ToFullWidth('0');
            public static readonly char DBCS_1 = CharHelper.ToFullWidth('1');
            public static readonly char DBCS_9 = CharHelper.ToFullWidth('9');
            public static readonly char DBCS_F = CharHelper.ToFullWidth('F');
            public static readonly char DBCS_f = CharHelper.ToFullWidth('f');
            public static readonly char DBCS__ = CharHelper.ToFullWidth('_');

            /// <summary>
            /// Token kinds are bare object instances, so each is distinct and kinds can only be
            /// told apart by reference.
            /// </summary>
            public static readonly object Literials = new object();
            public static readonly object Separator = new object();
            public static readonly object Hyphen = new object();
            public static readonly object CharSubset = new object();
            public static readonly object Quantifier = new object();
            public static readonly object EnumGroup = new object();
            public static readonly object DefinedCharacterSet = new object();
            public static readonly object Unknow = new object();
        }
    }
}
