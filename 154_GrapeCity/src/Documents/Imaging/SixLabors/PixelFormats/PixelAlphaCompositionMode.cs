/*
 * Porter-Duff alpha composition modes; SrcOver is value 0, so an unset field means source-over.
 */
namespace GrapeCity.Documents.Imaging.SixLabors.PixelFormats
{
    internal enum PixelAlphaCompositionMode
    {
        SrcOver,
        Src,
        SrcAtop,
        SrcIn,
        SrcOut,
        Dest,
        DestAtop,
        DestOver,
        DestIn,
        DestOut,
        Clear,
        Xor,
    }
}
