using System.ComponentModel;

namespace GrapeCity.Documents.Drawing
{
    /// <summary>
    /// Alpha uses the group's alpha channel directly. Luminocity derives alpha from the color
    /// channels, so a fully gray color gives zero: (max - min) is 0 when R, G and B are equal.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public enum TransparencyMaskType
    {
        /// <summary>
        /// Indicates that all channels (Red, Green, Blue and Alpha) are used in transparency mask computations,
        /// and Alpha channel is the functional equivalent of Alpha-Mask transparency mask.
        /// </summary>
        Alpha,

        /// <summary>
        /// Indicates that only Alpha channel is used in transparency mask computations,
        /// and final Alpha channel of the resulting mask is computed from the Luminocity of Red, Green, and Blue channels of the group color buffer,
        /// and equals to (max(R,G,B) - min(R,G,B)) * A.
        /// </summary>
        Luminocity,
        // Other names of the members above, as their callers write them.
        Luminosity = Luminocity,
    }
}
