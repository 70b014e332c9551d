namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// Series properties a node sets itself (bit flags).
    /// </summary>
    [System.Flags]
    public enum SeriesProperty
    {
        IsTotal = 1,
        Explosion = 2,
        Has3DEffect = 4,
        InvertIfNegative = 8,
        MarkerSize = 16,
        MarkerStyle = 32,
        PictureType = 64,
        PictureUnit = 128,
    }
}
