namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    /// Specifies the source for the category label display in the axis.
    /// </summary>
    public enum CategoryLabelLevel
    {
        //
        // 摘要:
        //     Use the leveling that was specified in Microsoft Excel when you opened the workbook.
        All = -1,
        //
        // 摘要:
        //     Use custom leveling.
        Custom = -2,
        //
        // 摘要:
        //     Do not display any category labels.
        None = -3
    }
}
