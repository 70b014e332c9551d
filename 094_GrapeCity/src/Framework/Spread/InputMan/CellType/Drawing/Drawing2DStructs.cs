using System;
using Gdi = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing
{
    /// <summary>
    /// Horizontal alignment modes.
    /// </summary>
    [Serializable]
    internal enum HorizontalAlignment
    {
        /// <summary>
        /// Align to the left.
        /// </summary>
        Left = 0,
        /// <summary>
        /// Align to the right.
        /// </summary>
        Right = 1,
        /// <summary>
        /// Align to the center.
        /// </summary>
        Center = 2,
    }

    /// <summary>
    /// Vertical alignment modes.
    /// </summary>
    [Serializable]
    internal enum VerticalAlignment
    {
        /// <summary>
        /// Align to the top.
        /// </summary>
        Top = 0,
        /// <summary>
        /// Align to the bottom.
        /// </summary>
        Bottom = 1,
        /// <summary>
        /// Align to the middle.
        /// </summary>
        Middle = 2,
    }

    /// <summary>
    /// Attach alignment modes.
    /// </summary>
    [Serializable]
    internal enum AttachAlignment
    {
        /// <summary>
        /// Align to the left side.
        /// </summary>
        Left = 256,
        /// <summary>
        /// Align to the left side, at the top.
        /// </summary>
        LeftTop = 257,
        /// <summary>
        /// Align to the left side, at the middle.
        /// </summary>
        LeftMiddle = 258,
        /// <summary>
        /// Align to the left side, at the bottom.
        /// </summary>
        LeftBottom = 259,
        /// <summary>
        /// Align to the top side.
        /// </summary>
        Top = 0,
        /// <summary>
        /// Align to the top side, at the left.
        /// </summary>
        TopLeft = 1,
        /// <summary>
        /// Align to the top side, at the center.
        /// </summary>
        TopCenter = 2,
        /// <summary>
        /// Align to the top side, at the right.
        /// </summary>
        TopRight = 3,
        /// <summary>
        /// Align to the right side.
        /// </summary>
        Right = 512,
        /// <summary>
        /// Align to the right side, at the top.
        /// </summary>
        RightTop = 513,
        /// <summary>
        /// Align to the right side, at the middle.
        /// </summary>
        RightMiddle = 514,
        /// <summary>
        /// Align to the right side, at the bottom.
        /// </summary>
        RightBottom = 515,
        /// <summary>
        /// Align to the bottom side.
        /// </summary>
        Bottom = 1024,
        /// <summary>
        /// Align to the bottom side, at the left.
        /// </summary>
        BottomLeft = 1025,
        /// <summary>
        /// Align to the bottom side, at the center.
        /// </summary>
        BottomCenter = 1026,
        /// <summary>
        /// Align to the bottom side, at the right.
        /// </summary>
        BottomRight = 1027,
    }

    /// <summary>
    /// Graphics library kinds.
    /// </summary>
    internal enum GraphicsType
    {
        /// <summary>
        /// Use GDI+.
        /// </summary>
        Gdiplus = 0,
        /// <summary>
        /// Use GDI.
        /// </summary>
        Gdi = 1,
    }
}
