/*
 * Accepts one character whose code falls between two bounds, and otherwise leaves the decision to
 * the base filter.
 */
using System;

namespace C1.Win.Input.GrapeCity.Text.Filters
{
    [Serializable]
    class RangeFilter : CharacterFilter
    {
        private char _startChar;
        private char _endChar;

        public RangeFilter(char a, char b)
        {
            _startChar = a;
            _endChar = b;
        }

        public override bool MatchesAt(string text, int pos, out int length)
        {
            // Both bounds are inclusive: with '0' and '9', the character '5' matches with length
            // 1. If the first bound is above the second, no character passes this check.
            if (text[pos] >= _startChar && text[pos] <= _endChar)
            {
                length = 1;
                return true;
            }

            return base.MatchesAt(text, pos, out length);
        }
    }
}
