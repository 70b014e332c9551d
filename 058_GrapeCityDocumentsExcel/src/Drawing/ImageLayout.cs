/*
 * Image layout modes with explicit values from None at 0 to Tile at 5.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    public enum ImageLayout
    {
        None = 0,
        Center = 1,
        Stretch = 2,
        Zoom = 3,
        ZoomToFill = 4,
        Tile = 5
    }
}
