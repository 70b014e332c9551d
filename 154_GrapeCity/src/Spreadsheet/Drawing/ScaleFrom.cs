namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>The part of a shape that keeps its position when ScaleHeight/ScaleWidth resize it.</summary>
    public enum ScaleFrom
    {
        TopLeft = 0,
    }
}
