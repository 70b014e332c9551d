/*
 * Ruler flags; the implicit values 0, 1 and 2 make Horizonal | Vertical equal 3.
 */
namespace VelneNo.Editor
{
    using System;

    [Flags]
    internal enum EditRulers
    {
        None,
        Horizonal,
        Vertical
    }
}
