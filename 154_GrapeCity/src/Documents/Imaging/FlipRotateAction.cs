/*
 * Eight flip and rotation combinations numbered 0 to 7, with None at zero.
 */
namespace GrapeCity.Documents.Imaging
{
    public enum FlipRotateAction
    {
        None = 0,
        Rotate90 = 1,
        Rotate180 = 2,
        Rotate270 = 3,
        FlipHorizontal = 4,
        FlipHRotate90 = 5,
        FlipHRotate270 = 6,
        FlipVertical = 7,
    }
}
