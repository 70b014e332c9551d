/*
 * Named bit masks over a 32-bit uint: single bits 0 to 31, the low 24 bits together, and multi-bit
 * masks named by their decimal value.
 */
using System;

namespace GrapeCity.Documents.Layout
{
    [Flags]
    internal enum ParamFlags : uint
    {
        None = 0,
        Bit0 = 1u << 0,
        Bit1 = 1u << 1,
        Bit2 = 1u << 2,
        Bit3 = 1u << 3,
        Bit4 = 1u << 4,
        Bit5 = 1u << 5,
        Bit6 = 1u << 6,
        Bit7 = 1u << 7,
        Bit8 = 1u << 8,
        Bit9 = 1u << 9,
        Bit10 = 1u << 10,
        Bit11 = 1u << 11,
        Bit12 = 1u << 12,
        Bit13 = 1u << 13,
        Bit14 = 1u << 14,
        Bit15 = 1u << 15,
        Bit16 = 1u << 16,
        Bit17 = 1u << 17,
        Bit18 = 1u << 18,
        Bit19 = 1u << 19,
        Bit20 = 1u << 20,
        Bit21 = 1u << 21,
        Bit22 = 1u << 22,
        Bit23 = 1u << 23,
        /// <summary>
        /// 0x00FFFFFF covers bits 0 to 23, decimal 16777215.
        /// </summary>
        AllLow24Bits = 0x00FFFFFF,
        Bit24 = 1u << 24,
        Bit25 = 1u << 25,
        Bit26 = 1u << 26,
        Bit27 = 1u << 27,
        Bit28 = 1u << 28,
        Bit29 = 1u << 29,
        Bit30 = 1u << 30,
        /// <summary>
        /// Needs the uint base: 1u &lt;&lt; 31 is 0x80000000, which does not fit in int.
        /// </summary>
        Bit31 = 1u << 31,
        /// <summary>
        /// Each MaskN equals N; for example, Mask12 is 0x0C (bits 2 and 3), and Mask52 is 0x34
        /// (bits 2, 4 and 5).
        /// </summary>
        Mask12 = 0x0000000C,
        Mask48 = 0x00000030,
        Mask192 = 0x000000C0,
        Mask52 = 0x00000034,
        Mask200 = 0x000000C8,
        Mask252 = 0x000000FC,
        Mask260 = 0x00000104,
        Mask520 = 0x00000208,
        Mask258 = 0x00000102,
        Mask514 = 0x00000202,
        Mask6144 = 0x00001800,
        Mask49152 = 0x0000C000,
        Mask393216 = 0x00060000,
        Mask3145728 = 0x00300000,
        Mask7168 = 0x00001C00,
        Mask57344 = 0x0000E000,
        Mask458752 = 0x00070000,
        Mask3670016 = 0x00380000,
        Mask4258816 = 0x0040FC00,
        Mask12517376 = 0x00BF0000,
        /// <summary>
        /// 0xC9270F sets bits 0 to 3, 8, 9, 10, 13, 16, 19, 22 and 23.
        /// </summary>
        Mask13182735 = 0x00C9270F,
        Mask3221225472 = 0xC0000000,
    }
}
