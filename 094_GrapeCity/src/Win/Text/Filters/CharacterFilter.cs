using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace GrapeCity.Win.Text.Filters
{
    /// <summary>
    /// Decides which characters an editor accepts. A subclass answers IsValid for the character at
    /// an index; Include says whether a match is accepted (an inclusive filter) or refused (an
    /// exclusive one). With AutoConvert, a refused character is tried again in its other forms
    /// (other width, hiragana and katakana) and the first form accepted is taken.
    /// </summary>
    [Serializable]
    internal class CharacterFilter
    {
        private bool _include = true;
        private bool _autoConvert = true;

        public bool Include
        {
            get { return _include; }
            set { _include = value; }
        }

        public bool AutoConvert
        {
            get { return _autoConvert; }
            set { _autoConvert = value; }
        }

        /// <summary>Whether the character at index matches; charLength is the number of chars it takes (1, or 2 for a pair).</summary>
        public virtual bool IsValid(string text, int index, out int charLength)
        {
            charLength = 1;
            return false;
        }

        /// <summary>Whether the character at index is accepted (its match agrees with Include).</summary>
        public bool Accepts(string text, int index, out int charLength)
        {
            return IsValid(text, index, out charLength) == _include;
        }

        /// <summary>
        /// The accepted text for the character at index, or an empty string. On success index moves
        /// past the characters taken; on failure it does not move (the segments read the refused
        /// character at index).
        /// </summary>
        public string Check(string text, ref int index)
        {
            int count;
            int start = index;
            string result = Check(text, ref index, out count);
            if (result.Length == 0)
                index = start;
            return result;
        }

        /// <summary>
        /// As <see cref="Check(string, ref int)"/>, but index moves past the character handled
        /// whether it is taken or refused (the editors' loops step on by it); count is the number
        /// of characters of text handled.
        /// </summary>
        public string Check(string text, ref int index, out int count)
        {
            count = 0;
            if (string.IsNullOrEmpty(text) || index < 0 || index >= text.Length)
                return string.Empty;

            int length;
            if (Accepts(text, index, out length))
            {
                length = Math.Max(1, Math.Min(length, text.Length - index));
                count = length;
                string result = text.Substring(index, length);
                index += length;
                return result;
            }
            if (!_autoConvert)
                return Refuse(text, ref index, length, out count);

            // Tries the forms of the character together with the next one first (a kana and its
            // voiced mark, when the set takes both as its seed), then the character alone.
            ConvertedCharSet pair;
            if (index + 1 < text.Length && (pair = ConvertedCharSet.CreateConvertedCharSet(text[index], text[index + 1])).Seed.Length == 2)
            {
                string converted = Convert(pair);
                if (converted.Length != 0)
                {
                    count = 2;
                    index += 2;
                    return converted;
                }
            }
            string single = Convert(ConvertedCharSet.CreateConvertedCharSet(text[index]));
            if (single.Length == 0)
                return Refuse(text, ref index, length, out count);
            count = 1;
            index += 1;
            return single;
        }

        private static string Refuse(string text, ref int index, int length, out int count)
        {
            count = Math.Max(1, Math.Min(length, text.Length - index));
            index += count;
            return string.Empty;
        }

        private string Convert(ConvertedCharSet charSet)
        {
            IConvertedCharSetEnumerator forms = charSet.GetEnumerator();
            while (forms.MoveNext())
            {
                string candidate = new string(forms.Current);
                if (candidate.Length == 0)
                    continue;
                int index = 0;
                int length;
                bool accepted = true;
                while (index < candidate.Length)
                {
                    if (!Accepts(candidate, index, out length))
                    {
                        accepted = false;
                        break;
                    }
                    index += Math.Max(1, length);
                }
                if (accepted)
                    return candidate;
            }
            return string.Empty;
        }
    }

    /// <summary>The text filter of the 2012 editors: the format letters of <see cref="TextFilter"/>.</summary>
    [Serializable]
    internal class TextFilterEx2012 : TextFilter
    {
    }

    /// <summary>A filter built from a format string (the format letters of the text editors, '^' first to exclude them).</summary>
    [Serializable]
    internal class TextCompositeFilter : CharacterFilter
    {
        private TextFilter _textFilter;
        private string _format = string.Empty;

        /// <summary>The format string; setting one that is not valid throws ArgumentException and keeps the old format.</summary>
        public string Format
        {
            get { return _format; }
            set
            {
                TextFilter filter = CreateTextFilter();
                filter.Format = value ?? string.Empty;
                _textFilter = filter;
                _format = value ?? string.Empty;
                Include = filter.Include;
            }
        }

        protected virtual TextFilter CreateTextFilter()
        {
            return new TextFilter();
        }

        public override bool IsValid(string text, int index, out int charLength)
        {
            if (_textFilter == null)
            {
                // No format accepts everything.
                charLength = char.IsHighSurrogate(text[index]) && index + 1 < text.Length && char.IsLowSurrogate(text[index + 1]) ? 2 : 1;
                return Include;
            }
            return _textFilter.IsValid(text, index, out charLength);
        }
    }

    [Serializable]
    internal class TextCompositeFilter2012 : TextCompositeFilter
    {
        protected override TextFilter CreateTextFilter()
        {
            return new TextFilterEx2012();
        }
    }

    /// <summary>
    /// Builds the filter of a mask pattern: a short subset such as "\D", a defined character set such as "\K", or the
    /// body of a character subset such as "0-9A-F" or "\D\A_", read with the mask format's character-subset lexicon
    /// (short subsets become ranges, defined sets the format letters of <see cref="TextFilter"/>, "a-b" a range, other
    /// characters themselves); a leading '^' makes it exclusive. An empty pattern takes every character.
    /// </summary>
    internal static class CharacterFilterBuilder
    {
        public static CharacterFilter BuildCharacterFilter(string pattern)
        {
            if (pattern == null)
                return null;
            if (pattern.Length == 0)
                return new TextCompositeFilter();

            bool include = true;
            List<CharacterFilter> filters = new List<CharacterFilter>();
            StringBuilder singles = new StringBuilder();
            StringBuilder letters = new StringBuilder();
            bool pendingHyphen = false;
            C1.Framework.Text.Lexicons.Lexicon.MatchCollection matches =
                GrapeCity.Win.Spread.InputMan.CellType.Fields.MaskFormatLexicons.CharSubsetLexicon.BuildMatches(pattern);
            for (int i = 0; i < matches.Count; i++)
            {
                object id = matches[i].ID;
                string text = matches[i].Text;
                if (id == GrapeCity.Win.Spread.InputMan.CellType.Fields.MaskFormatLexicons.Keywords.Separator && i == 0)
                {
                    include = false;
                }
                else if (id == GrapeCity.Win.Spread.InputMan.CellType.Fields.MaskFormatLexicons.Keywords.CharSubset)
                {
                    // "0-9A-Fa-f": ranges of three characters each
                    for (int j = 0; j + 2 < text.Length; j += 3)
                        filters.Add(new RangeFilter(text[j], text[j + 2]));
                }
                else if (id == GrapeCity.Win.Spread.InputMan.CellType.Fields.MaskFormatLexicons.Keywords.DefinedCharacterSet)
                {
                    letters.Append(text);
                }
                else if (id == GrapeCity.Win.Spread.InputMan.CellType.Fields.MaskFormatLexicons.Keywords.Hyphen && singles.Length != 0
                    && i + 1 < matches.Count && matches[i + 1].ID == GrapeCity.Win.Spread.InputMan.CellType.Fields.MaskFormatLexicons.Keywords.Literials)
                {
                    pendingHyphen = true;
                }
                else
                {
                    foreach (char c in text)
                    {
                        if (pendingHyphen)
                        {
                            // the character before the hyphen starts the range, this one ends it
                            char first = singles[singles.Length - 1];
                            singles.Length--;
                            filters.Add(new RangeFilter(first, c));
                            pendingHyphen = false;
                        }
                        else
                        {
                            singles.Append(c);
                        }
                    }
                }
            }
            if (singles.Length != 0)
                filters.Add(new LimitedFilter(singles.ToString(), string.Empty));
            if (letters.Length != 0)
            {
                TextFilter textFilter = new TextFilter();
                textFilter.Format = letters.ToString();
                filters.Add(textFilter);
            }
            if (filters.Count == 0)
                return null;
            CharacterFilter result = filters.Count == 1 ? filters[0] : new AnyFilter(filters);
            result.Include = include;
            return result;
        }

        /// <summary>Matches where any of its filters matches.</summary>
        [Serializable]
        private sealed class AnyFilter : CharacterFilter
        {
            private readonly List<CharacterFilter> _filters;

            public AnyFilter(List<CharacterFilter> filters)
            {
                _filters = filters;
            }

            public override bool IsValid(string text, int index, out int charLength)
            {
                charLength = 1;
                foreach (CharacterFilter filter in _filters)
                {
                    if (filter.IsValid(text, index, out charLength))
                        return true;
                }
                charLength = 1;
                return false;
            }
        }
    }
}

namespace GrapeCity.Win.Views
{
    /// <summary>The filter of the character mask editor: the format letters of its Format.</summary>
    [Serializable]
    internal class CharMaskTextFilter : GrapeCity.Win.Text.Filters.TextCompositeFilter2012
    {
    }
}
