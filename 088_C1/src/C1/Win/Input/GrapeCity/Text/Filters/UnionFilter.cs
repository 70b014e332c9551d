/*
 * Combines an array of character filters into one: a character passes when any member accepts it,
 * and the reported length is the largest any tried member gave. When Include is false and a
 * HiraganaFilter or FullWidthKatakanaFilter is among the members, the mark 'ー' is judged on its
 * own, without asking the base filter. GetFilters gathers results from the base and from each
 * member in array order.
 */
using System;
using System.Collections.Generic;

namespace C1.Win.Input.GrapeCity.Text.Filters
{
    /// <summary>
    /// Represents a filter that combines several character filters.
    /// </summary>
    [Serializable]
    class UnionFilter : CharacterFilter
    {
        private CharacterFilter[] _filters;
        private const char SPECIALJPCHAR =  'ー';
        /// <summary>
        /// The constructor sets this to the last HiraganaFilter found in the array, or leaves it
        /// null; MatchesAt compares members to it by reference.
        /// </summary>
        CharacterFilter _hiranagaFilter;
        /// <summary>
        /// Set the same way, to the last FullWidthKatakanaFilter in the array.
        /// </summary>
        CharacterFilter _katakanaFilter;

        #region ctor

        /// <summary>Create a new instance with the specified filters.</summary>
        /// <param name="filters">The filters to combine.</param>
        public UnionFilter(CharacterFilter[] filters)
        {
            _filters = filters;
            foreach (CharacterFilter filter in filters)
            {
                if (filter is HiraganaFilter)
                {
                    _hiranagaFilter = filter;
                }
                else if (filter is FullWidthKatakanaFilter)
                {
                    _katakanaFilter = filter;
                }
            }
        }
        #endregion

        #region Function

        /// <summary>
        /// If characters meet the rules of the filter, this function returns true, else returns false.
        /// </summary>
        public override bool MatchesAt(string text, int pos, out int length)
        {
            System.Diagnostics.Debug.Assert(0 <= pos && pos < text.Length);
            char ch = text[pos];

            length = 1;

            if (_filters == null || _filters.Length == 0)
                return base.MatchesAt(text, pos, out length);
            
            int len;

            if (Include || (_hiranagaFilter == null && _katakanaFilter == null))
            {
                foreach (CharacterFilter filter in _filters)
                {
                    bool retVal = filter.MatchesAt(text, pos, out len);
                    // Length keeps the maximum over every member tried so far, not only the one
                    // that accepts; it starts at 1 from the earlier assignment.
                    length = Math.Max(length, len);

                    if (retVal)
                        return true;
                }
            }
            else
            {
                if (ch == SPECIALJPCHAR)
                {
                    // With both kana filters present, 'ー' is accepted outright. Otherwise the kana
                    // filters are skipped and only another member can accept it. Example: with
                    // members {HiraganaFilter, a digit filter}, retVal starts false, the first
                    // member is skipped, and the result is whatever the digit filter says.
                    bool retVal = _hiranagaFilter != null && _katakanaFilter != null;
                    foreach (CharacterFilter filter in _filters)
                    {
                        if (filter != _hiranagaFilter && filter != _katakanaFilter)
                        {
                            bool currRetVal = filter.MatchesAt(text, pos, out len);
                            length = Math.Max(length, len);
                            if (currRetVal)
                            {
                                retVal = true;
                                break;
                            }
                        }
                    }
                    return retVal;
                }
                else
                {
                    foreach (CharacterFilter filter in _filters)
                    {
                        bool retVal = filter.MatchesAt(text, pos, out len);
                        length = Math.Max(length, len);

                        if (retVal)
                            return true;
                    }
                }
            }
            // Reached only when no member accepted; the base call decides the result and
            // overwrites the length built up by the loops.
            return base.MatchesAt(text, pos, out length);
        }

        /// <summary>
        /// Retrieves all character filters, that is used in this class.
        /// </summary>
        /// <returns>Character Filters</returns>
        public override List<T> GetFilters<T>()
        {
            var retVal = base.GetFilters<T>();
            
            if (_filters != null && _filters.Length != 0)
            {
                for (int i = 0; i < _filters.Length; i++)
                {
                    // Each member adds its own GetFilters results, so nested unions contribute
                    // recursively; duplicates are kept.
                    retVal.AddRange(_filters[i].GetFilters<T>());
                }
            }
            return retVal;
        }
        #endregion
    }
}
