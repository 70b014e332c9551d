/*
 * Text reading direction: by context, left to right, or right to left.
 */
namespace GrapeCity.Documents.Excel
{
    public enum ReadingOrder
    {
        Context,
        LeftToRight,
        RightToLeft
    }
}
