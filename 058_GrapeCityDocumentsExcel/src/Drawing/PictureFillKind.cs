/*
 * PictureShape is 0 and the default, PictureFill is 1, and TextureFill is 2.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    internal enum PictureFillKind
    {
        PictureShape,
        PictureFill,
        TextureFill
    }
}
