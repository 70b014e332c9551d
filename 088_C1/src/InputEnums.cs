/*
 * Global-namespace enums and one struct for input editors, covering spin, calendar, selection,
 * edit, scroll, paste, drag, layout and formatting options. Every enum has a member at 0, so a
 * default or unset field takes that member. EditorFeatures, ClipboardFormat, ExportOptions and
 * ClipboardOptions are [Flags] types that combine by bitwise OR; the rest are plain choices.
 */
using System;

internal enum SpinDirection : int
{
    Unspecified = 0,
    Up = 1,
    Down = 2,
}

internal enum CalendarView : int
{
    Day = 0,
    Month = 1,
    Year = 2,
    Decade = 3,
    Century = 4,
    Era = 5,
}

internal enum TextCase : int
{
    Unchanged = 0,
    Upper = 1,
    Lower = 2,
    Title = 3,
}

internal enum ClickMode : int
{
    Once = 0,
    Repeat = 1,
}

internal enum OpenState : int
{
    Closed = 0,
    Open = 1,
}

internal enum CheckState2 : int
{
    Unchecked = 0,
    Checked = 1,
}

internal enum ScrollDirection : int
{
    Left = 0,
    Right = 1,
    Both = 2,
}

internal enum ValueSource : int
{
    Default = 0,
    Value = 1,
    Expression = 2,
}

internal enum ValueMode : int
{
    Unset = 0,
    Value = 1,
}

internal enum DateSegment : int
{
    Day = 0,
    Month = 1,
    Year = 2,
}

internal enum TimeSegment : int
{
    Hour = 0,
    Minute = 1,
    Second = 2,
}

internal enum NumericAlignment : int
{
    Left = 0,
    Center = 1,
    Right = 2,
}

internal enum Visibility : int
{
    Hidden = 0,
    Shown = 1,
}

internal enum ArrowKey : int
{
    Up = 0,
    Down = 1,
}

internal enum ButtonLocation : int
{
    None = 0,
    Start = 1,
    End = 2,
}

internal enum ZeroPadding : int
{
    None = 0,
    Leading = 1,
    Trailing = 2,
}

internal enum ScrollMode : int
{
    Off = 0,
    Line = 1,
    Page = 2,
    Thumb = 3,
}

/// <summary>
/// Sides are 1 to 4 and corners are 5 to 8, so value &gt;= TopLeft tells a corner from a side.
/// </summary>
internal enum ResizeEdge : int
{
    None = 0,
    Left = 1,
    Top = 2,
    Right = 3,
    Bottom = 4,
    TopLeft = 5,
    TopRight = 6,
    BottomLeft = 7,
    BottomRight = 8,
}

internal enum PasteMode : int
{
    Replace = 0,
    Insert = 1,
    Overwrite = 2,
}

/// <summary>
/// Unset is -1 rather than 0, so default(Selection) is Start, not Unset, and a field that must
/// begin unset needs an explicit initializer. First to Ninth equal their ordinals, and Last is 10.
/// </summary>
internal enum Selection : int
{
    Unset = -1,
    Start = 0,
    First = 1,
    Second = 2,
    Third = 3,
    Fourth = 4,
    Fifth = 5,
    Sixth = 6,
    Seventh = 7,
    Eighth = 8,
    Ninth = 9,
    Last = 10,
}

internal enum ValidationState : int
{
    Valid = 0,
    Invalid = 1,
    Pending = 2,
    Unknown = 3,
}

/// <summary>
/// The values skip 6, so Disabled is 7 and a cast from 6 yields an unnamed value; the range is not
/// contiguous for loops or array indexes.
/// </summary>
internal enum EditMode : int
{
    None = 0,
    Insert = 1,
    Overtype = 2,
    Select = 3,
    Readonly = 4,
    Locked = 5,
    Disabled = 7,
}

internal enum ScrollAxis : int
{
    Horizontal = 0,
    Vertical = 1,
}

internal enum MaskMode : int
{
    Off = 0,
    Partial = 1,
    Full = 2,
}

/// <summary>
/// All (63) is the OR of the six single bits 1 to 32, so All &amp; ~Numeric is 55 and keeps the
/// other five features.
/// </summary>
[Flags]
internal enum EditorFeatures : int
{
    None = 0,
    Trim = 1,
    Lowercase = 2,
    Uppercase = 4,
    Numeric = 8,
    Spaces = 16,
    Punctuation = 32,
    All = 63,
}

internal enum CompareMode : int
{
    Ordinal = 0,
    IgnoreCase = 1,
    Culture = 2,
    Invariant = 3,
}

/// <summary>
/// None is zero and the other members run 1 to 19 without gaps; they are single choices, not bits.
/// </summary>
internal enum ShortcutAction : int
{
    None = 0,
    Undo = 1,
    Redo = 2,
    Cut = 3,
    Copy = 4,
    Paste = 5,
    Delete = 6,
    SelectAll = 7,
    Find = 8,
    Replace = 9,
    Save = 10,
    Open = 11,
    New = 12,
    Print = 13,
    Bold = 14,
    Italic = 15,
    Underline = 16,
    Home = 17,
    End = 18,
    Help = 19,
}

internal enum DragMode : int
{
    None = 0,
    Move = 1,
    Copy = 2,
    Link = 3,
    Scroll = 4,
}

internal enum ButtonType2 : int
{
    Normal = 0,
    Up = 1,
    Down = 2,
    Ellipsis = 3,
    Dropdown = 4,
    Custom = 5,
}

internal enum CursorShape : int
{
    Arrow = 0,
    IBeam = 1,
    Hand = 2,
}

internal enum AnimationStage : int
{
    Start = 0,
    Middle = 1,
    End = 2,
}

internal enum ImagePlacement : int
{
    Left = 0,
    Top = 1,
    Center = 2,
}

internal enum SortOrder2 : int
{
    Unsorted = 0,
    Ascending = 1,
    Descending = 2,
}

/// <summary>
/// Days are numbered Sunday 0 to Saturday 6, the same as System.DayOfWeek, so a cast between the
/// two keeps the day.
/// </summary>
internal enum WeekDay : int
{
    Sunday = 0,
    Monday = 1,
    Tuesday = 2,
    Wednesday = 3,
    Thursday = 4,
    Friday = 5,
    Saturday = 6,
}

internal enum Justify : int
{
    Left = 0,
    Center = 1,
    Right = 2,
}

internal enum ButtonSide : int
{
    None = 0,
    Left = 1,
    Right = 2,
    Top = 3,
    Bottom = 4,
    Both = 5,
}

internal enum SpinMode : int
{
    Normal = 0,
    Wrap = 1,
    Accelerate = 2,
    Clamp = 3,
}

internal enum SnapMode : int
{
    None = 0,
    Grid = 1,
    Edge = 2,
    Center = 3,
    Custom = 4,
}

internal enum ErrorLevel : int
{
    None = 0,
    Warning = 1,
    Error = 2,
}

internal enum PrintQuality : int
{
    Draft = 0,
    Normal = 1,
    High = 2,
}

/// <summary>
/// Text, Html and Rtf are separate bits, so several formats can be named at once, e.g. Text | Rtf
/// is 5.
/// </summary>
[Flags]
internal enum ClipboardFormat : int
{
    None = 0,
    Text = 1,
    Html = 2,
    Rtf = 4,
}

internal enum TextCasing : int
{
    None = 0,
    Upper = 1,
    Lower = 2,
}

internal enum BorderType : int
{
    None = 0,
    Single = 1,
}

internal enum TabPlacement : int
{
    Top = 0,
    Bottom = 1,
    Left = 2,
    Right = 3,
    Auto = 4,
}

internal enum ScrollBarMode : int
{
    Hidden = 0,
    Auto = 1,
    Always = 2,
}

internal enum ZoomMode : int
{
    Fit = 0,
    Width = 1,
    Custom = 2,
}

internal enum ViewMode2 : int
{
    Normal = 0,
    Compact = 1,
    Wide = 2,
    Tall = 3,
    Full = 4,
    Print = 5,
}

[Flags]
internal enum ExportOptions : int
{
    None = 0,
    Embedded = 1,
}

[Flags]
internal enum ClipboardOptions : int
{
    None = 0,
    Formatted = 1,
}

internal enum PickerLayout : int
{
    Grid = 0,
    List = 1,
    Wheel = 2,
    Custom = 3,
}

/// <summary>
/// Two mutable int fields and no methods; default(Dimensions) is 0 by 0.
/// </summary>
internal struct Dimensions
{
    internal int Width;
    internal int Height;
}

internal enum SizeUnit : int
{
    Pixel = 0,
    Point = 1,
    Inch = 2,
    Percent = 3,
}
