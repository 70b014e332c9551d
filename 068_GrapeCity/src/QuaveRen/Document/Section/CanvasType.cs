namespace GrapeCity.QuaveRen.Document.Section
{
    /// <summary>
    /// Implicit members run from 0 to Resource at 40, meeting the explicit 41 that follows; an
    /// entry inserted before Resource would collide with ControlInfo.
    /// </summary>
    public enum CanvasType
    {
        LineItem = 0,
        Rect,
        ForeColor,
        BackColor,
        TextOut,
        DrawText,
        SelectFont,
        EnhMeta,
        AlignLeft,
        AlignRight,
        AlignCenter,
        TextAngle,
        AlignTop,
        AlignMiddle,
        AlignBottom,
        PenStyle,
        Border,
        PenWidth,
        BackStyleTransparent,
        BackStyleOpaque,
        Ellipse,
        RoundRect,
        FillRect,
        IntersectClip,
        PushClipRect,
        PopClipRect,
        ResetContext,
        DrawText2,
        Extension,
        DrawTextLink,
        EnhMetaLink,
        WordWrapOn,
        WordWrapOff,
        JPEG,
        JPEGLink,
        PING,
        PINGLink,
        AlignJustify,
        LeftToRight,
        RightToLeft,
        Resource,
        ControlInfo = 41,
        Table = 42,
        VerticalText = 43,
        SectionInfo = 44,
        ControlInfoEnd = 45,
        SectionInfoEnd = 46,
        EvaluationStart = 47,
        EvaluationEnd = 48,
        SetCharacterSpacing = 49,
        SetLineSpacing = 50,
        JustifyDistribute = 51,
        JustifyDistributeAllLines = 52,
        SetPadding = 53,
        /// <summary>
        /// Values 54 through 63 are unassigned; numbering resumes at 64.
        /// </summary>
        TextRenderHint = 64,
        WrapMode = 65,
        TextInfo = 66,
        RoundRectEx = 67,
        TabStops = 68,
        SetScaleX = 69,
        TextBoundsRange = 70,
        // Image and SVGImage are named by the PDF engine's image drawing (131 PsPage.DrawImage); nothing in the tree writes them.
        Image = 71,
        SVGImage = 72,
        // 111's SVG item names the kind so.
        SVG = SVGImage,
        // The input field items (111) are in no part's numbering; they follow the last value.
        InputFieldText = 73,
        InputFieldCheckBox = 74,
        InputFieldTabIndex = 75,
    }
}
