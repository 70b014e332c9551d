namespace GrapeCity.Documents.Imaging.Exif
{
    /// <summary>
    /// Represents the type of light source.
    /// </summary>
    internal enum ExifLightSource
    {
        /// <summary>
        /// Unknown light source.
        /// </summary>
        NotDefined = 0x0,

        /// <summary>
        /// Daylight.
        /// </summary>
        Daylight = 0x1,

        /// <summary>
        /// Fluorescent light.
        /// </summary>
        Fluorescent = 0x2,

        /// <summary>
        /// Tungsten light.
        /// </summary>
        Tungsten = 0x3,

        /// <summary>
        /// Flash light.
        /// </summary>
        Flash = 0x4,

        /// <summary>
        /// Fine weather.
        /// </summary>
        FineWeather = 0x5,

        /// <summary>
        /// Cloudy weather.
        /// </summary>
        CloudyWeather = 0x6,

        /// <summary>
        /// Shade.
        /// </summary>
        Shade = 0x7,

        /// <summary>
        /// Daylight fluorescent lamp (D 5700 - 7100K).
        /// </summary>
        DaylightFluorescent = 0x8,

        /// <summary>
        /// Day white fluorescent lamp (N 4600 - 5400K).
        /// </summary>
        DayWhiteFluorescent = 0x9,

        /// <summary>
        /// Cool white fluorescent lamp (W 3900 - 4500K).
        /// </summary>
        CoolWhiteFluorescent = 0xa,

        /// <summary>
        /// White fluorescent lamp (WW 3200 - 3700K).
        /// </summary>
        WhiteFluorescent = 0xb,

        /// <summary>
        /// Warm, white fluorescent lamp.
        /// </summary>
        WarmWhiteFluorescent = 0xc,

        /// <summary>
        /// Standard light A.
        /// </summary>
        StandardLightA = 0xd,

        /// <summary>
        /// Standard light B.
        /// </summary>
        StandardLightB = 0xe,

        /// <summary>
        /// Standard light C.
        /// </summary>
        StandardLightC = 0xf,

        /// <summary>
        /// DCL 5.5.
        /// </summary>
        D55 = 0x10,

        /// <summary>
        /// DCL 6.5.
        /// </summary>
        D65 = 0x11,

        /// <summary>
        /// DCL 7.5.
        /// </summary>
        D75 = 0x12,

        /// <summary>
        /// DCL 5.0.
        /// </summary>
        D50 = 0x13,

        /// <summary>
        /// ISO studio tungsten.
        /// </summary>
        ISOStudioTungsten = 0x14,

        /// <summary>
        /// Other light source.
        /// </summary>
        OtherLightSource = 0x15,
        /// <summary>
        /// Unknown is implicitly 0x16, one past OtherLightSource, so it lies outside the listed
        /// values and stands for any unrecognized light source. Adding a member before it changes
        /// its value.
        /// </summary>
        Unknown,
    }
}
