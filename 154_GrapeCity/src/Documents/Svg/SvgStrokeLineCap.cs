/*
 * Stroke line end caps; Butt is zero and so the default.
 */
namespace GrapeCity.Documents.Svg
{
    internal enum SvgStrokeLineCap
    {
        Butt = 0,
        Round = 1,
        Square = 2,
    }
}
