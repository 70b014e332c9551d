/*
 * Flags for tool panel buttons; All is 0x3F, the OR of the six values 1 through 0x20.
 */
using System;

namespace GrapeCity.QuaveRen.Design
{
    [Flags]
    public enum ToolPanelButton
    {
        None = 0,
        All = 0x3F,
        DimensionLines = 1,
        GridMode = 2,
        SnapGrid = 4,
        SnapLines = 8,
        MouseMode = 0x10,
        ZoomSlider = 0x20
    }
}
