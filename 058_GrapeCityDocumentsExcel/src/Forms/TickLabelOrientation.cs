namespace GrapeCity.Documents.Excel.Forms
{
    /// <summary>
    /// Orientation of axis tick labels.
    /// </summary>
    public enum TickLabelOrientation
    {
        OrientationHorizontal,
        OrientationDownward,
        OrientationUpward,
        OrientationVertical,
    }
}
