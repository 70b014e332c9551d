/*
 * Horizontal placement of an image: left, center or right.
 */
namespace GrapeCity.Documents.Drawing
{
    public enum ImageAlignHorz
    {
        Left,
        Center,
        Right
    }
}
