namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// A built-in cell style, numbered as the cellStyle builtinId of the file formats (0 Normal .. 53); the
    /// workbook keeps one named style id per number (__Count__ of them).
    /// </summary>
    public enum BuiltInStyle
    {
        Normal = 0,
        Hyperlink = 8,
        FollowedHyperlink = 9,
        __Count__ = 54,
    }
}
