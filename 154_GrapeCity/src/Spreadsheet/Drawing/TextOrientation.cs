namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>
    /// The direction text runs in a text frame. The values are the text flows of the binary
    /// drawing format (MSOTXFL), which the BIFF8 reader casts to this type as it finds them.
    /// </summary>
    public enum TextOrientation
    {
        Horizontal = 0,
        Downward = 1,
        Upward = 2,
        Vertical = 3,
        FarEast = 4,
        HorizontalRotatedFarEast = 5,
        HorizontalRotatedFarEastRTL = 6
    }
}
