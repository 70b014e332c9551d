/*
 * Recognizes a quoted span between single-character delimiters and turns it back into its content.
 * Match measures the span from an opening symbol to the first unescaped closing symbol, and throws
 * FormatException on unbalanced, nested or unterminated input. Filter then takes a span that Match
 * accepted and strips the delimiters and, optionally, the escape characters.
 */
namespace C1.Framework.Text.Lexicons
{
	using System;
    using System.Text;

    internal class CharacterQuotationPattern : IPattern, ITextFilter
	{
        public CharacterQuotationPattern( char escape, char leftSymbol, char rightSymbol, bool includeSymbol )
            : this( escape, leftSymbol, rightSymbol, includeSymbol, false )
		{
		}

        /// <summary>
        /// includeSymbol keeps the delimiters in the filtered text; includeEscape keeps the escape
        /// characters as written.
        /// </summary>
        public CharacterQuotationPattern( char escape, char leftSymbol, char rightSymbol, bool includeSymbol, bool includeEscape )
        {
            this.escape = escape;
            this.leftSymbol = leftSymbol;
            this.rightSymbol = rightSymbol;
            this.includeSymbol = includeSymbol;
            this.includeEscape = includeEscape;
        }

        /// <summary>
        /// Returns the span length including both delimiters. It returns 0 when the text is null,
        /// startIndex is past the end, or the character there is not the left symbol. E.g. with
        /// escape '\', symbols '[' and ']', and text "[a\]b]c" at 0, the escaped ']' at 3 is
        /// skipped and the closing one at 5 gives 6.
        /// </summary>
        public int Match( string text, int startIndex )
        {
            if ( text == null || startIndex >= text.Length )
            {
                return 0;
            }

            if ( text[startIndex] != this.leftSymbol )
            {
                if ( text[startIndex] == this.rightSymbol )
                {
                    throw new FormatException( "Can not find the right symbol \" " + this.rightSymbol.ToString() + " \" to match left symbol \" " + this.leftSymbol.ToString() + " \"." );
                }
                else
                {
                    return 0;
                }
            }

            for ( int i = startIndex + 1; i < text.Length; i++ )
            {
                if ( text[i] == this.escape )
                {
                    i++;
                    if ( i >= text.Length )
                    {
                        throw new FormatException( "There must have a character after the ecape character." );
                    }
                    continue;
                }

                // Testing the right symbol before the left one lets a single character, such as
                // '"', serve as both delimiters without being taken for nesting.
                if ( text[i] == this.rightSymbol )
                {
                    return i - startIndex + 1;
                }

                if ( text[i] == this.leftSymbol )
                {
                    throw new FormatException( "CharacterQuotationPattern does not support nested format!" );
                }
            }

            throw new FormatException( "Can not find the right symbol \" " + this.rightSymbol.ToString() + " \" to match left symbol \" " + this.leftSymbol.ToString() + " \"." );
        }

        /// <summary>
        /// Expects a span returned by Match, at least two characters long. For "[a\]b]" the default
        /// settings give "a]b", includeSymbol gives "[a]b]", and includeEscape alone gives "a\]b".
        /// </summary>
        public string Filter( string text )
        {
            StringBuilder builder = new StringBuilder();

            if ( this.includeSymbol )
            {
                builder.Append( this.leftSymbol );
            }

            if ( this.includeEscape )
            {
                builder.Append( text.Substring( 1, text.Length - 2 ) );
            }
            else
            {
                for ( int i = 1; i < text.Length - 1; i++ )
                {
                    if ( text[i] == this.escape )
                    {
                        i++;
                    }
                    builder.Append( text[i] );
                }
            }

            if ( this.includeSymbol )
            {
                builder.Append( this.rightSymbol );
            }

            return builder.ToString();
        }

        private char escape;
        private char leftSymbol;
        private char rightSymbol;
        private bool includeSymbol;
        private bool includeEscape;
	}
}
