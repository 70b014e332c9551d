/*
 * Tab looks marked as flags; Buttons is 3, the same bits as Default combined with VisualStudio.
 */
using System;

namespace GrapeCity.QuaveRen.Design
{
    [Flags]
    internal enum TabStyle
    {
        None = 0,
        Default = 1,
        VisualStudio = 2,
        Buttons = 3
    }
}
