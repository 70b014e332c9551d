/*
 * The five PDF page boxes; CropBox is value 0, so it is the default.
 */
namespace GrapeCity.Documents.Pdf
{
    public enum PageBoundary
    {
        CropBox,
        MediaBox,
        BleedBox,
        TrimBox,
        ArtBox,
    }
}
