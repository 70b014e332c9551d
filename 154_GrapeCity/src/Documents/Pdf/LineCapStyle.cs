/*
 * PDF line cap styles, whose values 0 to 2 follow the PDF cap codes.
 */
namespace GrapeCity.Documents.Pdf
{
    internal enum LineCapStyle
    {
        Butt,
        Round,
        ProjectingSquare,
    }
}
