/*
 * Bit flags for laying out text, held in a 64-bit long so that options above bit 31 fit beside the
 * low ones. Members equal to 0 (Default, Left, Top, GlyphOverhangPadding) name the absence of
 * bits, so left and top alignment come from leaving the horizontal and vertical bits clear. For
 * example, HorizontalCenter | VerticalCenter | SingleLine is 1 | 4 | 32 = 37.
 */
using System;
using System.ComponentModel;

namespace GrapeCity.Native
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Flags]
    public enum TextFormatFlags : long  
    {
            Bottom = 8 ,
            EndEllipsis = 32768,
            ExpandTabs = 64,
            ExternalLeading = 512,
            Default = 0 ,
            HidePrefix = 1048576,
            HorizontalCenter = 1 ,
            Internal = 4096,
            Left = 0 ,
            ModifyString = 65536,
            NoClipping = 256,
            NoPrefix = 2048,
            NoFullWidthCharacterBreak = 524288,
            PathEllipsis = 16384,
            PrefixOnly = 2097152,
            Right = 2 ,
            RightToLeft = 131072,
            SingleLine = 32 ,
            TextBoxControl = 8192,
            Top = 0 ,
            VerticalCenter = 4 ,
            WordBreak = 16 ,
            WordEllipsis = 262144 ,
            PreserveGraphicsClipping = 16777216,
            PreserveGraphicsTranslateTransform = 33554432 ,
            GlyphOverhangPadding = 0 ,
            NoPadding = 268435456,
            LeftAndRightPadding = 536870912,
            TabStop = 128,
            CalcRect = 1024,
            Overflow = 0x40000000,
            /// <summary>
            /// The options from here on use bits 51 through 63, beyond the int range.
            /// </summary>
            AlignLeftIfClipped = 0x8000000000000,
            Layout = 0x10000000000000,
            EastAsianVerticalText = 0x40000000000000,
            VerticalText = 0x80000000000000,
            HorizontalJustify = 0x100000000000000,
            HorizontalDistributed = 0x200000000000000,
            VerticalDistributed = 0x400000000000000,
            HorizontalFill = 0x800000000000000,
            VerticalJustify = 0x1000000000000000,
            DiagonalLine = 0x2000000000000000,
            ShrinkToFit = 0x4000000000000000,
            /// <summary>
            /// 0x8000000000000000 exceeds long.MaxValue, so the unchecked cast stores the sign bit
            /// and this member is negative.
            /// </summary>
            HashIfMissingHorizontal = unchecked((long)0x8000000000000000),
            /// <summary>
            /// A value with none of these bits set is left-aligned, since Left is 0.
            /// </summary>
            HorizontalMask = HorizontalCenter | Right | HorizontalFill | HorizontalJustify | HorizontalDistributed,
            VerticalMask = Bottom | VerticalCenter | VerticalJustify | VerticalDistributed,
            SingleLineDisable = HorizontalJustify | HorizontalDistributed | VerticalDistributed | VerticalJustify,
        }
}
