/*
 * Vertical placement of an image: top, center or bottom.
 */
namespace GrapeCity.Documents.Drawing
{
    public enum ImageAlignVert
    {
        Top,
        Center,
        Bottom
    }
}
