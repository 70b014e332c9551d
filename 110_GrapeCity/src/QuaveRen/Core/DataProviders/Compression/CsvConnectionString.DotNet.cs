/*
 * CSV parsing settings are held as a value type, with a shared Default.
 */
namespace GrapeCity.QuaveRen.Core.DataProviders.Compression
{
    using GrapeCity.BI.Data.DataProviders.Csv;

    internal struct CsvOptions
    {
        public string[] Delimiters;
        public string[] NullValues;
        public int[] ColumnIndexes;
        public string Prefix;
        public uint SkipLines;
        public char EscapeChar;
        public bool IgnoreCase;
        public bool TrimValues;
        /// <summary>
        /// A null array and an empty array both count as no column selection.
        /// </summary>
        public bool HasNoColumnIndexes => this.ColumnIndexes == null || this.ColumnIndexes.Length == 0;

        /// <summary>
        /// IgnoreCase and TrimValues stay false and ColumnIndexes stays null. Copying this struct
        /// copies the array references, so the copies share Default's arrays.
        /// </summary>
        public static CsvOptions Default = new CsvOptions()
        {
            Delimiters = new string[] { ResourceStrings.GetString(18721), ResourceStrings.GetString(18726) },
            NullValues = new string[] { ResourceStrings.GetString(18730) },
            Prefix = ResourceStrings.GetString(18737),
            SkipLines = 0,
            EscapeChar = '\\'
        };
    }
}
