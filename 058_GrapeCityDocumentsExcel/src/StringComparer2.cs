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
    }
}
