/*
 * Option enums for ranges, sheets, charts, fonts and layout. Only Pattern, ReferenceStyle,
 * ShiftDirection, UnderlineStyle and VAlign are public, and those carry EditorBrowsable(Never),
 * which hides them from editor completion lists while callers can still use them. Every other enum
 * here has no modifier and so is internal. Several enums give Undefined the same negative value,
 * -4142, which lies outside the range of their other members.
 */
using System;
using System.ComponentModel;

namespace GrapeCity.SharpCells
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public enum Pattern
    {
        Undefined = -4142,
        None = 0,
        /// <summary>
        /// Automatic and Solid share the value 1, so a stored 1 cannot tell them apart, and
        /// converting it to a name may yield either one.
        /// </summary>
        Automatic = 1,
        Solid = 1,
        Gray50 = 2,
        Gray75 = 3,
        Gray25 = 4,
        Horizontal = 5,
        Vertical = 6,
        Down = 7,
        Up = 8,
        Checker = 9,
        Semigray75 = 10,
        LightHorizontal = 11,
        LightVertical = 12,
        LightDown = 13,
        LightUp = 14,
        Grid = 15,
        CrissCross = 16,
        Gray16 = 17,
        Gray8 = 18,
    }

    enum PictureAppearance
    {
        Printer,
        Screen
    }

    enum PresetGradientType
    {
        GradientRainbow,
        GradientBrass,
        GradientCalmWater,
        GradientChrome,
        GradientChromeII,
        GradientDaybreak,
        GradientDesert,
        GradientEarlySunset,
        GradientFire,
        GradientFog,
        GradientGold,
        GradientGoldII,
        GradientHorizon,
        GradientLateSunset,
        GradientMahogany,
        GradientMoss,
        GradientNightfall,
        GradientOcean,
        GradientParchment,
        GradientPeacock,
        GradientRainbowII,
        GradientSapphire,
        GradientSilver,
        GradientWheat,
        PresetGradientMixed
    }

    enum PresetTexture
    {
        Mixed,
        BlueTissuePaper,
        Bouquet,
        BrownMarble,
        Canvas,
        Cork,
        Denim,
        FishFossil,
        Granite,
        GreenMarble,
        MediumWood,
        Newsprint,
        Oak,
        PaperBag,
        Papyrus,
        Parchment,
        PinkTissuePaper,
        PurpleMesh,
        RecycledPaper,
        Sand,
        Stationery,
        Walnut,
        WaterDroplets,
        WhiteMarble,
        WovenMat
    }

    enum PrintError
    {
        Displayed,
        Blank,
        Dash,
        NA
    }

    enum PrintLocation
    {
        InPlace,
        NoComments,
        SheetEnd
    }

    enum RangeValueDataType
    {
        RangeValueDefault,
        RangeValueMSPersistXml,
        RangeValueXmlSpreadsheet
    }

    enum ReadingOrder
    {
        Undefined = -4142,
        LeftToRight = 64,
        RightToLeft = 128,
        /// <summary>
        /// Context is listed last but holds 0, so it is the default value of ReadingOrder.
        /// </summary>
        Context = 0
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public enum ReferenceStyle
    {
        A1,
        R1C1
    }

    enum RelativeNodePosition
    {
        AfterLastSibling,
        AfterNode,
        BeforeFirstSibling,
        BeforeNode
    }

    enum RowCol
    {
        Columns,
        Rows
    }

    enum ScaleForm
    {
        ScaleFromBottomRight,
        ScaleFromMiddle,
        ScaleFromTopLeft
    }

    enum ScaleType
    {
        Linear,
        Logarithmic
    }

    enum ShapeType
    {
        Unknown = 0,
        Line = 322,
        Image = 1202
    }

    enum SheetType
    {
        Chart,
        DialogSheet,
        Excel4IntlMacroSheet,
        Excel4MacroSheet,
        Worksheet
    }

    /// <summary>
    /// SheetHidden, SheetVisible and SheetVeryHidden take the implicit values 0, 1 and 2, so
    /// SheetHidden is the default; Undefined is declared last with an explicit value, which does
    /// not shift those three.
    /// </summary>
    enum SheetVisibility
    {
        SheetHidden,
        SheetVisible,
        SheetVeryHidden,
        Undefined = -4142
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public enum ShiftDirection
    {
        Up,
        Down,
        Right,
        Left
    }

    /// <summary>
    /// Numbering starts at 1, so default(SizeRepresents) is 0, which names neither option.
    /// </summary>
    enum SizeRepresents
    {
        SizeIsArea = 1,
        SizeIsWidth = 2
    }

    enum SummaryColumn
    {
        OnRight,
        OnLeft
    }

    enum SummaryRow
    {
        Below,
        Above
    }

    enum TextOrientation
    {
        Downward,
        Horizontal,
        HorizontalRotatedFarEast,
        Mixed,
        Upward,
        Vertical,
        VerticalFarEast
    }

    enum TickLabelOrientation
    {
        Automatic,
        Horizontal,
        Vertical,
        Downward,
        Upward
    }

    enum TickLabelPosition
    {
        /// <summary>
        /// Low is written first but None holds 0, so None is the default; Low, High and NextToAxis
        /// are 1, 2 and 3.
        /// </summary>
        Low = 1,
        None = 0,
        High = 2,
        NextToAxis = 3
    }

    /// <summary>
    /// None is declared last yet holds 0, so it is the default; Inside, Outside and Cross are 1 to
    /// 3.
    /// </summary>
    enum TickMark
    {
        Inside = 1,
        Outside = 2,
        Cross = 3,
        None = 0
    }

    /// <summary>
    /// The members appear in the same order as Common.Trendline, so both enums number Exponential 0
    /// through Power 5, and an int cast between the two keeps the name.
    /// </summary>
    enum TrendlineType
    {
        Exponential,
        Linear,
        Logarithmic,
        MovingAvg,
        Polynomial,
        Power
    }

    enum TriState
    {
        /// <summary>
        /// CTrue is first and takes 0, so it, not False, is the default value.
        /// </summary>
        CTrue,
        False,
        Mixed,
        Toggle,
        True
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public enum UnderlineStyle
    {
        Undefined = -4142,
        None = 0,
        Single = 1,
        Double = 2,
        SingleAccounting = 33,
        DoubleAccounting = 34
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public enum VAlign
    {
        Top = 0,
        Center = 1,
        Bottom = 2,
        Justify = 3,
        Distributed = 4,
        /// <summary>
        /// Undefined is declared after Distributed but holds a negative value, so Top at 0 remains
        /// the default.
        /// </summary>
        Undefined = -4142
    }

    enum WindowState
    {
        Maximized,
        Normal,
        Minimized
    }

    enum XlmMacroType
    {
        Command,
        Function,
        NotXlm
    }

    enum ZOrderCmd
    {
        BringForward,
        BringInFrontOfText,
        BringToFront,
        SendBackward,
        SendBehindText,
        SendToBack
    }
}
