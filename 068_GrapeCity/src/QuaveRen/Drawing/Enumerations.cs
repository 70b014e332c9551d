using System;
using System.Drawing;

namespace GrapeCity.QuaveRen.Drawing
{
    [CLSCompliant(true)]
    public enum FillModeEx
    {
        /// <summary>
        /// Tied to the System.Drawing FillMode values, so a cast between the two keeps the meaning.
        /// </summary>
        Alternate = (int)System.Drawing.Drawing2D.FillMode.Alternate,
        Winding = (int)System.Drawing.Drawing2D.FillMode.Winding,
    }

    [CLSCompliant(true)]
    [Flags]
    public enum FontDecoration : byte
    {
        None = 0,
        Linethrough = 1,
        Underline = 2,
        Overline = 4,
    }

    /// <summary>
    /// Specifies style information applied to text.
    /// Is a subset of internal FontStyle.
    /// </summary>
    [CLSCompliant(true)]
    public enum FontStyle : byte
    {
        /// <summary>
        /// Normal text.
        /// </summary>
        Normal = 0,
        /// <summary>
        /// Italic text.
        /// </summary>
        Italic = (byte)System.Drawing.FontStyle.Italic
    }

    [CLSCompliant(true)]
    [Flags]
    public enum FontStyleEx : int
    {
        /// <summary>
        /// Bit values equal those of System.Drawing.FontStyle, so a direct cast keeps each style.
        /// </summary>
        Regular = 0,
        Bold = 0x01,
        Italic = 0x02,
        Underline = 0x04,
        Strikeout = 0x08,
    }

    /// <summary>
    /// Values 0, 2 and 3 mirror System.Drawing.Drawing2D.DashCap; 1 is skipped.
    /// </summary>
    [CLSCompliant(true)]
    public enum DashCap
    {
        Flat = 0,
        Round = 2,
        Triangle = 3,
    }
}
