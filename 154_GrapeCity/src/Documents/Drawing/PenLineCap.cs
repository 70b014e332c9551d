/*
 * Shape drawn at the open ends of a stroked line.
 */
namespace GrapeCity.Documents.Drawing
{
    public enum PenLineCap
    {
        Flat,
        Round,
        Square
    }
}
