/*
 * VP8 loop filter kinds: None (value 0), Simple or Complex.
 */
namespace GrapeCity.Documents.Imaging.SixLabors.Formats.Webp.Lossy
{
    internal enum LoopFilter
    {
        None,
        Simple,
        Complex,
    }
}
