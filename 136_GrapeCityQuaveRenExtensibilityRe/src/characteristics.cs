/*
 * Flag set for text box characteristics; each member is a power of two so they combine, and None
 * is zero.
 */
using System;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    [Flags]
    public enum Characteristics
    {
        None = 0,
        HasDelayedContent = 1,
        IsCumulative = 2
    }
}
