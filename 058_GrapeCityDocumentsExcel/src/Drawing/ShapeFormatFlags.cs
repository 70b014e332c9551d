namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// Flag set of a chart element's shape format (ShapeFormat). The format keeps its values in its
    /// fill, line, 3D and effect parts, so it sets no flags of its own.
    /// </summary>
    internal enum ShapeFormatFlags
    {
    }
}
