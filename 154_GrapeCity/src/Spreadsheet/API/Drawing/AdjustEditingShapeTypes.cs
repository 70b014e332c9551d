using System;

namespace GrapeCity.Spreadsheet.API.Drawing
{
    /// <summary>
    /// What an edit-points drag moves (bits, tested with &amp;): the node itself, its first or second control
    /// point, and how the node's controls follow (smooth, straight, corner).
    /// </summary>
    [Flags]
    public enum AdjustEditingShapeTypes
    {
        AdjustNode = 1,
        Adjust1stControl = 2,
        Adjust2ndControl = 4,
        SmoothAdjust = 8,
        StraightAdjust = 16,
        CornerAdjust = 32,
    }
}
