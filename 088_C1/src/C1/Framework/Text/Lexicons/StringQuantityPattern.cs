/*
 * Matches a fixed string repeated back to back between minimum and maximum times. It returns the
 * total length consumed, or 0 if fewer than minimum repetitions follow startIndex.
 */
namespace C1.Framework.Text.Lexicons
{
	using System;

    internal class StringQuantityPattern : IPattern 
	{
        public StringQuantityPattern( string text, int minimum, int maximum )
		{
            if ( text == null || text.Length == 0 || minimum > maximum || minimum < 1 )
			{
                throw new ArgumentException();
			}
            this.text = text;
            this.minimum = minimum;
            this.maximum = maximum;
		}

        public int Match( string text, int startIndex )
        {
            if ( text == null )
			{
				return 0;
			}

            int start = startIndex;

            // minimum match
            for ( int i = 0; i < this.minimum; i++ )
            {
                if ( start + this.text.Length > text.Length )
                {
                    return 0;
                }

                if ( string.Compare( text, start, this.text, 0, this.text.Length ) != 0 )
                {
                    return 0;
                }

                start += this.text.Length;
            }

            // more match
            for ( int i = this.minimum; i < this.maximum; i++ )
            {
                if ( start + this.text.Length > text.Length )
                {
                    break;
                }

                if ( string.Compare( text, start, this.text, 0, this.text.Length ) != 0 )
                {
                    break;
                }

                start += this.text.Length;
            }

            // E.g. "ab" with minimum 2 and maximum 3 on "abababab": the first loop consumes 4
            // characters, and the second adds one more repetition and stops at the maximum, giving
            // 6. On "abx" the second required copy fails, so 0 is returned.
            return start - startIndex;
		}

        private int maximum;
        private int minimum;
        private string text;
	}
}
