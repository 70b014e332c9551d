/*
 * Filters a single alpha byte into a new alpha byte for transparency masking.
 */
using System.ComponentModel;

namespace GrapeCity.Documents.Drawing
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface IGcTransparencyMaskFilter
    {
        byte FilterAlphaValue(byte alpha);
    }
}
