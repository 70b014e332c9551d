/*
 * Sound data formats: Auto as the default, then WAV and AIFF.
 */
namespace GrapeCity.Documents.Pdf
{
    internal enum AudioFormat
    {
        Auto,
        Wav,
        Aiff,
    }
}
