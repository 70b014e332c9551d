/*
 * Acts as a guard rather than a token. Match consumes nothing and returns 0, but it throws an
 * Exception carrying the configured message when any listed string starts at startIndex.
 */
namespace C1.Framework.Text.Lexicons
{
	using System;

    internal class ExcludeStringsPattern : IPattern
    {
        public ExcludeStringsPattern( string[] textList, string message )
        {
            if ( textList == null )
            {
                this.textList = new string[0];
            }
            else
            {
                // The array is copied so that later changes to the caller's array do not alter the
                // excluded set; a null list excludes nothing.
                this.textList = (string[])textList.Clone();
            }
            this.message = message;
        }

        public int Match( string text, int startIndex )
        {
            bool excluded = false;

            for ( int i = 0; i < this.textList.Length; i++ )
            {
                // Null or empty entries are skipped, so they cannot trigger the exception.
                if ( this.textList[i] == null || this.textList[i].Length == 0 )
                {
                    continue;
                }
                if ( startIndex + this.textList[i].Length > text.Length )
                {
                    continue;
                }
                if ( string.Compare( text, startIndex, this.textList[i], 0, this.textList[i].Length ) != 0 )
                {
                    continue;
                }

                excluded = true;
                break;
            }

            if ( excluded )
            {
                throw new Exception( this.message );
            }

            return 0;
        }

        private string[] textList;
        private string message;
    }
}
