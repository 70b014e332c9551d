/*
 * Shape is 0 and the default; GroupShape is 4.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    internal enum ShapeKind
    {
        Shape,
        Chart,
        Picture,
        Connector,
        GroupShape
    }
}
