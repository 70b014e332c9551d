/*
 * Rate-distortion optimization levels, from none up to trellis for all.
 */
namespace GrapeCity.Documents.Imaging.SixLabors.Formats.Webp.Lossy
{
    internal enum Vp8RdLevel
    {
        RdOptNone,
        RdOptBasic,
        RdOptTrellis,
        RdOptTrellisAll,
    }
}
