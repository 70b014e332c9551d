/*
 * Drawing enums for dash caps, fill modes, font styling, line joins, matrix order, pen alignment
 * and pen styles. All except MatrixOrderEx carry CLSCompliant(true), and FontDecoration and
 * FontStyleEx are bit flags.
 */
using System;

namespace GrapeCity.QuaveRen.Drawing
{
    [CLSCompliant(true)]
    public enum DashCap
    {
        /// <summary>
        /// The values are explicit and skip 1, so a cast from an integer cannot assume the members
        /// are consecutive.
        /// </summary>
        Flat = 0,
        Round = 2,
        Triangle = 3
    }

    [CLSCompliant(true)]
    public enum FillModeEx
    {
        Alternate,
        Winding
    }

    [Flags]
    [CLSCompliant(true)]
    public enum FontDecoration : byte
    {
        None = 0,
        Linethrough = 1,
        Underline = 2,
        Overline = 4
    }

    [CLSCompliant(true)]
    public enum FontStyle : byte
    {
        Normal = 0,
        /// <summary>
        /// Obsolete with true makes any use of Bold, Underline or Strikeout a build error, which
        /// leaves only Normal and Italic usable.
        /// </summary>
        [Obsolete("Use FontWeight instead", true)]
        Bold = 1,
        Italic = 2,
        [Obsolete("Use FontDecoration instead", true)]
        Underline = 4,
        [Obsolete("Use FontDecoration instead", true)]
        Strikeout = 8
    }

    [Flags]
    [CLSCompliant(true)]
    public enum FontStyleEx
    {
        Regular = 0,
        Bold = 1,
        Italic = 2,
        Underline = 4,
        Strikeout = 8
    }

    [CLSCompliant(true)]
    public enum LineJoin
    {
        Miter,
        Bevel,
        Round,
        MiterClipped
    }

    public enum MatrixOrderEx
    {
        Prepend,
        Append
    }

    [CLSCompliant(true)]
    public enum PenAlignment
    {
        Center = 0,
        Inset = 1,
        /// <summary>
        /// Outset, Left and Right carry Obsolete without true, so naming them raises only a
        /// warning.
        /// </summary>
        [Obsolete("Not implemented")]
        Outset = 2,
        [Obsolete("Not implemented")]
        Left = 3,
        [Obsolete("Not implemented")]
        Right = 4
    }

    [CLSCompliant(true)]
    public enum PenStyleEx
    {
        Solid,
        Dash,
        Dot,
        DashDot,
        DashDotDot,
        Custom
    }
}
