/*
 * Declares internal enumerations for several input namespaces, plus a small window-message hook
 * contract made of IMessageWindow and IMessageProcessor. Most of the enums number their members
 * from zero in declaration order, so reordering members changes their values; the flag enums and
 * those with explicit values fix their numbers instead. ConvertMode and ImeSentenceMode each
 * appear twice with the same members, in two namespaces. These are distinct types, so a value of
 * one needs a cast to be used as the other, and the cast keeps its meaning because the member
 * orders match.
 */
using System;
using System.Windows.Forms;

namespace C1.Win.Input.Pickers.ColorPicker
{
    internal enum ColorFormatType
    {
        Default,
        Name,
        RGB,
        ARGB,
        Hex,
    }
}
namespace C1.Win.Input.Pickers
{
    internal enum ValidationBehavior
    {
        None,
        ErrorMessage,
    }
}

namespace C1.Win.Input
{
    /// <summary>
    /// Each value equals the member of the same name in
    /// System.Text.RegularExpressions.RegexOptions, so a cast to RegexOptions keeps its meaning;
    /// for example Multiline | Singleline is 2 | 0x10 = 18 in both. RegexOptions members with no
    /// counterpart here, such as IgnoreCase (1) and Compiled (8), have no name in this enum.
    /// </summary>
    [Flags]
    internal enum ValidationRegexOptions
    {
        None = 0,
        ECMAScript = 0x100,
        ExplicitCapture = 4,
        IgnorePatternWhitespace = 0x20,
        Multiline = 2,
        RightToLeft = 0x40,
        Singleline = 0x10
    }
    internal enum ValueChangedBehavior
    {
        Default,
        FireOnAnyChange
    }
}
namespace C1.Win.Input.Formating
{
    internal enum RegexpMaskType
    {
        RegexpMask,
        C1RegexpEditMask
    }
}
namespace C1.Win.Input.GrapeCity.Framework.Input
{
    [Serializable]
    internal enum ConvertMode
    {
        NoCandidate,
        ShowCandidate,
        FirstInCandidate
    }
    /// <summary>
    /// Extends IWin32Window, so an implementer also exposes a window Handle next to the methods
    /// that add and remove processors.
    /// </summary>
    internal interface IMessageWindow : IWin32Window
    {
        void AddMessageProcessor(IMessageProcessor processor);
        void RemoveMessageProcessor(IMessageProcessor processor);
    }
    internal interface IMessageProcessor
    {
        /// <summary>
        /// Both methods take the Message by ref, so a processor can alter it in place; only
        /// PreProcess returns a value, and what that bool means is left to whichever window calls
        /// it.
        /// </summary>
        bool PreProcess(ref Message m);
        void PostProcess(ref Message m);
    }
    internal enum ImeHotKeys
    {
        SimplifiedChineseNonImeToggle = 0x10,
        SimplifiedChineseShapeToggle = 0x11,
        SimplifiedChineseSymbolToggle = 0x12,
        JanpaneseOpenClose = 0x30,
        /// <summary>
        /// 80 is 0x50, so the three Korean keys occupy 0x50 to 0x52, in step with the other
        /// hex-numbered groups.
        /// </summary>
        KoreanShapeToggle = 80,
        KoreanHanjaConvert = 0x51,
        KoreanEnglish = 0x52,
        TraditionalChineseNonImeToggle = 0x70,
        TraditionalChineseShapeToggle = 0x71,
        TraditionalChineseSymbolToggle = 0x72,
        TraditionalChineseTriggerReconversion = 0x203,
        // These are also hotkeys but they are used to communicate between us and IME in lParam
        PrivateResendResultString = 0x200,
        /// <summary>
        /// Counting on from 0x200 gives 0x201, 0x202 and 0x203 to the next three members, so
        /// PrivateTriggerReconversion has the same value as TraditionalChineseTriggerReconversion
        /// and the two compare equal.
        /// </summary>
        PrivatePreviousComposition,
        PrivateUIStyleToggle,
        PrivateTriggerReconversion
    }
    [Serializable]
    internal enum ImeSentenceMode
    {
        Inherit,
        NoControl,
        Normal,
        BiasForNames,
        BiasForSpeech,
        Direct
    }
    internal enum ImeType
    {
        Unidirection,
        Bidirection
    }
}
namespace C1.Win.Input.GrapeCity.Editors
{
    [Serializable]
    internal enum AllowSelection
    {
        Anyday,
        Workday,
        Holiday
    }
    /// <summary>
    /// Each value splits into a side and a position. 0, 0x100, 0x200 and 0x400 select Top, Left,
    /// Right and Bottom, and a low digit of 1 to 3 picks the spot along that side, so RightMiddle
    /// is 0x200 + 2 = 514. There is no Flags attribute, and only the listed combinations are named.
    /// </summary>
    [Serializable]
    internal enum AttachAlignment
    {
        Left = 256 /* 0x100 */,
        LeftTop = 257 /* 0x101 */,
        LeftMiddle = 258 /* 0x102 */,
        LeftBottom = 259 /* 0x103 */,
        Top = 0,
        TopLeft = 1,
        TopCenter = 2,
        TopRight = 3,
        Right = 512 /* 0x200 */,
        RightTop = 513 /* 0x201 */,
        RightMiddle = 514 /* 0x202 */,
        RightBottom = 515 /* 0x203 */,
        Bottom = 1024 /* 0x400 */,
        BottomLeft = 1025 /* 0x401 */,
        BottomCenter = 1026 /* 0x402 */,
        BottomRight = 1027 /* 0x403 */,
    }
    [Serializable]
    internal enum ButtonPosition
    {
        LeftInside,
        LeftOutside,
        RightInside,
        RightOutside,
    }
    [Serializable]
    internal enum ButtonVisibility
    {
        NotShown,
        ShowAlways,
        ShowOnFocus,
    }
    [Serializable]
    internal enum CalendarNavigators
    {
        None,
        Buttons,
        ScrollBar,
        Outlook,
    }
    [Serializable]
    internal enum CalendarType
    {
        MonthDay,
        YearMonth,
    }
    [Serializable]
    internal enum CalendarYear
    {
        Normal,
        Fiscal,
    }
    [Serializable]
    internal enum ClipContent
    {
        IncludeLiterals,
        ExcludeLiterals,
    }
    [Serializable]
    internal enum ConvertMode
    {
        NoCandidate,
        ShowCandidate,
        FirstInCandidate
    }
    /// <summary>
    /// NotSet is -1, and Sunday to Saturday count on as 0 to 6, the same numbers as
    /// System.DayOfWeek, so those seven cast across with their meaning kept; NotSet has no
    /// counterpart there.
    /// </summary>
    [Serializable]
    internal enum DayOfWeek
    {
        NotSet = -1,
        Sunday,
        Monday,
        Tuesday,
        Wednesday,
        Thursday,
        Friday,
        Saturday,
    }
    [Serializable]
    internal enum DayType
    {
        Normal,
        Holiday,
        ForcedWorkday,
        ForcedHoliday,
        OverriddenHoliday,
        DayOfWeekHoliday,
    }
    [Serializable]
    internal enum EditMode
    {
        Insert,
        Overwrite,
        FixedInsert,
        FixedOverwrite,
    }
    [Serializable]
    internal enum EmptyRows
    {
        StartEmpty,
        AllAtEnd,
    }
    [Serializable]
    internal enum FocusRectangle
    {
        Normal,
        Box,
        ThreeD,
        FlatButton,
    }
    [Serializable]
    internal enum HighlightText
    {
        None,
        Field,
        All,
    }
    [Serializable]
    internal enum HolidayOverride
    {
        None,
        NextDay,
        NextWorkDay,
    }
    [Serializable]
    internal enum ImeSentenceMode
    {
        Inherit,
        NoControl,
        Normal,
        BiasForNames,
        BiasForSpeech,
        Direct,
    }
    internal enum InputScopeNameValue
    {

        /// <summary>
        /// Values are explicit and out of order: sorted, they run 0, 1, 5, 29, 32, then 39 to 50
        /// with gaps, so declaration order carries no meaning.
        /// </summary>
        AlphanumericFullWidth = 0x29, /* 41 */
        AlphanumericHalfWidth = 40, /* 0x00000028 */
        Default = 0,
        EmailSmtpAddress = 5,
        Hanja = 0x2f, /* 47 */
        HanjaFullWidth = 0x31, /* 49 */
        HanjaHalfWidth = 0x30, /* 48 */
        Hiragana = 0x2c, /* 44 */
        KatakanaFullWidth = 0x2e, /* 46 */
        KatakanaHalfWidth = 0x2d, /* 45 */
        Number = 0x1d, /* 29 */
        NumberFullWidth = 0x27, /* 39 */
        Search = 0x32, /* 50 */
        TelephoneNumber = 0x20, /* 32 */
        Url = 1
    }
    [Serializable]
    internal enum InputStatus
    {
        Empty,
        Part,
        Full,
    }
    internal enum KanaMode
    {
        KatakanaHalf,
        Katakana,
        Hiragana,
        // No kana conversion (ImeTextSourceHelper keeps both prolonged sound marks and half-width spaces).
        NoControl
    }
    /// <summary>
    /// Each member is its own bit, from 1 up to 0x400, so actions combine with |; for example,
    /// NextControl | NextField = 5. There is no zero member, so an empty set of actions has no
    /// name.
    /// </summary>
    [Serializable, Flags]
    internal enum KeyActions
    {
        NextControl = 1,
        PreviousControl = 2,
        NextField = 4,
        PreviousField = 8,
        Clear = 16, // 0x00000010
        DropDown = 32, // 0x00000020
        SpinUp = 0x40, // 0x00000040
        SpinDown = 0x80, // 0x00000080
        Now = 0x100, // 0x00000100
        ThreeZero = 0x200, // 0x00000200
        PopUp = 0x400, // 0x00000400
    }
    [Serializable]
    internal enum KeyGroups
    {
        NumKeys,
        MemoryKeys,
        MathKeys,
        ResetKeys,
        EditKeys,
        Output = 98,
        Indicator = 99,
    }
    /// <summary>
    /// January is 1, so the values 1 to 12 match DateTime.Month directly; Default is 0, which no
    /// month uses.
    /// </summary>
    [Serializable]
    internal enum Months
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
    }
    [Serializable]
    internal enum NavigatorOrientation
    {
        Left,
        Top,
        Right,
        Bottom,
    }
    [Serializable]
    internal enum PickDays
    {
        NormalDay,
        TrailingDay,
        MinMaxDay,
    }
    internal enum ReadingStringOutputMode
    {
        Append,
        Replace,
        Intelligence,
    }
    [Serializable]
    internal enum ScrollBarMode
    {
        Fixed,
        Automatic,
    }
    [Serializable]
    internal enum ScrollTipAlignment
    {
        Default,
        TopLeft,
        BottomRight,
        Center,
    }
    [Serializable]
    internal enum ShowLiterals
    {
        Always,
        PostDisplay,
        PreDisplay,
    }
    [Serializable]
    internal enum TabAction
    {
        Control,
        Field,
    }
    [Obsolete]
    [Serializable]
    internal enum Templates
    {
        Outlook,
        MonthCalendar,
        System,
    }
    [Serializable]
    internal enum TextEffect
    {
        Flat,
        Inset,
        Raised,
        InsetLite,
        RaisedLite,
    }
}
