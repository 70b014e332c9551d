/*
 * Public and internal layout, image, text and gradient settings, plus small interfaces through
 * which an implementer supplies a brush, hosts a WinForms control, handles a mnemonic or gives
 * tooltip text. The enums hold no logic and the interfaces declare only members, so all behaviour
 * lives in the implementers.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Framework
{
    public enum Alignment : byte
    {
        NotSet = 0,
        // the name the layout panels (StackPanel, ParagraphElement) compare with: not set
        Default = NotSet,
        Near = 1,
        Far = 2,
        Center = 3,
        Spread = 4,
    }

    public enum AutoSizeElement : int
    {
        None = 0,
        Width = 1,
        Height = 2,
        Both = 3,
    }

    /// <summary>
    /// Categories 0 to 12 are plain values, not bits; only FullWidth (32768) is a separate bit. A
    /// full-width digit is therefore Numeric | FullWidth = 32770, and value &amp; ~FullWidth gives
    /// the category back.
    /// </summary>
    [Serializable]
    [Flags]
    internal enum CharType : int
    {
        OtherChar = 0,
        Control = 1,
        Numeric = 2,
        MathSymbol = 3,
        Symbol = 4,
        Punctuation = 5,
        Space = 6,
        UpperCase = 7,
        LowerCase = 8,
        Katakana = 9,
        Hiragana = 10,
        FarEastPunctation = 11,
        Hangul = 12,
        FullWidth = 32768,
    }

    internal enum DropDownAlignment : int
    {
        Default = 0,
        Left = 1,
        Center = 2,
        Right = 3,
    }

    public enum GradientMode : byte
    {
        None = 0,
        Horizontal = 1,
        Vertical = 2,
        DiagonalDown = 3,
        DiagonalUp = 4,
        Radial = 5,
    }

    public interface IBrushProvider
    {
        bool DisposeBrushAfterUse { get; }
        Brush GetBrush(Rectangle brushRect);
        Color GetBrushColor();
    }

    internal interface IControlHostElement
    {
        Control Control { get; }
        void UpdateControlBounds();
    }

    public interface IMnemonicElement
    {
        bool HandleMnemonic();
    }

    internal interface IToolTipElement
    {
        string ToolTipText { get; }
    }

    /// <summary>
    /// Values run row by row, so value % 3 gives the column (0 left, 1 centre, 2 right) and value /
    /// 3 gives the row (0 top, 1 centre, 2 bottom). For example, RightCenter is 5, which is column
    /// 2, row 1.
    /// </summary>
    public enum ImageAlignment : byte
    {
        LeftTop = 0,
        CenterTop = 1,
        RightTop = 2,
        LeftCenter = 3,
        CenterCenter = 4,
        RightCenter = 5,
        LeftBottom = 6,
        CenterBottom = 7,
        RightBottom = 8,
    }

    public enum ImageScaling : byte
    {
        Clip = 0,
        Stretch = 1,
        Scale = 2,
        Tile = 3,
        TileStretch = 4,
        TileStretchHorizontal = 5,
        TileStretchVertical = 6,
        Hide = 7,
    }

    internal enum ShowAsMonochrome : int
    {
        Never = 0,
        Always = 1,
        Auto = 2,
    }

    internal enum Stretch : int
    {
        None = 0,
        Fill = 1,
        Uniform = 2,
    }

    [Flags]
    public enum StyleFlags : byte
    {
        None = 0,
        PageBreakBefore = 1,
        PageBreakAfter = 2,
    }

    /// <summary>
    /// Each effect has an on bit and an off bit, so Default (0) sets neither. For example,
    /// Underline | NoStrikeout is 4 | 2 = 6.
    /// </summary>
    [Flags]
    public enum TextDecoration : int
    {
        Default = 0,
        Strikeout = 1,
        NoStrikeout = 2,
        Underline = 4,
        NoUnderline = 8,
    }

    public enum TextDirection : byte
    {
        Normal = 0,
        // the name ParagraphElement compares with: text not turned
        Horizontal = Normal,
        Up = 1,
        Down = 2,
    }
}
