/*
 * Holds the settings that steer text splitting: row and column separators, an optional list of
 * fixed column widths, a text qualifier, an escape character and how many leading lines to skip.
 */
namespace GrapeCity.QuaveRen.Core.DataProviders.Support
{
    internal struct ParserOptions
    {
        public string[] RowSeparators;
        public string[] ColumnSeparators;
        public int[] ColumnWidths;
        public string TextQualifier;
        public uint DataStartLine;
        public char EscapeChar;
        public bool JoinColumnsSeparators;
        public bool JoinRowsSeparators;

        public bool IsDelimited
        {
            get
            {
                // Any non-empty width list switches parsing to fixed-width mode.
                return ColumnWidths == null || ColumnWidths.Length == 0;
            }
        }

        static ParserOptions()
        {
            // These are the fallbacks used wherever a caller leaves a separator or qualifier null.
            Default = new ParserOptions
            {
                RowSeparators = new[] { ResourceStrings.ajjr(3270), ResourceStrings.ajjr(3275) },
                ColumnSeparators = new[] { ResourceStrings.ajjr(3277) },
                TextQualifier = ResourceStrings.ajjr(3279),
                DataStartLine = 0u,
                EscapeChar = '\\'
            };
        }
        public static ParserOptions Default;
    }
}
