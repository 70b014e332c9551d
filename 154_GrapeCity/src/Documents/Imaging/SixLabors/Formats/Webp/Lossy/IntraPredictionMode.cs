/*
 * The four VP8 intra prediction modes: DC, TrueMotion, vertical and horizontal.
 */
namespace GrapeCity.Documents.Imaging.SixLabors.Formats.Webp.Lossy
{
    internal enum IntraPredictionMode
    {
        DcPrediction,
        TrueMotion,
        VPrediction,
        HPrediction,
    }
}
