/*
 * Accepts the character at index as a one-character match when it appears in the include list, or
 * when an exclude list is given and the character is absent from it. In every other case, the base
 * CharacterFilter check decides.
 */
using System;

namespace GrapeCity.Win.Text.Filters
{
	/// <summary>
	/// Summary description for LimitedFilter.
	/// </summary>
    [Serializable()]
	internal class LimitedFilter : CharacterFilter
	{
        #region Private private fields

        private string _includeChars = string.Empty;
        private string _excludeChars = string.Empty;

        #endregion

        #region Constructors

		public LimitedFilter(string includeChars, string excludeChars) : base()
		{
            this._includeChars = includeChars;
            this._excludeChars = excludeChars;
		}

        #endregion

        #region Public methods

		public override bool IsValid(string text,int index, out int charLength)
		{
			// An empty list switches off its own test, so with both lists empty every character
			// goes to the base check.
			if ( (_includeChars != "" && _includeChars.IndexOf(text[index])>-1) || (_excludeChars != "" && _excludeChars.IndexOf(text[index]) == -1) )
			{
                charLength = 1;
				return true;
			}
            return base.IsValid(text, index, out charLength);
		}
        #endregion
    }
}
