using System;

namespace GrapeCity.Documents.Drawing
{
    /// <summary>
    /// Flags that describe, what sides of frame are available.
    /// </summary>
    [Flags]
    internal enum FrameBorders
    {
        /// <summary>
        /// No sides are available.
        /// </summary>
        None = 0,

        /// <summary>
        /// Top border side.
        /// </summary>
        TopBorder = 1,

        /// <summary>
        /// Bottom border side.
        /// </summary>
        BottomBorder = 2,

        /// <summary>
        /// Left border side.
        /// </summary>
        LeftBorder = 4,

        /// <summary>
        /// Right border side.
        /// </summary>
        RightBorder = 8,

        /// <summary>
        /// All four border sides.
        /// </summary>
        AllBorders = 15, // TopBorder | BottomBorder | LeftBorder | RightBorder

        /// <summary>
        /// Main diagonal side.
        /// </summary>
        MainDiagonal = 16,

        /// <summary>
        /// Anti-diagonal side.
        /// </summary>
        AntiDiagonal = 32,

        /// <summary>
        /// Middle horizontal side.
        /// </summary>
        MiddleHorizontal = 64,

        /// <summary>
        /// Middle vertical side.
        /// </summary>
        MiddleVertical = 128
    }
}
