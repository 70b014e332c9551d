namespace GrapeCity.Spreadsheet.Internals
{
    /// <summary>
    /// The order of below Workbook level BuiltInExtension must not be changed, because it will break already saved spreadsheet file.
    /// Always add <see cref="Internal.General"/>[<see cref="BuiltInWorkbookExtensions"/>] as last element after changing below enum <see cref="BuiltInWorkbookExtensions"/>.
    /// </summary>
    internal enum BuiltInWorkbookExtensions
    {
        /// <summary>
        /// Original order:
        /// 
        /// 0 => SlicerCaches
        /// </summary>
        SlicerCaches,

        /// <summary>
        /// Original order:
        /// 
        /// 2 => SlicerCaches2010
        /// </summary>
        SlicerCaches2010,

        /// <summary>
        /// Original order:
        /// 
        /// 10 => CalcFeatures
        /// </summary>
        CalcFeatures,

        /// <summary>
        /// Original order:
        /// 
        /// 18 => WorkbookCompatibilityVersion
        /// </summary>
        WorkbookCompatibilityVersion,

        /// <summary>
        /// Values are implicit: SlicerCaches 0, SlicerCaches2010 1, CalcFeatures 2,
        /// WorkbookCompatibilityVersion 3, General 4.
        /// </summary>
        General
    }
}
