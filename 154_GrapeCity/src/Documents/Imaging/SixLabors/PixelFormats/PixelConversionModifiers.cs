using System;

namespace GrapeCity.Documents.Imaging.SixLabors.PixelFormats
{
    /// <summary>
    /// Flags combine, so Scale | Premultiply | SRgbCompand = 7 turns all three on.
    /// </summary>
    [Flags]
    internal enum PixelConversionModifiers
    {
        /// <summary>
        /// None is 0, and HasFlag(None) is true for every value, so test for None with == instead.
        /// </summary>
        None = 0,

        /// <summary>
        /// Scale corresponds to the 'Auto-Scale' Descendancy section in the colour conversions topic.
        /// It means if source has larger dynamic range, then don't clip channel values but scale down.
        /// If destination has larger dynamic range, then don't clip channel values but scale up.
        /// </summary>
        Scale = 1 << 0,

        /// <summary>
        /// Premultiply corresponds to the premultiplication descendancy section in the colour conversions topic.
        /// It means that color information is premultiplied by alpha and stored as such. This increases the overall
        /// color range in the presence of alpha.
        /// </summary>
        Premultiply = 1 << 1,

        /// <summary>
        /// SRgbCompand makes gamma corrections using pow(x, 2.2) and pow(x, 1/2.2). We call this companding and
        /// decompanding. Sometimes we want to avoid this when we use colour space as container.
        /// </summary>
        SRgbCompand = 1 << 2,
    }
}
