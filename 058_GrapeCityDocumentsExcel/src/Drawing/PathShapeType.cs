namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// Shapes of a gradient's path.
    /// </summary>
    public enum PathShapeType
    {
        Path,
        Radial,
        Rectangular,
        Linear,
    }
}
