using System;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi
{
    /// <summary>
    /// The values are distinct bits, so a horizontal and a vertical direction can be combined.
    /// </summary>
    [Flags]
    internal enum GradientDirection
    {
        Left  = 1,
        Right = 2,
        Up    = 4,
        Down  = 8,
    }


    /// <summary>
    /// Represents the mode of the hatch drawing.
    /// </summary>
    internal enum HatchStyle
    {
        /// <summary>
        /// Specifies horizontal hatching.
        /// </summary>
        Horizontal              = GraphicsConst.HS_HORIZONTAL,
        /// <summary>
        /// Specifies vertical hatching.
        /// </summary>
        Vertical                = GraphicsConst.HS_VERTICAL,
        /// <summary>
        /// Specifies forward diagonal hatching.
        /// </summary>
        ForwardDiagonal         = GraphicsConst.HS_FDIAGONAL,
        /// <summary>
        /// Specifies backward diagonal hatching.
        /// </summary>
        BackwardDiagonal        = GraphicsConst.HS_BDIAGONAL,
        /// <summary>
        /// Specifies cross hatching.
        /// </summary>
        Cross                   = GraphicsConst.HS_CROSS,
        /// <summary>
        /// Specifies diagonal cross hatching.
        /// </summary>
        DiagonalCross           = GraphicsConst.HS_DIAGCROSS,
    }

    /// <summary>
    /// The values are GDI PS_* pen styles. Because the type is serializable, the numbers must stay
    /// stable.
    /// </summary>
    [Serializable]
    internal enum DashStyle
    {
        Dash = GraphicsConst.PS_DASH,
        Dot = GraphicsConst.PS_DOT,
        DashDot = GraphicsConst.PS_DASHDOT,
        DashDotDot = GraphicsConst.PS_DASHDOTDOT,
    }

    /// <summary>
    /// Serializable, so the numeric values are persisted and must not change.
    /// </summary>
    [Serializable]
    internal enum DashCap
    {
        Round = 0,
        Flat = 1,
        Square = 2,
    }

    /// <summary>
    /// Serializable, so the numeric values are persisted and must not change.
    /// </summary>
    [Serializable]
    internal enum LineJoin
    {
        Bevel = 0,
        Miter = 1,
        Round = 2,
    }
}
