using System;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders
{
    /// <summary>
    /// The state a component is drawn in. Renders cast it to Themes.ThemeState, so the two enums
    /// share their values.
    /// </summary>
    [Flags]
    internal enum ComponentState
    {
        Normal = 0,
        Hot = 1,
        Pressed = 2,
        Disabled = 4,
        Hover = 8,
        // ThemeState's bit: the renders cast the state to it.
        Focused = 16,
        // The names 151's element controls give the same states.
        Normal2 = Normal,
        Pressed2 = Pressed,
        Inactive = Disabled,
        Over = Hot,
        Highlight = Hot,
        Highlighted = Hot,
    }

    /// <summary>How text is drawn: flat, or sunk or raised by a light and a shadow copy.</summary>
    [Serializable]
    internal enum TextEffect
    {
        Flat,
        Inset,
        Raised,
        InsetLite,
        RaisedLite,
    }

    /// <summary>Where rotated text sits on its line.</summary>
    internal enum TextAdjustment
    {
        Near,
    }

    /// <summary>How the lines of rotated text are spread.</summary>
    internal enum LineAdjustment
    {
        None,
    }

    /// <summary>Whether trailing spaces count when rotated text is measured.</summary>
    internal enum MeasureTrailingSpace
    {
        None,
    }

    /// <summary>The style of a drawn line.</summary>
    internal enum LineStyle
    {
        None,
        Single,
        Double,
        Thick,
        Inset,
        Raised,
        Hatch,
        Wave,
        ZigZag,
    }

    /// <summary>The dash pattern of a drawn line; Hair is a line of alternate pixels.</summary>
    internal enum LineDash
    {
        Solid,
        Dotted,
        Dashed,
        DashDot,
        DashDotDot,
        Hair,
        /// <summary>No dash pattern of its own (the line style's samples for None, Double, Hatch, Wave, ZigZag): drawn solid.</summary>
        Custom,
    }

    /// <summary>How the end of a line meets a crossing line.</summary>
    internal enum CrossStyle
    {
        Untouched,
    }

    /// <summary>The direction of a header's sort arrow; the header render casts it to Themes.ThemeDirection.</summary>
    internal enum HeaderDirection
    {
        Down = (int)Themes.ThemeDirection.Down,
    }

    /// <summary>The orientation of a scroll bar; the render casts it to Themes.ThemeOrientation.</summary>
    internal enum ScrollBarOrientation
    {
        Horizontal = Themes.ThemeOrientation.Horizontal,
        Vertical = Themes.ThemeOrientation.Vertical,
    }

    /// <summary>How the two buttons of a spin are placed.</summary>
    internal enum SpinOrientation
    {
        Vertical,
        Horizontal,
        // 151's spin button names Vertical so.
        Vertical2 = Vertical,
    }

    /// <summary>The direction in which a progress bar fills.</summary>
    internal enum ProgressBarFillDirection
    {
        LeftToRight,
        RightToLeft,
        BottomToTop,
        TopToBottom,
        DownToUp,
        UpToDown,
    }

    /// <summary>How an image is fitted into its rectangle; Shrink and Scale combine.</summary>
    [Flags]
    internal enum ImageSizeMode
    {
        Normal = 0,
        Stretch = 1,
        Shrink = 2,
        Scale = 4,
    }

    /// <summary>The colours of a range of text.</summary>
    internal interface IColorInfoProvider
    {
        IColorInfoEnumerator QueryColorInfo(int start, int length, System.Drawing.Color foreColor);
    }

    /// <summary>Walks the colour runs of a text.</summary>
    internal interface IColorInfoEnumerator : System.Collections.Generic.IEnumerator<TextColorInfo>
    {
    }
}

namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes
{
    /// <summary>The state a theme element is drawn in; the same values as Renders.ComponentState.</summary>
    [Flags]
    internal enum ThemeState
    {
        Normal = 0,
        Hot = 1,
        Pressed = 2,
        Disabled = 4,
        Hover = 8,
        Focused = 16,
    }

    /// <summary>The direction of a themed arrow; the members have the names and order of SymbolDirection.</summary>
    internal enum ThemeDirection
    {
        Left,
        Up,
        Right,
        Down,
    }

    internal enum ThemeOrientation
    {
        Horizontal,
        Vertical,
    }
}
