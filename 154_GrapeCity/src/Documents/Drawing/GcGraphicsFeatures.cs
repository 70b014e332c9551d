/*
 * Bit flags for graphics capabilities; each member after None is one distinct bit, so several can
 * be combined with bitwise OR.
 */
using System;
using System.ComponentModel;

namespace GrapeCity.Documents.Drawing
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Flags]
    public enum GcGraphicsFeatures
    {
        None = 0,
        SupportsTransparencyGroups = 1 << 0,
        SupportsTransparencyLayers = 1 << 1,
        Vector = 1 << 2,
        SupportsBlendMode = 1 << 3,
        UsePatternInPdfTilling = 1 << 4,
    }
}
