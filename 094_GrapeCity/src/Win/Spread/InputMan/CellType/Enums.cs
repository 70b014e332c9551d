using System;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    // The public enumerations of the input cell types, written from their callers. Where 094's
    // framework holds an enum of the same name that ConvertFrameworkType casts to and from
    // (AttachAlignment, TextEffect, EditMode, Symbols, SymbolDirection), the numbers are the
    // framework's; the calendar enums take the numbers of 088's and 157's copies. Names that the
    // callers use for the same member in different files stand as aliases of one value.

    [Serializable]
    public enum AllowSelection { Anyday, Workday, Holiday, Any = Anyday, Default = Anyday }

    [Serializable]
    public enum AllowSpace { None, Narrow, Wide, Both, DoesNotAllow = None }

    [Serializable]
    public enum AmPmPattern { AmPmDesignator, AbbreviatedAmPmDesignator }

    [Serializable]
    public enum AnimationMode
    {
        None,
        Blend,
        ExpandCollapse,
        RollTopToBottom,
        RollBottomToTop,
        RollLeftToRight,
        RollRightToLeft,
        RollTopLeftToBottomRight,
        RollTopRightToBottomLeft,
        RollBottomLeftToTopRight,
        RollBottomRightToTopLeft,
        SlideTopToBottom,
        SlideBottomToTop,
        SlideLeftToRight,
        SlideRightToLeft,
        SlideTopLeftToBottomRight,
        SlideTopRightToBottomLeft,
        SlideBottomLeftToTopRight,
        SlideBottomRightToTopLeft,
    }

    /// <summary>The high bits pick the side (0 top, 0x100 left, 0x200 right, 0x400 bottom), the low bits the spot along it.</summary>
    [Serializable]
    public enum AttachAlignment
    {
        Top = 0,
        TopLeft = 1,
        TopCenter = 2,
        TopRight = 3,
        Left = 0x100,
        LeftTop = 0x101,
        LeftMiddle = 0x102,
        LeftBottom = 0x103,
        Right = 0x200,
        RightTop = 0x201,
        RightMiddle = 0x202,
        RightBottom = 0x203,
        Bottom = 0x400,
        BottomLeft = 0x401,
        BottomCenter = 0x402,
        BottomRight = 0x403,
        Near = Left,
        Far = Right,
    }

    [Serializable]
    public enum AutoCompleteMatchingMode
    {
        MatchStartWith,
        MatchAll,
        ExactMatchStartWith,
        ExactMatchAll,
        AmbiguousMatchStartWith,
        AmbiguousMatchAll,
    }

    [Serializable]
    public enum ButtonPosition { LeftInside, LeftOutside, RightInside, RightOutside, Left = LeftInside, Right = RightInside }

    [Serializable]
    public enum ButtonVisibility { NotShown, ShowAlways, ShowOnFocus, Hide = NotShown }

    [Serializable]
    public enum CalendarNavigators { None, Buttons, ScrollBar, Outlook }

    /// <summary>Calendar is the month-day view under the name the calendar data use; Picker is the picker layout.</summary>
    [Serializable]
    public enum CalendarType { MonthDay, YearMonth, Picker, Calendar = MonthDay }

    [Serializable]
    public enum CalendarYear { Normal, Fiscal, Gregorian = Normal }

    [Serializable]
    public enum CharBoxState { Normal, Selected, Inactive }

    [Serializable]
    public enum CharBoxStyle { Normal, Box, Underline }

    [Serializable]
    public enum CharMaskInputDirection { LeftToRight, RightToLeft }

    [Flags]
    [Serializable]
    public enum CheckStateMask { Unchecked = 1, Checked = 2, Indeterminate = 4 }

    [Serializable]
    public enum ClipContent { IncludeLiterals, ExcludeLiterals }

    [Serializable]
    public enum ComparedOperator { Equals, NotEquals, GreaterThan, GreaterThanOrEquals, SmallerThan, SmallerThanOrEquals }

    [Serializable]
    public enum CompareStringOperator { Equals, NotEquals, Contains, StartsWith, EndsWith }

    /// <summary>What an editor does with carriage returns and line feeds in text it is given: keep them, drop them, or cut the text at the first one.</summary>
    [Serializable]
    public enum CrLfMode { NoControl, Filter, Cut }

    [Serializable]
    public enum DateDropDownType { Calendar, Picker }

    [Serializable]
    public enum DateSpinMode { Field, Value, ActiveField = Field }

    /// <summary>What a number editor does with a decimal part it has no digits for: refuses it (Filter) or cuts it off (Cut).</summary>
    [Serializable]
    public enum DecimalMode { Filter, Cut }

    /// <summary>Sunday to Saturday cast to System.DayOfWeek unchanged; NotSet has no counterpart there.</summary>
    [Serializable]
    public enum DayOfWeek { NotSet = -1, Sunday, Monday, Tuesday, Wednesday, Thursday, Friday, Saturday }

    [Flags]
    [Serializable]
    public enum DayOfWeekFlags
    {
        NotSet = 0,
        Sunday = 1,
        Monday = 1 << 1,
        Tuesday = 1 << 2,
        Wednesday = 1 << 3,
        Thursday = 1 << 4,
        Friday = 1 << 5,
        Saturday = 1 << 6,
        All = Sunday | Monday | Tuesday | Wednesday | Thursday | Friday | Saturday,
    }

    [Flags]
    [Serializable]
    public enum DayOfWeekInMonthFlags
    {
        NotSet = 0,
        First = 1,
        Second = 1 << 1,
        Third = 1 << 2,
        Fourth = 1 << 3,
        Fifth = 1 << 4,
        Last = 1 << 5,
        All = First | Second | Third | Fourth | Fifth,
    }

    [Serializable]
    public enum DayType { Normal, Holiday, ForcedWorkday, ForcedHoliday, OverriddenHoliday, DayOfWeekHoliday }

    /// <summary>The Japanese numeral styles of the general decimal format ([DBNum1] to [DBNum4]).</summary>
    [Serializable]
    public enum DecimalGeneralFormat { None, DBNum1_G, DBNum2_G, DBNum3_G, DBNum4_G }

    [Serializable]
    public enum DisplayAlignment { None, Distributed, DistributedWithWhiteSpace }

    [Serializable]
    public enum DropDownAnimation { None, Scroll, Slide, Fade, Extend, Drag, Center }

    [Serializable]
    public enum DropDownDirection { Default, Down, Up, Left, Right, BelowLeft, BelowRight, AboveLeft, AboveRight }

    /// <summary>What is selected when the control gets the focus: nothing, the active field or the whole text (No is None).</summary>
    [Serializable]
    public enum HighlightText { None, Field, All, No = None }

    [Serializable]
    public enum EditMode { Insert, Overwrite, FixedInsert, FixedOverwrite, ForceInsert }

    [Serializable]
    public enum EditorBaseFocusCursorPosition { Inherit, SelectAll, FirstInputPosition, End, MouseLocation }

    [Serializable]
    public enum EllipsisMode { None, EllipsisEnd, EllipsisPath }

    /// <summary>StartEmpty leaves the first row of a month empty when the month starts on the first day of the week.</summary>
    [Serializable]
    public enum EmptyRows { StartEmpty, AllAtEnd, Auto = StartEmpty, None = StartEmpty }

    [Serializable]
    public enum EraPattern { EraName, AbbreviatedEraName, Symbol }

    [Serializable]
    public enum ExitKeys { None, Tab, ShiftTab, NextControl, PreviousControl, CharInput, Left, Right, CtrlLeft, CtrlRight }

    [Flags]
    [Serializable]
    public enum ExitOnLeftRightKey { None = 0, Left = 1, Right = 2, Both = Left | Right }

    [Serializable]
    public enum ExpectedType { Integer, Byte, Decimal, DateTime, TimeSpan }

    [Serializable]
    public enum FieldsEditMode { Unfixed, LeftSide, RightSide }

    [Serializable]
    public enum FieldsEditorFocusCursorPosition { None, SelectAll, FirstInputPosition, End, MouseLocation, SelectFieldOfMouseLocation }

    [Serializable]
    public enum FilterMatchingSource { TextSubItem, AllSubItems }

    [Serializable]
    public enum FlatStyleEx { Flat, Popup, Standard, System, ActiveFlat, Professional, Office2007Blue, Office2007Silver, Office2007Black }

    /// <summary>Normal is the dotted focus rectangle, also named Default and Dotted by the calendar views.</summary>
    [Serializable]
    public enum FocusRectangle { Normal, Box, ThreeD, FlatButton, Default = Normal, Dotted = Normal }

    /// <summary>What a combo cell's value holds: the selected item's index, its text or its value sub-item (088's EditorValue order).</summary>
    [Serializable]
    public enum GcComboBoxEditorValue { Index, Text, Value }

    [Serializable]
    public enum GradientDirection { NotSet, Horizontal, Vertical, UpwardDiagonal, RightDiagonal, LeftDiagonal, Forward, Backward, Center, Side }

    [Serializable]
    public enum GradientStyle
    {
        None,
        Horizontal,
        Vertical,
        DiagonalUp,
        DiagonalDown,
        CornerUp,
        CornerDown,
        Axial,
        Round,
        Circular,
        Elliptical,
        Rectangle,
        Rectangular,
    }

    [Serializable]
    public enum HeaderState { Normal, MouseHover, MouseHoverSpliter, Pressed }

    [Serializable]
    public enum HolidayOverride { None, NextDay, NextWorkDay }

    /// <summary>Hour0As12 shows hour 0 as 12 on the 12-hour clock (1 to 12); Hour0As0 keeps 0 to 11.</summary>
    [Serializable]
    public enum Hour12Mode { Hour0As12, Hour0As0 }

    [Serializable]
    public enum InputStatus { Empty, Part, Full }

    [Serializable]
    public enum IPMode { IPv4, IPv6, MixedIPv6 }

    [Serializable]
    public enum KanaMode { Off, KatakanaHalf, Katakana, Hiragana, Full = Katakana }

    [Serializable]
    public enum KeyButtonState { Normal, Hover, Pushed, Toggled, Disable }

    [Flags]
    [Serializable]
    public enum KeyActions
    {
        NextControl = 1,
        PreviousControl = 2,
        NextField = 4,
        PreviousField = 8,
        Clear = 16,
        DropDown = 32,
        SpinUp = 0x40,
        SpinDown = 0x80,
        Now = 0x100,
        ThreeZero = 0x200,
        PopUp = 0x400,
    }

    [Serializable]
    public enum KeyGroups { NumKeys, MemoryKeys, MathKeys, ResetKeys, EditKeys, Output = 98, Indicator = 99 }

    [Serializable]
    public enum LengthUnit { Char, Byte }

    [Serializable]
    public enum LineStyle
    {
        None, Single, Double, Thick, Inset, Raised, Dotted, Dashed, DashDot, DashDotDot, Hair,
        Dot, Dash, Solid, DotDashDot, ThickDashDot, DoubleLine, Outline, Embossed, Engraved, Hatch, Wave, ZigZag, CustomDash, Disabled,
    }

    [Serializable]
    public enum MaxMinBehavior { AdjustToMaxMin, Clear, Restore, CancelInput, Keep }

    [Flags]
    [Serializable]
    public enum MonthFlags
    {
        NotSet = 0,
        January = 1,
        February = 1 << 1,
        March = 1 << 2,
        April = 1 << 3,
        May = 1 << 4,
        June = 1 << 5,
        July = 1 << 6,
        August = 1 << 7,
        September = 1 << 8,
        October = 1 << 9,
        November = 1 << 10,
        December = 1 << 11,
        All = (1 << 12) - 1,
    }

    [Serializable]
    public enum MonthPattern { Number, MonthName, AbbreviatedMonthName }

    /// <summary>January to December match DateTime.Month; Default (also None, Undefined) is no month.</summary>
    [Serializable]
    public enum Months
    {
        Default = 0,
        January = 1,
        February = 2,
        March = 3,
        April = 4,
        May = 5,
        June = 6,
        July = 7,
        August = 8,
        September = 9,
        October = 10,
        November = 11,
        December = 12,
        None = Default,
        Undefined = Default,
    }

    /// <summary>How a number spins: the field at the caret by Increment (Loop), by IncrementValue (Value), or the digit at the caret (Digits).</summary>
    [Serializable]
    public enum NumberSpinMode { Loop, Value, Digits, Increment = Loop, IncrementValue = Value }

    [Serializable]
    public enum NavigatorOrientation { Left, Top, Right, Bottom }

    [Serializable]
    public enum Office2007Style { None, Blue, Silver, Black }

    [Serializable]
    public enum PasswordRevelationMode { None, ShowEyeButton, ShowLastTypedChar }

    [Serializable]
    public enum PickDays { NormalDay, TrailingDay, MinMaxDay, ViewDay }

    [Serializable]
    public enum PickerDisplayOptions { Both, DatePicker, TimePicker }

    [Serializable]
    public enum ReadingStringOutputMode { Append, Replace, Intelligence }

    [Serializable]
    public enum ReflectTitle { None, BackColor, ForeColor, Both }

    [Serializable]
    public enum RoundPattern { Truncate, Floor, Ceiling, MidpointRoundAwayFromZero, MidpointRoundToEven }

    [Serializable]
    public enum ScrollBarMode { Automatic, Shown, Hidden, Fixed }

    [Serializable]
    public enum ScrollTipAlignment { Default, TopLeft, BottomRight, Center, MousePosition }

    [Serializable]
    public enum SelectionRenderMode { Fill, Border, BorderWithFill }

    [Serializable]
    public enum SeparatorShape { Line, Rectangle }

    [Serializable]
    public enum ShowLiterals { Always, PostDisplay, PreDisplay, PostNone }

    [Serializable]
    public enum SideButtonBehavior { None, SpinUp, SpinDown }

    [Serializable]
    public enum SignState { None, Positive, Negative }

    [Serializable]
    public enum SoftKeyboardDropDownDirection { Down, Up, Left, Right }

    [Serializable]
    public enum SoftKeyboardKanaInputLayout { Syllabary, TwelveButtons }

    [Serializable]
    public enum SoftKeyboardLayout
    {
        AlphabetHalfWidth,
        AlphabetFullWidth,
        NumericHalfWidth,
        NumericFullWidth,
        SymbolHalfWidth,
        SymbolFullWidth,
        Hiragana,
        KatakanaHalfWidth,
        KatakanaFullWidth,
    }

    [Serializable]
    public enum SoftKeyboardPopupPosition { None, TopLeft, TopCenter, TopRight, MiddleLeft, MiddleRight, BottomLeft, BottomCenter, BottomRight }

    [Serializable]
    public enum SoftKeyboardPositioningMode { Popup, DropDown }

    [Serializable]
    public enum SoftKeyboardShowingMode { Manual, Automatic }

    [Flags]
    [Serializable]
    public enum SubItemMember { None = 0, ContentAlignment = 1, Padding = 2, WordWrap = 4, Ellipsis = 8 }

    [Serializable]
    public enum SymbolDirection { Left, Up, Right, Down }

    [Serializable]
    public enum Symbols
    {
        Invalid = -2,
        None = -1,
        Arrow = 0,
        ArrowUnderline = 1,
        ArrowDoubleUnderline = 2,
        ArrowThickUnderline = 3,
        ArrowOverline = 4,
        ArrowDoubleOverline = 5,
        ArrowThickOverline = 6,
        DoubleArrow = 7,
        Dot = 8,
        ZoomIn = 9,
        ZoomOut = 10,
        BackSpace = 11,
    }

    [Serializable]
    public enum TabAction { Control, Field }

    /// <summary>What an editor does with tab characters in text it is given: keep them, drop them, or cut the text at the first one.</summary>
    [Serializable]
    public enum TabCharMode { NoControl, Filter, Cut }

    [Obsolete]
    [Serializable]
    public enum Templates { Outlook, MonthCalendar, System, Calendar = MonthCalendar }

    [Serializable]
    public enum TextBoxStyle { TextOnly, ImageOnly, Both, Editable, NoBorder, Flat, Editor, DropDown, DropDownList }

    [Serializable]
    public enum TextEffect { Flat, Inset, Raised, InsetLite, RaisedLite, Emboss }
}
