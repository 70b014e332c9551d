/*
 * SVG transform kinds; Translate is zero, Matrix covers the general case.
 */
namespace GrapeCity.Documents.Svg
{
    public enum SvgTransformType
    {
        Translate = 0,
        Scale = 1,
        Rotate = 2,
        SkewX = 3,
        SkewY = 4,
        Matrix = 5,
    }
}
