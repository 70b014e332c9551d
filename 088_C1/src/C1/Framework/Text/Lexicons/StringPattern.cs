/*
 * Matches a fixed, non-empty string at the given position and returns its length, or 0 when the
 * string does not fit or differs. The non-empty rule keeps every match positive, which Lexicon
 * requires before it accepts a token.
 */
namespace C1.Framework.Text.Lexicons
{
	using System;

    internal class StringPattern : IPattern
	{
        public StringPattern( string text )
		{
			if ( text == null || text.Length == 0 )
			{
                throw new ArgumentException();
			}
            this.text = text;
        }

        public int Match( string text, int startIndex )
        {
            if ( text == null )
            {
                return 0;
            }

            if ( startIndex + this.text.Length > text.Length )
            {
                return 0;
            }

            if ( string.Compare( text, startIndex, this.text, 0, this.text.Length ) != 0 )
            {
                return 0;
            }

            return this.text.Length;
        }

        private string text;
	}
}
