/*
 * Stroke corner joins; Miter is zero and so the default.
 */
namespace GrapeCity.Documents.Svg
{
    internal enum SvgStrokeLineJoin
    {
        Miter = 0,
        MiterClip = 1,
        Round = 2,
        Bevel = 3,
        Arcs = 4,
    }
}
