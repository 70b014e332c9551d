/*
 * Single-bit flags 1, 2 and 4, with no zero member, so the default value matches none of them.
 */
using System;

namespace GrapeCity.Win.Views
{
    [Flags]
    internal enum SideButtonInnerPosition
    {
        First = 1,
        Middle = 2,
        Last = 4,
    }
}
