namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Text ordering of cell values, written from its callers (ValueComparer, ExcelPivotCache):
    /// case-insensitive, in the calc culture, as ValueComparer orders two texts.
    /// </summary>
    internal static class StringComparer2
    {
        internal static int b(string x, string y)
        {
            return string.Compare(x, y, true, CultureProviders.Alternate.Culture.cc);
        }

        /// <summary>
        /// As a sort compares two texts (SortValueComparer): in the sheet's culture, ignoring case
        /// unless the sort matches case.
        /// </summary>
        internal static int Compare(string x, string y, bool ignoreCase, InvariantFormats culture)
        {
            return string.Compare(x, y, ignoreCase, culture.cc);
        }
    }
}
