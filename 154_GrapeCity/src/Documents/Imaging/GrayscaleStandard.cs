namespace GrapeCity.Documents.Imaging
{
    /// <summary>
    /// Standard used for image grayscale conversion.
    /// <list type="table">
    /// <listheader>
    /// <term>Value</term>
    /// <description>Description</description>
    /// </listheader>
    /// <item>
    /// <term>BT601</term>
    /// <description>ITU-R BT.601 standard. This standard is used for standard-definition TV content (SDTV).</description>
    /// </item>
    /// <item>
    /// <term>BT709</term>
    /// <description>ITU-R BT.709 standard. The standard is used for most HDTV content.</description>
    /// </item>
    /// <item>
    /// <term>BT2100</term>
    /// <description>ITU-R BT.2100 standard. The standard is closely related to BT.709 and defines the same chromacity primaries. The standard is intended to be used for HD or UHD (HDR) content.</description>
    /// </item>
    /// </list>
    /// </summary>
    internal enum GrayscaleStandard
    {
        /// <summary>
        /// Selects the weighting of R, G and B when converting to gray.
        /// </summary>
        BT601 = 0,

        /// <summary>
        /// BT709 uses different weights than BT601, so the same image gives different gray levels.
        /// </summary>
        BT709 = 1,

        /// <summary>
        /// BT2100 shares its primaries with BT709.
        /// </summary>
        BT2100 = 2,
    }
}
