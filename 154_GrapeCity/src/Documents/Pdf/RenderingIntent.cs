// RenderingIntent.cs

namespace GrapeCity.Documents.Pdf
{
    /// <summary>
    /// The four PDF color rendering intents; AbsoluteColorimetric has value 0.
    /// </summary>
    internal enum RenderingIntent
    {
        AbsoluteColorimetric,
        RelativeColorimetric,
        Saturation,
        Perceptual,
    }
}
