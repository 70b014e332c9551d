/*
 * Turns a character-class pattern into a tree of character filters. CreateFilter first tries a
 * two-character backslash escape as a named class. Otherwise ParseCharSubset tokenizes the pattern
 * with a lexicon and feeds each token into a CharSubsetBuilder, which gathers single characters,
 * ranges and nested filters. The result is an IntersectFilter over a union of the included
 * filters. When an exclusion token appears, the intersect also gets a second union marked Include
 * = false. Nested bracket tokens recurse into ParseCharSubset, and the parse errors raised here
 * are FormatException.
 */
using System;
using System.Collections.Generic;
using System.Text;
using C1.Framework;
using C1.Framework.Text.Lexicons;
using Filters = C1.Win.Input.GrapeCity.Text.Filters;
using Strings = C1.Win.Input.GrapeCity.Resources.Strings;

internal abstract class CharacterFilterParser
{
    protected CharacterFilterParser()
    {
    }

    /// <summary>
    /// A null pattern throws FormatException before any parsing. The escape path is tried only for
    /// text that is exactly two characters long and starts with a backslash. If CreateClassFilter
    /// returns null for the letter after the backslash, the whole two-character text falls through
    /// to subset parsing.
    /// </summary>
    public static Filters.CharacterFilter CreateFilter(string pattern)
    {
        if (pattern == null)
        {
            throw CreateInvalidValueException("Pattern", pattern);
        }

        Filters.CharacterFilter filter = null;
        if (pattern.Length == 2 && pattern[0] == '\\')
        {
            filter = CreateClassFilter(pattern[1]);
            if (filter != null)
            {
                return filter;
            }
        }

        filter = ParseCharSubset(pattern);
        if (filter != null)
        {
            return filter;
        }

        throw CreateInvalidValueException("Pattern", pattern);
    }

    /// <summary>
    /// Tokens before a LiteralKey token build the included set and tokens after it build the
    /// excluded set. A second LiteralKey throws. Begin must run before any Feed call, because the
    /// builder ignores input while inactive.
    /// </summary>
    private static Filters.CharacterFilter ParseCharSubset(string pattern)
    {
        Filters.CharacterFilter[] includedFilters = null;
        Filters.CharacterFilter[] excludedFilters = null;
        bool hasExclusion = false;
        CharSubsetBuilder builder = new CharSubsetBuilder();
        Lexicon.MatchCollection matches = PatternLexicons.CharacterClassLexicon.BuildMatches(pattern);
        builder.Begin();

        for (int i = 0; i < matches.Count; i++)
        {
            if (matches[i].ID == PatternLexicons.Symbols.LiteralKey)
            {
                if (hasExclusion)
                {
                    throw CreateInvalidValueException("CharSubSet", pattern);
                }
                hasExclusion = true;
                // End returns null for an empty set, so an exclusion token with nothing before it
                // leaves includedFilters null. CreateUnion then turns that into the full-width
                // plus half-width union, meaning everything those two filters accept minus the
                // excluded set.
                includedFilters = builder.End();
                builder.Begin();
            }
            else if (matches[i].ID == PatternLexicons.Symbols.RangeKey)
            {
                // The tokens 'a', range, 'z' reach the builder as FeedChar('a'), FeedHyphen(),
                // FeedChar('z') and produce RangeFilter('a','z').
                builder.FeedHyphen();
            }
            else if (matches[i].ID == PatternLexicons.Symbols.DefaultTokenKey)
            {
                // A plain token may hold several characters, so each one is fed separately. This
                // lets a range marker bind only to the last character before it and the first
                // character after it.
                for (int j = 0; j < matches[i].Text.Length; j++)
                {
                    builder.FeedChar(matches[i].Text[j]);
                }
            }
            else if (matches[i].ID == PatternLexicons.Symbols.SquareBracketKey)
            {
                // A bracketed sub-pattern is parsed on its own, with its own builder and exclusion
                // state, and joins the current set as one filter.
                Filters.CharacterFilter nestedFilter = ParseCharSubset(matches[i].Text);
                if (nestedFilter == null)
                {
                    throw CreateInvalidValueException("CharSubSet", pattern);
                }
                builder.AddFilter(nestedFilter);
            }
            else if (matches[i].ID == PatternLexicons.Symbols.CharacterClassKey)
            {
                // The first character of the token text is the class key looked up by
                // CreateClassFilter.
                builder.AddFilter(CreateClassFilter(matches[i].Text[0]));
            }
            else
            {
                throw CreateInvalidValueException("CharSubSet", pattern);
            }
        }

        if (!hasExclusion)
        {
            includedFilters = builder.End();
            // Without an exclusion the intersect has a single member, so it accepts exactly what
            // the union accepts.
            return new Filters.IntersectFilter(new Filters.CharacterFilter[] { CreateUnion(includedFilters) });
        }

        excludedFilters = builder.End();
        Filters.UnionFilter included = CreateUnion(includedFilters);
        Filters.UnionFilter excluded = CreateUnion(excludedFilters);
        // Include = false inverts the excluded union, so the intersect accepts characters in the
        // included set and not in the excluded one.
        excluded.Include = false;
        return new Filters.IntersectFilter(new Filters.CharacterFilter[] { included, excluded });
    }

    /// <summary>
    /// A null array, meaning an empty set, becomes a union of the full-width and half-width
    /// filters. An empty set therefore matches whatever either of those two filters accepts, not
    /// nothing.
    /// </summary>
    private static Filters.UnionFilter CreateUnion(Filters.CharacterFilter[] filters)
    {
        if (filters != null)
        {
            return new Filters.UnionFilter(filters);
        }
        return new Filters.UnionFilter(new Filters.CharacterFilter[] { new Filters.FullWidthFilter(), new Filters.HalfWidthFilter() });
    }

    /// <summary>
    /// Maps a class key to a filter and returns null for any key it does not list. Three keys
    /// combine a kana filter with UpperKanaFilter in an intersect, so a character passes only if
    /// both accept it. Three keys instead set Format to the key character itself as a string.
    /// </summary>
    private static Filters.CharacterFilter CreateClassFilter(char key)
    {
        if (key == PatternLexicons.Symbols.UpperK)
        {
            return new Filters.HalfWidthKatakanaFilter();
        }
        if (key == PatternLexicons.Symbols.UpperH)
        {
            return new Filters.HalfWidthFilter();
        }
        if (key == PatternLexicons.Symbols.FullWidthK)
        {
            return new Filters.FullWidthKatakanaFilter();
        }
        if (key == PatternLexicons.Symbols.FullWidthJ)
        {
            return new Filters.HiraganaFilter();
        }
        if (key == PatternLexicons.Symbols.FullWidthT)
        {
            return new NoLicenseState();
        }
        if (key == PatternLexicons.Symbols.FullWidthZ)
        {
            return new Filters.FullWidthFilter();
        }
        if (key == PatternLexicons.Symbols.UpperN)
        {
            return new Filters.IntersectFilter(new Filters.CharacterFilter[] { new Filters.HalfWidthKatakanaFilter(), new Filters.UpperKanaFilter() });
        }
        if (key == PatternLexicons.Symbols.FullWidthN)
        {
            return new Filters.IntersectFilter(new Filters.CharacterFilter[] { new Filters.FullWidthKatakanaFilter(), new Filters.UpperKanaFilter() });
        }
        if (key == PatternLexicons.Symbols.FullWidthG)
        {
            return new Filters.IntersectFilter(new Filters.CharacterFilter[] { new Filters.HiraganaFilter(), new Filters.UpperKanaFilter() });
        }
        if (key == PatternLexicons.Symbols.FullWidthM)
        {
            return new FullWidthFilter { Format = PatternLexicons.Symbols.FullWidthM.ToString() };
        }
        if (key == PatternLexicons.Symbols.FullWidthI)
        {
            return new FullWidthFilter { Format = PatternLexicons.Symbols.FullWidthI.ToString() };
        }
        if (key == PatternLexicons.Symbols.FullWidthV)
        {
            return new VariationFilter { Format = PatternLexicons.Symbols.FullWidthV.ToString() };
        }
        return null;
    }

    private static FormatException CreateInvalidValueException(string name, string value)
    {
        // The message comes from the resource named FormatException.ValueIsNotValid, formatted
        // with the field name and the offending pattern.
        return new FormatException(SR<Strings>.GetString("FormatException.ValueIsNotValid", new object[] { name, value }));
    }

    /// <summary>
    /// A small state machine for one set. It holds at most one cached character while it waits to
    /// see whether a range marker follows. Single characters go into chars without duplicates, and
    /// ranges and nested filters go into filters. isActive gates every feed method.
    /// </summary>
    private class CharSubsetBuilder
    {
        private List<Filters.CharacterFilter> filters;
        private StringBuilder chars;
        private bool isActive;
        private char cachedChar;
        private bool hasCachedChar;
        private bool hyphenPending;

        public CharSubsetBuilder()
        {
        }

        public void Begin()
        {
            // A second Begin without an End is a no-op, so characters and filters already
            // collected are kept rather than reset.
            if (isActive)
            {
                return;
            }
            filters = new List<Filters.CharacterFilter>();
            chars = new StringBuilder();
            hasCachedChar = false;
            hyphenPending = false;
            isActive = true;
        }

        public void FeedHyphen()
        {
            if (!isActive)
            {
                return;
            }
            // A range marker with no character before it, or right after another marker, throws.
            // For example, a set that starts with the marker, or "a--b", fails here.
            if (!hasCachedChar || hyphenPending)
            {
                throw new FormatException("CharSubsetParsingHelper.FeedHyphen");
            }
            hyphenPending = true;
        }

        public void FeedChar(char value)
        {
            if (!isActive)
            {
                return;
            }
            if (!hasCachedChar)
            {
                cachedChar = value;
                hasCachedChar = true;
                return;
            }
            // Without a pending range marker, the previously cached character becomes a single
            // character and the new one is cached in its place. For "ab", 'a' is flushed when 'b'
            // arrives.
            if (!hyphenPending)
            {
                FlushCachedChar();
                cachedChar = value;
                hasCachedChar = true;
                return;
            }
            // Endpoints are put in order, so "z-a" gives the same RangeFilter('a','z') as "a-z".
            // The cache is cleared, so a character after a range starts fresh.
            filters.Add(cachedChar < value ? new Filters.RangeFilter(cachedChar, value) : new Filters.RangeFilter(value, cachedChar));
            hyphenPending = false;
            hasCachedChar = false;
        }

        /// <summary>
        /// Adds the cached character to the single-character list, then throws if a range marker is
        /// still pending. For example, "a-" at End, or "a-" before a nested filter, fails here
        /// after 'a' has been appended.
        /// </summary>
        private void FlushCachedChar()
        {
            if (!hasCachedChar)
            {
                return;
            }
            AppendUnique(cachedChar);
            hasCachedChar = false;
            if (hyphenPending)
            {
                throw new FormatException("CharSubsetParsingHelper.ProcessCharacterCache");
            }
        }

        private void AppendUnique(char value)
        {
            // A linear search keeps each character once, so feeding "abab" stores "ab".
            for (int i = 0; i < chars.Length; i++)
            {
                if (chars[i] == value)
                {
                    return;
                }
            }
            chars.Append(value);
        }

        public void AddFilter(Filters.CharacterFilter filter)
        {
            if (!isActive)
            {
                return;
            }
            // Flushing first records a cached single character before the filter is added, and it
            // also rejects a range left open before the filter.
            FlushCachedChar();
            filters.Add(filter);
        }

        /// <summary>
        /// Returns null when the builder is inactive or nothing was collected. All single
        /// characters become one LimitedFilter with an empty second argument, added after any
        /// ranges and nested filters. All state is cleared, so Begin can start the excluded set.
        /// </summary>
        public Filters.CharacterFilter[] End()
        {
            if (!isActive)
            {
                return null;
            }
            isActive = false;
            FlushCachedChar();
            if (chars.Length != 0)
            {
                filters.Add(new Filters.LimitedFilter(chars.ToString(), string.Empty));
            }
            Filters.CharacterFilter[] result = filters.ToArray();
            filters = null;
            chars = null;
            isActive = false;
            cachedChar = '\0';
            hasCachedChar = false;
            hyphenPending = false;
            if (result.Length != 0)
            {
                return result;
            }
            return null;
        }
    }
}
