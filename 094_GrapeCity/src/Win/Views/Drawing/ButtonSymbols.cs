/*
 * Packs a glyph into one value: the shape sits in the low bits (0x00–0x0A), NoFill is 0x80 and the
 * direction is in bits 8–9. For example, Down | ArrowUnderline is 0x301, and Left equals Arrow at
 * zero.
 */
using System;

namespace GrapeCity.Win.Views.Drawing
{
    [Flags]
    [Serializable]
    internal enum ButtonSymbols
    {
        Arrow = 0x00,
        ArrowUnderline = 0x01,
        ArrowDoubleUnderline = 0x02,
        ArrowThickUnderline = 0x03,
        ArrowOverline = 0x04,
        ArrowDoubleOverline = 0x05,
        ArrowThickOverline = 0x06,
        DoubleArrow = 0x07,
        Dot = 0x08,
        ZoomIn = 0x09,
        ZoomOut = 0x0A,
        Left = 0x00,
        Up = 0x100,
        Right = 0x200,
        Down = 0x300,
        NoFill = 0x80,
    }
}
