/*
 * Alpha is absent, premultiplied into color (Associated), or kept separate (Unassociated).
 */
namespace GrapeCity.Documents.Imaging.SixLabors.PixelFormats
{
    internal enum PixelAlphaRepresentation
    {
        None,
        Associated,
        Unassociated,
    }
}
