/*
 * Shape drawn where two stroked line segments meet.
 */
namespace GrapeCity.Documents.Drawing
{
    public enum PenLineJoin
    {
        Bevel,
        Miter,
        Round
    }
}
