/*
 * PDF line join styles, whose values 0 to 2 follow the PDF join codes.
 */
namespace GrapeCity.Documents.Pdf
{
    internal enum LineJoinStyle
    {
        Miter,
        Round,
        Bevel,
    }
}
