/*
 * Text rendering flags; None is zero and Autoshrink is bit 0x1.
 */
using System;

namespace GrapeCity.QuaveRen.Document.Section
{
    [Flags]
    public enum TextRenderHint
    {
        None = 0,
        Autoshrink = 0x1
    }
}
