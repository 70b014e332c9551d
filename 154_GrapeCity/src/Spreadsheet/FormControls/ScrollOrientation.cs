namespace GrapeCity.Spreadsheet.FormControls
{
    /// <summary>
    /// The direction a scroll bar scrolls in.
    /// </summary>
    internal enum ScrollOrientation
    {
        Horizontal,
        Vertical,
    }
}
