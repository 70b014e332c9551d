namespace GrapeCity.Spreadsheet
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
