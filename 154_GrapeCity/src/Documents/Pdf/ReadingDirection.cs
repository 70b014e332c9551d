/*
 * Text reading direction: left to right by default, or right to left.
 */
namespace GrapeCity.Documents.Pdf
{
    public enum ReadingDirection
    {
        L2R,
        R2L,
    }
}
