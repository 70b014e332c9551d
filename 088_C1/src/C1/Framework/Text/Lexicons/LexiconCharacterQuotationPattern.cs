/*
 * Matches a delimited span like CharacterQuotationPattern, but first offers each position inside
 * the delimiters to the patterns of a nested Lexicon. Delimiter characters inside recognized inner
 * tokens therefore neither close the span nor count as nesting. Only the nested items' patterns
 * are used; their IDs, switches and relations play no part.
 */
namespace C1.Framework.Text.Lexicons
{
	using System;

    internal class LexiconCharacterQuotationPattern : IPattern, ITextFilter
    {
        public LexiconCharacterQuotationPattern( char escape, char leftSymbol, char rightSymbol, Lexicon content )
        {
            this.escape = escape;
            this.leftSymbol = leftSymbol;
            this.rightSymbol = rightSymbol;
            this.content = content;
        }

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

                int j = 0;
                for ( ; j < this.content.Count; j++ )
                {
                    // A matching inner pattern moves i to the token's last character, and the
                    // loop's increment then steps past it. E.g. with an inner StringPattern("]]"),
                    // "[a]]b]" at 0 skips the "]]" at 2 and closes at 5, returning 6.
                    int length = this.content[j].Pattern.Match( text, i );
                    if ( length != 0 )
                    {
                        i += length - 1;
                        break;
                    }
                }

                // This point is reached only when no inner pattern matched at i.
                if ( j >= this.content.Count )
                {
                    if ( text[i] == this.rightSymbol )
                    {
                        return i - startIndex + 1;
                    }

                    if ( text[i] == this.leftSymbol )
                    {
                        throw new FormatException( "CharacterQuotationPattern does not support nested format!" );
                    }
                }
            }

            throw new FormatException( "Can not find the right symbol \" " + this.rightSymbol.ToString() + " \" to match left symbol \" " + this.leftSymbol.ToString() + " \"." );
        }

        /// <summary>
        /// Strips just the two delimiters and leaves escape characters in place; it expects a span
        /// returned by Match.
        /// </summary>
        public string Filter( string text )
        {
            return text.Substring( 1, text.Length - 2 );
        }

        private char escape;
        private char leftSymbol;
        private char rightSymbol;
        private Lexicon content;
    }
}
