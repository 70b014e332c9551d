namespace GrapeCity.Spreadsheet.Internals
{
    /// <summary>
    /// The order of below sheet level BuiltInExtension must not be changed, because it will break already saved spreadsheet file.
    /// Always add <see cref="Internal.General"/>[<see cref="BuiltInWorkbookExtensions"/>] as last element after changing below enum <see cref="BuiltInWorkbookExtensions"/>.
    /// </summary>
    internal enum BuiltInWorksheetExtensions
    {
        /// <summary>
        /// Original order: 2
        /// </summary>
        SlicerList,

        /// <summary>
        /// Original order: 1
        /// </summary>
        SlicerList2010,

        /// <summary>
        /// Original order: 0
        /// </summary>
        SparklineGroups,

        /// <summary>
        /// Values are implicit, so General is 3 and AlternatingStyles after it is 4. Moving either
        /// line changes both numbers.
        /// </summary>
        General,

        AlternatingStyles,
    }
}
