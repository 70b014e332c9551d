using System;

namespace GrapeCity.Documents.Imaging.Exif
{
    /// <summary>
    /// Represents the flash firing status.
    /// </summary>
    [Flags]
    internal enum ExifFlashFlags
    {
        /// <summary>
        /// Flash did not fire.
        /// </summary>
        NoFlash = 0x0,

        /// <summary>
        /// Flash fired.
        /// </summary>
        FlashFired = 0x1,

        /// <summary>
        /// Strobe return light detected.
        /// </summary>
        ReturnLightDetected = 0x2,

        /// <summary>
        /// Strobe return light not detected.
        /// </summary>
        ReturnDetectionSupported = 0x4,

        /// <summary>
        /// Compulsory Flash mode.
        /// </summary>
        CompulsoryFlashFiring = 0x8,

        /// <summary>
        /// Compulsory Flash Suppress.
        /// </summary>
        CompulsoryFlashSuppression = 0x10,

        /// <summary>
        /// Auto mode.
        /// </summary>
        AutoMode = 0x18,

        /// <summary>
        /// No flash function.
        /// </summary>
        NoFlashFunction = 0x20,

        /// <summary>
        /// Red eye reduction.
        /// </summary>
        RedEyeReduction = 0x40,
    }
}
