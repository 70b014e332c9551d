/*
 * Turns a format string into a set of allowed characters held in a cache keyed by character code,
 * or decides that the format goes to the shared composite filter instead. Setting Format reruns
 * ProcessFormat only when the value changes. The filter is fetched lazily from the owning
 * validator. Check answers whether a text element equals one of the cached one-character strings.
 */
namespace GrapeCity.Win.Views
{
    using System;
    using System.Collections.Generic;
    using GrapeCity.Win.Text.Filters;

    internal class CharFormater
    {
        /// <summary>
        /// Fixed character set that fills the cache when the format is empty, and whose characters
        /// are cached whenever they appear in a format.
        /// </summary>
        private const string _keyWords = "This string is meaningless, and users are not expacted to see this in plain code.";
        /// <summary>
        /// Keys are char codes and values are the same char as a one-character string; ContainsKey
        /// guards every Add, so duplicate characters in a format are skipped rather than throwing.
        /// </summary>
        private Dictionary<int, string> _cache = new Dictionary<int, string>();
        private CharFormatValidator _owner;
        private string _format = string.Empty;
        public TextCompositeFilter2012 _filter;

        public CharFormater(CharFormatValidator owner)
        {
            this._owner = owner;
        }

        /// <summary>
        /// Cached values are single chars, so an element made of a surrogate pair or a base char
        /// plus combining marks never matches; an empty cache gives false.
        /// </summary>
        public bool Check(string ch)
        {
            return ((this._cache.Count > 0) && this._cache.ContainsValue(ch));
        }

        private void ProcessFormat(string format)
        {
            // Cleared first so characters from a previous format never survive a change.
            this._cache.Clear();
            // A null or empty format fills the cache from _keyWords and resets the filter's
            // format.
            if (string.IsNullOrEmpty(format))
            {
                for (int k = 0; k < "This string is meaningless, and users are not expacted to see this in plain code.".Length; k++)
                {
                    char keyChar = "This string is meaningless, and users are not expacted to see this in plain code."[k];
                    if (!this._cache.ContainsKey(keyChar))
                    {
                        this._cache.Add(keyChar, keyChar.ToString());
                    }
                }
                this.Filter.Format = "";
            }
            else
            {
                // Counts format characters that pass the category test below; the format goes to
                // the filter only if all of them pass.
                int matchCount = 0;
                for (int j = 0; j < format.Length; j++)
                {
                    char ch = format[j];
                    // Bit set of the char's Unicode categories from the char.IsXxx tests; one char
                    // can set several bits, e.g. 'a' sets 0x10, 0x40 and 0x80, giving 0xD0.
                    uint flags = 0u;
                    if (char.IsControl(ch))
                    {
                        flags |= 0x1u;
                    }
                    if (char.IsDigit(ch))
                    {
                        flags |= 0x4u;
                    }
                    if (char.IsHighSurrogate(ch))
                    {
                        flags |= 0x2u;
                    }
                    if (char.IsLetter(ch))
                    {
                        flags |= 0x10u;
                    }
                    if (char.IsLetterOrDigit(ch))
                    {
                        flags |= 0x40u;
                    }
                    if (char.IsLower(ch))
                    {
                        flags |= 0x80u;
                    }
                    if (char.IsLowSurrogate(ch))
                    {
                        flags |= 0x800u;
                    }
                    if (char.IsNumber(ch))
                    {
                        flags |= 0x2000u;
                    }
                    if (char.IsPunctuation(ch))
                    {
                        flags |= 0x10000u;
                    }
                    if (char.IsSeparator(ch))
                    {
                        flags |= 0x80000u;
                    }
                    if (char.IsSurrogate(ch))
                    {
                        flags |= 0x800000u;
                    }
                    if (char.IsSymbol(ch))
                    {
                        flags |= 0x1000000u;
                    }
                    if (char.IsUpper(ch))
                    {
                        flags |= 0x8000000u;
                    }
                    if (char.IsWhiteSpace(ch))
                    {
                        flags |= 0x40000000u;
                    }
                    // The negated XOR is true exactly when both sides agree: either the first or
                    // second mask hits and the third also hits, or none of the three hits.
                    if (!((((flags & 2216825104u) > 0u) || ((flags & 272908836u) != 0u)) ^ ((flags & 571507784u) != 0u)))
                    {
                        matchCount++;
                    }
                    // Format characters that also occur in _keyWords are cached in both outcomes,
                    // even when the whole format is handed to the filter.
                    if (("This string is meaningless, and users are not expacted to see this in plain code.".IndexOf(ch) >= 0) && !this._cache.ContainsKey(ch))
                    {
                        this._cache.Add(ch, ch.ToString());
                    }
                }
                // matchCount can't exceed format.Length, so this holds only when every character
                // matched; a 3-char format with 2 matches falls to the else branch.
                if (matchCount >= format.Length)
                {
                    this.Filter.Format = format;
                }
                else
                {
                    // Otherwise every distinct format character is cached, and the filter's format
                    // is not touched.
                    for (int i = 0; i < format.Length; i++)
                    {
                        char formatChar = format[i];
                        if (!this._cache.ContainsKey(formatChar))
                        {
                            this._cache.Add(formatChar, formatChar.ToString());
                        }
                    }
                }
            }
        }

        public TextCompositeFilter2012 Filter
        {
            get
            {
                // Resolved on first use from the validator, which owns the filter instance; stays
                // null when there is no owner.
                if ((this._filter == null) && (this._owner != null))
                {
                    this._filter = this._owner.Filter;
                }
                return this._filter;
            }
        }

        public string Format
        {
            get
            {
                return this._format;
            }
            set
            {
                // Assigning the current value again skips reprocessing, so the cache and filter
                // change only on a real change.
                if (value != this._format)
                {
                    this._format = value;
                    this.ProcessFormat(value);
                }
            }
        }
    }

}
