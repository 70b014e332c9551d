namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools.Enums
{
    /// <summary>
    /// Specifies the style of the endcap.
    /// </summary>
    internal enum AxisEndCap
    {
        None,

        /// <summary>
        /// Use an arrow style
        /// </summary>
        Arrow,
    }

    /// <summary>
    /// Member order sets the underlying values (Solid is 3), so new members go at the end.
    /// </summary>
    internal enum BorderStyle
    {
        None,
        Dotted,
        Dashed,
        Solid,
        Double,
        Groove,
        Ridge,
        Inset,
        WindowInset,
        Outset,
        DashDot,
        DashDotDot,
    }

    internal enum TextDecoration
    {
        None,
        Underline,
        Overline,
        LineThrough
    }

    internal enum HorizontalAlign
    {
        Left,
        Center,
        Right
    }

    internal enum VerticalAlign
    {
        Top,
        Middle,
        Bottom
    }

    /// <summary>
    /// General is 0, so Left is 1 here while HorizontalAlign.Left is 0; convert between them by
    /// name, not by value.
    /// </summary>
    internal enum TextAlign
    {
        General,

        Left,

        Center,

        Right,

        Justify
    }

    /// <summary>
    /// Solid is 1 here but 3 in BorderStyle, so the two enums cannot be cast into each other by
    /// value.
    /// </summary>
    internal enum LineStyle
    {
        None,

        Solid,

        Dashed,

        Dotted,

        DashDot,

        DashDotDot,

        Double
    }

    internal enum WrapMode
    {
        NoWrap,

        WordWrap,

        CharWrap
    }

    /// <summary>
    /// Named weights carry their numeric values, for example Bold = 700. Lighter takes 0 and Bolder
    /// 1000, so ordering by value puts them at the two extremes.
    /// </summary>
    internal enum FontWeight
    {
        Lighter,

        Thin = 100,

        ExtraLight = 200,

        Light = 300,

        Normal = 400,

        Medium = 500,

        SemiBold = 600,

        Bold = 700,

        ExtraBold = 800,

        Heavy = 900,

        Bolder = 1000
    }

    internal enum FontStyle
    {
        Normal,

        Italic,
    }

    internal enum BackgroundRepeat
    {
        Repeat,

        NoRepeat,

        RepeatX,

        RepeatY
    }

    internal enum BackgroundGradientType
    {
        None,

        LeftRight,

        TopBottom,

        Center,

        DiagonalLeft,

        DiagonalRight,

        HorizontalCenter,

        VerticalCenter
    }

    internal enum TextJustify
    {
        Auto,

        Distribute,

        DistributeAllLines,
    }

    internal enum Direction
    {
        /// <summary>
        /// Left to right
        /// </summary>
        LTR,

        /// <summary>
        /// Right to left
        /// </summary>
        RTL
    }

    internal enum UnicodeBiDi
    {
        /// <summary>
        /// Default
        /// </summary>
        Normal,

        /// <summary>
        /// The Embed value opens an additional level of bidirectional embedding with the direction specified by the direction property.
        /// </summary>
        Embed,

        /// <summary>
        /// This property value causes text contained within the element to display in the directionality of the element given by the value of direction, regardless of any additional Unicode directional controls or properties inherited from other markup languages. 
        /// </summary>
        BidiOverride
    }
}
