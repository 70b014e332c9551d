/*
 * Accepts each surrogate code unit, high or low, as a one-character match and leaves every other
 * character to the base check.
 */
using System;

namespace GrapeCity.Win.Text.Filters
{
    class SurrogateCharFilter: CharacterFilter
    {
        public override bool IsValid(string text, int index, out int charLength)
        {
            if (Char.IsSurrogate(text[index]))
            {
                charLength = 1;
                return true;
            }
            return base.IsValid(text, index, out charLength);
        }
    }
}
