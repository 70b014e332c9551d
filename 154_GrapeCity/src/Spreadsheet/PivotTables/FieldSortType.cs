namespace GrapeCity.Spreadsheet.PivotTables
{
    /// <summary>
    /// Stored as a byte. Manual is 0 and the default.
    /// </summary>
    public enum FieldSortType : byte
    {
        Manual = 0,
        Ascending = 1,
        Descending = 2,
        /// <summary>No automatic sort: the items keep their manual order.</summary>
        None = Manual,
        // The file format's default sort type (manual).
        Default = Manual
    }
}
