/*
 * Accepts the character at index as a one-character match when its UTF-16 code unit lies between
 * the start and end characters, both inclusive; otherwise the base CharacterFilter check decides.
 */
using System;

namespace GrapeCity.Win.Text.Filters
{
	/// <summary>
	/// Summary description for RangeFilter.
	/// </summary>
    [Serializable()]
	internal class RangeFilter : CharacterFilter
    {
        #region Private private fields

        private char _startChar;
        private char _endChar;

        #endregion

        #region Constructors

		public RangeFilter(char startChar, char endChar) : base()
		{
            this._startChar = startChar;
            this._endChar = endChar;
		}

        #endregion

        #region Public methods

		public override bool IsValid(string text,int index, out int charLength)
		{
            // With start '0' and end '9', '5' matches; if start is greater than end, this test
            // matches nothing.
            if (text[index] >= _startChar && text[index] <= _endChar)
			{
                charLength = 1;
				return true;
			}
            return base.IsValid(text, index, out charLength);
		}
        #endregion
    }
}
