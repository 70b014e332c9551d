/*
 * Combinable layout aids; None is 0, so SnapGrid combined with SnapLines gives 3.
 */
using System;

namespace GrapeCity.QuaveRen.Design
{
    [Flags]
    public enum LayoutMode
    {
        None = 0,
        SnapGrid = 1,
        SnapLines = 2,
        DimHelperLines = 4
    }
}
