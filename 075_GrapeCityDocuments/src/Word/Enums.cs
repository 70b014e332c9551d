#pragma warning disable 1591

using System;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Specifies where content that is not aligned along any of its edges should be aligned along the vertical axis.
    /// </summary>
    public enum BaseLineAlignment
    {
        /// <summary>
        /// Align to top.
        /// </summary>
        Top,
        /// <summary>
        /// Align to center.
        /// </summary>
        Center,
        /// <summary>
        /// Align to baseline.
        /// </summary>
        Baseline,
        /// <summary>
        /// Align to bottom.
        /// </summary>
        Bottom,
        /// <summary>
        /// Automatic alignment.
        /// </summary>
        Auto,
    }

    /// <summary>
    /// Specifies the 3-D bevel type.
    /// </summary>
    public enum BevelType
    {
        /// <summary>
        /// No 3D effect.
        /// </summary>
        NoBevel = -1,
        /// <summary>
        /// Relaxed inset.
        /// </summary>
        RelaxedInset,
        /// <summary>
        /// Circle.
        /// </summary>
        Circle,
        /// <summary>
        /// Slope.
        /// </summary>
        Slope,
        /// <summary>
        /// Cross.
        /// </summary>
        Cross,
        /// <summary>
        /// Angle.
        /// </summary>
        Angle,
        /// <summary>
        /// Soft round.
        /// </summary>
        SoftRound,
        /// <summary>
        /// Convex.
        /// </summary>
        Convex,
        /// <summary>
        /// Cool slant.
        /// </summary>
        CoolSlant,
        /// <summary>
        /// Divot.
        /// </summary>
        Divot,
        /// <summary>
        /// Riblet.
        /// </summary>
        Riblet,
        /// <summary>
        /// Hard edge.
        /// </summary>
        HardEdge,
        /// <summary>
        /// Art deco.
        /// </summary>
        ArtDeco,
    }

    /// <summary>
    /// Specifies whether the text is left to right or right to left.
    /// </summary>
    public enum BiDirection
    {
        /// <summary>
        /// Text direction is left to right (LTR).
        /// </summary>
        LeftToRight,
        /// <summary>
        /// Text direction is right to left (RTL).
        /// </summary>
        RightToLeft
    }

    /// <summary>
    /// Specifies the color mode for the drawing object.
    /// </summary>
    public enum BlackWhiteMode
    {
        /// <summary>
        /// Displays the shape fully with the default colors.
        /// </summary>
        Color,
        /// <summary>
        /// Uses the default color and shading.
        /// </summary>
        Auto,
        /// <summary>
        /// Displays the shape in shades of gray. The displayed object depends upon whether the viewed application supports the use of a gray color space.
        /// </summary>
        Gray,
        /// <summary>
        /// Displays the shape in lighter shades of gray. In general, the displayed image is composed of lighter colors for intense colors and grayscale for less intense colors.
        /// </summary>
        LightGray,
        /// <summary>
        /// Displays the shape in darker shades of gray. In general, the displayed image is composed of darker colors for intense colors and grayscale for less intense colors.
        /// </summary>
        InvGray,
        /// <summary>
        /// Displays the shape in endpoint (white) and midpoint (gray) colors only, losing all of the intermediate shades of gray.
        /// </summary>
        GrayWhite,
        /// <summary>
        /// Displays the shape in endpoint (black) and midpoint (gray) colors only, losing all of the intermediate shades of gray.
        /// </summary>
        BlackGray,
        /// <summary>
        /// Displays the shape in endpoint (black) and midpoint (white) colors only, losing all of the intermediate shades of gray.
        /// </summary>
        BlackWhite,
        /// <summary>
        /// Object is displayed as black only.
        /// </summary>
        Black,
        /// <summary>
        /// Object is displayed as white only.
        /// </summary>
        White,
        /// <summary>
        /// Object is displayed as hidden.
        /// </summary>
        Hidden,
    }

    /// <summary>
    /// Specifies the blend mode for artistic effect.
    /// </summary>
    public enum BlendMode
    {
        /// <summary>
        /// Displays source image data on pixels with similar pixel values. Data tends to be a mild blend between an object and its background on light portions of the image, where the tonal levels of corresponding pixels are nearly equal, whereas a sharper distinction occurs in darker areas. This results in an image that tends towards higher contrast.
        /// </summary>
        Overlay,
        /// <summary>
        /// Displays image data with a darker color, and on pixels where pixel values are similar, the result is a darker sharp image.
        /// </summary>
        Multiply,
        /// <summary>
        /// Similar to Multiply, however, on pixels where pixel values are similar, the result in this case is a bright but faded image.
        /// </summary>
        Screen,
        /// <summary>
        /// Blends image data with a darker color but on pixels where the pixel values are not similar, the result is a lighter image.
        /// </summary>
        Darken,
        /// <summary>
        /// Blends image data with a lighter color, and on pixels where the pixel values are not similar, the result is a darker image.
        /// </summary>
        Lighten,
    }

    /// <summary>
    /// Specifies the type of body container.
    /// </summary>
    public enum BodyType
    {
        /// <summary>
        /// The content in the body container is a main document part content.
        /// </summary>
        Main,
        /// <summary>
        /// The content is a body of the header.
        /// </summary>
        Header,
        /// <summary>
        /// The content is a body of the footer.
        /// </summary>
        Footer,
        /// <summary>
        /// The content is a body of the comment.
        /// </summary>
        Comment,
        /// <summary>
        /// The content is a body of the footnote.
        /// </summary>
        Footnote,
        /// <summary>
        /// The content is a description of a footnote separator.
        /// </summary>
        FootnoteSeparator,
        /// <summary>
        /// This content is a description of a footnote continuation separator.
        /// </summary>
        FootnoteContinuationSeparator,
        /// <summary>
        /// This content is a description of a footnote continuation notice.
        /// </summary>
        FootnoteContinuationNotice,
        /// <summary>
        /// This content is a body of an endnote.
        /// </summary>
        Endnote,
        /// <summary>
        /// This content is a description of an endnote separator.
        /// </summary>
        EndnoteSeparator,
        /// <summary>
        /// This content is a description of an endnote continuation separator.
        /// </summary>
        EndnoteContinuationSeparator,
        /// <summary>
        /// This content is a description of an endnote continuation notice.
        /// </summary>
        EndnoteContinuationNotice,
        /// <summary>
        /// This content is a description of a building block.
        /// </summary>
        BuildingBlock,
    }

    /// <summary>
    /// Specifies the clear type of break.
    /// </summary>
    public enum BreakClear
    {
        /// <summary>
        /// Text wrapping is set to none.
        /// </summary>
        None,
        /// <summary>
        /// Text wrapping is stopped on the left.
        /// </summary>
        Left,
        /// <summary>
        /// Text wrapping is stopped on the right.
        /// </summary>
        Right,
        /// <summary>
        /// Text wrapping is stopped on both sides.
        /// </summary>
        All,
    }

    /// <summary>
    /// Specifies the type of break.
    /// </summary>
    public enum BreakType
    {
        /// <summary>
        /// Page break.
        /// </summary>
        Page,
        /// <summary>
        /// Column break.
        /// </summary>
        Column,
        /// <summary>
        /// Text wrapping break.
        /// </summary>
        TextWrapping,
    }

    /// <summary>
    /// Specifies the gallery default value to be stored in the building block.
    /// </summary>
    public enum BuildingBlockGallery
    {
        /// <summary>
        /// Gallery default value to be inserted should be a placeholder.
        /// </summary>
        Placeholder,
        /// <summary>
        /// Gallery default unknown value.
        /// </summary>
        Any,
        /// <summary>
        /// Gallery default value for the building block.
        /// </summary>
        Default,
        /// <summary>
        /// Gallery default value to be the <see cref="DocumentPart"/>.
        /// </summary>
        DocumentPart,
        /// <summary>
        /// Gallery <see cref="CoverPage"/> value to be used as the destination for inserting the building block.
        /// </summary>
        CoverPage,
        /// <summary>
        /// Gallery default value should be the <see cref="Equation"/>.
        /// </summary>
        Equation,
        /// <summary>
        /// Gallery default value should be the <see cref="Footer"/>.
        /// </summary>
        Footer,
        /// <summary>
        /// Gallery default value should be the <see cref="Header"/>.
        /// </summary>
        Header,
        /// <summary>
        /// Gallery default value should be the <see cref="PageNumber"/>.
        /// </summary>
        PageNumber,
        /// <summary>
        /// Gallery default value should be the <see cref="Table"/>.
        /// </summary>
        Table,
        /// <summary>
        /// Gallery default value should be the <see cref="WaterMark"/>.
        /// </summary>
        WaterMark,
        /// <summary>
        /// Gallery default value should be the <see cref="AutoText"/>.
        /// </summary>
        AutoText,
        /// <summary>
        /// Gallery default value should be the <see cref="TextBox"/>.
        /// </summary>
        TextBox,
        /// <summary>
        /// Gallery default value should be the <see cref="PageNumberTop"/>.
        /// </summary>
        PageNumberTop,
        /// <summary>
        /// Gallery default value should be the <see cref="PageNumberBottom"/>.
        /// </summary>
        PageNumberBottom,
        /// <summary>
        /// Gallery default value should be the <see cref="PageNumberMargins"/>.
        /// </summary>
        PageNumberMargins,
        /// <summary>
        /// Gallery default value should be the <see cref="TableOfContents"/>.
        /// </summary>
        TableOfContents,
        /// <summary>
        /// Gallery default value should be the <see cref="Bibliography"/>.
        /// </summary>
        Bibliography,
        /// <summary>
        /// Gallery default value should be the <see cref="CustomQuickParts"/>.
        /// </summary>
        CustomQuickParts,
        /// <summary>
        /// Gallery default value should be the <see cref="CustomCoverPage"/>.
        /// </summary>
        CustomCoverPage,
        /// <summary>
        /// Gallery default value should be the <see cref="CustomEquation"/>.
        /// </summary>
        CustomEquation,
        /// <summary>
        /// Gallery default value should be the <see cref="CustomFooter"/>.
        /// </summary>
        CustomFooter,
        /// <summary>
        /// Gallery default value should be the <see cref="CustomHeaders"/>.
        /// </summary>
        CustomHeaders,
        /// <summary>
        /// Gallery default value should be the <see cref="CustomPageNumber"/>.
        /// </summary>
        CustomPageNumber,
        /// <summary>
        /// Gallery default value should be the <see cref="CustomTable"/>.
        /// </summary>
        CustomTable,
        /// <summary>
        /// Gallery default value should be the <see cref="CustomWatermark"/>.
        /// </summary>
        CustomWatermark,
        /// <summary>
        /// Gallery default value should be the <see cref="CustomAutoText"/>.
        /// </summary>
        CustomAutoText,
        /// <summary>
        /// Gallery default value should be the <see cref="CustomTextBox"/>.
        /// </summary>
        CustomTextBox,
        /// <summary>
        /// Gallery default value should be the <see cref="CustomPageNumberTop"/>.
        /// </summary>
        CustomPageNumberTop,
        /// <summary>
        /// Gallery default value should be the <see cref="CustomPageNumberBottom"/>.
        /// </summary>
        CustomPageNumberBottom,
        /// <summary>
        /// Gallery default value should be the <see cref="CustomPageNumberMargin"/>.
        /// </summary>
        CustomPageNumberMargin,
        /// <summary>
        /// Gallery default value should be the <see cref="CustomTableOfContents"/>.
        /// </summary>
        CustomTableOfContents,
        /// <summary>
        /// Gallery default value should be the <see cref="CustomBibliography"/>.
        /// </summary>
        CustomBibliography,
        /// <summary>
        /// Gallery default value should be the <see cref="Custom1"/>.
        /// </summary>
        Custom1,
        /// <summary>
        /// Gallery default value should be the <see cref="Custom2"/>.
        /// </summary>
        Custom2,
        /// <summary>
        /// Gallery default value should be the <see cref="Custom3"/>.
        /// </summary>
        Custom3,
        /// <summary>
        /// Gallery default value should be the <see cref="Custom4"/>.
        /// </summary>
        Custom4,
        /// <summary>
        /// Gallery default value should be the <see cref="Custom5"/>.
        /// </summary>
        Custom5,
    }

    /// <summary>
    /// Specifies the insert options for building blocks.
    /// </summary>
    [Flags]
    public enum BuildingBlockInsertOptions
    {
        /// <summary>
        /// Default behaviors in Word application should be used.
        /// </summary>
        Content = 0,
        /// <summary>
        /// Create a new paragraph after inserting the building block.
        /// </summary>
        Paragraph = 1,
        /// <summary>
        /// Create a new page after inserting the building block.
        /// </summary>
        Page = 2,
    }

    /// <summary>
    /// Specifies the building block type.
    /// </summary>
    [Flags]
    public enum BuildingBlockType
    {
        /// <summary>
        /// None.
        /// </summary>
        None = 0,
        /// <summary>
        /// Normal.
        /// </summary>
        Normal = 1,
        /// <summary>
        /// AutoExpansive.
        /// </summary>
        AutoExp = 2,
        /// <summary>
        /// Toolbar.
        /// </summary>
        Toolbar = 4,
        /// <summary>
        /// Speller.
        /// </summary>
        Speller = 8,
        /// <summary>
        /// Form field.
        /// </summary>
        FormField = 16,
        /// <summary>
        /// Content controls placeholder text.
        /// </summary>
        ContentControlPlaceholder = 32,
        /// <summary>
        /// All.
        /// </summary>
        All = 63
    }

    /// <summary>
    /// Specifies the glow preset Id.
    /// </summary>
    public enum BuiltInGlowId
    {
        /// <summary>
        /// No glow.
        /// </summary>
        None,
        /// <summary>
        /// Relaxed radius5, accent 1.
        /// </summary>
        Radius5Accent1,
        /// <summary>
        /// Relaxed radius5, accent 2.
        /// </summary>
        Radius5Accent2,
        /// <summary>
        /// Relaxed radius5, accent 3.
        /// </summary>
        Radius5Accent3,
        /// <summary>
        /// Relaxed radius5, accent 4.
        /// </summary>
        Radius5Accent4,
        /// <summary>
        /// Relaxed radius5, accent 5.
        /// </summary>
        Radius5Accent5,
        /// <summary>
        /// Relaxed radius5, accent 6.
        /// </summary>
        Radius5Accent6,
        /// <summary>
        /// Relaxed radius8, accent 1.
        /// </summary>
        Radius8Accent1,
        /// <summary>
        /// Relaxed radius8, accent 2.
        /// </summary>
        Radius8Accent2,
        /// <summary>
        /// Relaxed radius8, accent 3.
        /// </summary>
        Radius8Accent3,
        /// <summary>
        /// Relaxed radius8, accent 4.
        /// </summary>
        Radius8Accent4,
        /// <summary>
        /// Relaxed radius8, accent 5.
        /// </summary>
        Radius8Accent5,
        /// <summary>
        /// Relaxed radius8, accent 6.
        /// </summary>
        Radius8Accent6,
        /// <summary>
        /// Relaxed radius11, accent 1.
        /// </summary>
        Radius11Accent1,
        /// <summary>
        /// Relaxed radius11, accent 2.
        /// </summary>
        Radius11Accent2,
        /// <summary>
        /// Relaxed radius11, accent 3.
        /// </summary>
        Radius11Accent3,
        /// <summary>
        /// Relaxed radius11, accent 4.
        /// </summary>
        Radius11Accent4,
        /// <summary>
        /// Relaxed radius11, accent 5.
        /// </summary>
        Radius11Accent5,
        /// <summary>
        /// Relaxed radius11, accent 6.
        /// </summary>
        Radius11Accent6,
        /// <summary>
        /// Relaxed radius18, accent 1.
        /// </summary>
        Radius18Accent1,
        /// <summary>
        /// Relaxed radius18, accent 2.
        /// </summary>
        Radius18Accent2,
        /// <summary>
        /// Relaxed radius18, accent 3.
        /// </summary>
        Radius18Accent3,
        /// <summary>
        /// Relaxed radius18, accent 4.
        /// </summary>
        Radius18Accent4,
        /// <summary>
        /// Relaxed radius18, accent 5.
        /// </summary>
        Radius18Accent5,
        /// <summary>
        /// Relaxed radius18, accent 6.
        /// </summary>
        Radius18Accent6,
    }

    /// <summary>
    /// Specifies the built-in list template to use when creating a new list.
    /// </summary>
    public enum BuiltInListTemplateId
    {
        /// <summary>
        /// Specifies the default bullet style.
        /// </summary>
        [HexValue("04090001")]
        BulletDefault,
        /// <summary>
        /// Specifies the default bullet style.
        /// </summary>
        [HexValue("04090003")]
        BulletCircle,
        /// <summary>
        /// Specifies the default bullet style.
        /// </summary>
        [HexValue("04090005")]
        BulletSquare,
        /// <summary>
        /// Specifies the default bullet style.
        /// </summary>
        [HexValue("04090007")]
        BulletPicture,
        /// <summary>
        /// Specifies the default bullet style.
        /// </summary>
        [HexValue("04090009")]
        BulletDiamonds,
        /// <summary>
        /// Specifies the default bullet style.
        /// </summary>
        [HexValue("0409000B")]
        BulletArrowHead,
        /// <summary>
        /// Specifies the default bullet style.
        /// </summary>
        [HexValue("0409000D")]
        BulletTick,

        /// <summary>
        /// Specifies the default numbered list style.
        /// </summary>
        [HexValue("0409000F")]
        NumberDefault,
        /// <summary>
        /// Specifies the default numbered list style.
        /// </summary>
        [HexValue("04090011")]
        NumberArabicParenthesis,
        /// <summary>
        /// Specifies the default numbered list style.
        /// </summary>
        [HexValue("04090013")]
        NumberUppercaseRomanDot,
        /// <summary>
        /// Specifies the default numbered list style.
        /// </summary>
        [HexValue("04090015")]
        NumberUppercaseLetterDot,
        /// <summary>
        /// Specifies the default numbered list style.
        /// </summary>
        [HexValue("04090017")]
        NumberLowercaseLetterParenthesis,
        /// <summary>
        /// Specifies the default numbered list style.
        /// </summary>
        [HexValue("04090019")]
        NumberLowercaseLetterDot,
        /// <summary>
        /// Specifies the default numbered list style.
        /// </summary>
        [HexValue("0409001B")]
        NumberLowercaseRomanDot,

        /// <summary>
        /// Specifies the default multilevel list style.
        /// </summary>
        [HexValue("0409001D")]
        OutlineNumbers,
        /// <summary>
        /// Specifies the default multilevel list style.
        /// </summary>
        [HexValue("0409001F")]
        OutlineLegal,
        /// <summary>
        /// Specifies the default multilevel list style.
        /// </summary>
        [HexValue("04090021")]
        OutlineBullets,
        /// <summary>
        /// Specifies the default multilevel list style.
        /// </summary>
        [HexValue("04090023")]
        OutlineHeadingsArticleSection,
        /// <summary>
        /// Specifies the default multilevel list style.
        /// </summary>
        [HexValue("04090025")]
        OutlineHeadingsLegal,
        /// <summary>
        /// Specifies the default multilevel list style.
        /// </summary>
        [HexValue("04090027")]
        OutlineHeadingsNumbers,
        /// <summary>
        /// Specifies the default multilevel list style.
        /// </summary>
        [HexValue("04090029")]
        OutlineHeadingsChapter,
    }

    /// <summary>
    /// Specifies a preset Id for a reflection.
    /// </summary>
    public enum BuiltInReflectionId
    {
        /// <summary>
        /// No reflection.
        /// </summary>
        None,
        /// <summary>
        /// Reflection with touching, 4px blur.
        /// </summary>
        TightTouching,
        /// <summary>
        /// Reflection with touching, 8px blur.
        /// </summary>
        HalfTouching,
        /// <summary>
        /// Reflection with touching, 12px blur.
        /// </summary>
        FullTouching,
        /// <summary>
        /// Reflection with 4px offset, 4px blur.
        /// </summary>
        Tight4Offset,
        /// <summary>
        /// Reflection with 4px offset, 8px blur.
        /// </summary>
        HalfT4Offset,
        /// <summary>
        /// Reflection with 4px offset, 12px blur.
        /// </summary>
        Full4Offset,
        /// <summary>
        /// Reflection with 8px offset, 4px blur.
        /// </summary>
        Tight8Offset,
        /// <summary>
        /// Reflection with 8px offset, 8px blur.
        /// </summary>
        HalfT8Offset,
        /// <summary>
        /// Reflection with 8px offset, 12px blur.
        /// </summary>
        Full8Offset,
    }

    /// <summary>
    /// Specifies the shadow preset Id.
    /// </summary>
    public enum BuiltInShadowId
    {
        /// <summary>
        /// No shadow.
        /// </summary>
        None,
        /// <summary>
        /// Offset bottom right shadow - outer.
        /// </summary>
        OffsetBottomRight,
        /// <summary>
        /// Offset bottom shadow - outer.
        /// </summary>
        OffsetBottom,
        /// <summary>
        /// Offset bottom left shadow - outer.
        /// </summary>
        OffsetBottomLeft,
        /// <summary>
        /// Offset right shadow - outer.
        /// </summary>
        OffsetRight,
        /// <summary>
        /// Offset center shadow - outer.
        /// </summary>
        OffsetCenter,
        /// <summary>
        /// Offset left shadow - outer.
        /// </summary>
        OffsetLeft,
        /// <summary>
        /// Offset top right shadow - outer.
        /// </summary>
        OffsetTopRight,
        /// <summary>
        /// Offset top shadow - outer.
        /// </summary>
        OffsetTop,
        /// <summary>
        /// Offset top left shadow - outer.
        /// </summary>
        OffsetTopLeft,
        /// <summary>
        /// Inside top left shadow - inner.
        /// </summary>
        InsideTopLeft,
        /// <summary>
        /// Inside top shadow - inner.
        /// </summary>
        InsideTop,
        /// <summary>
        /// Inside top right shadow - inner.
        /// </summary>
        InsideTopRight,
        /// <summary>
        /// Inside left shadow - inner.
        /// </summary>
        InsideLeft,
        /// <summary>
        /// Inside center shadow - inner.
        /// </summary>
        InsideCenter,
        /// <summary>
        /// Inside right shadow - inner.
        /// </summary>
        InsideRight,
        /// <summary>
        /// Inside bottom left shadow - inner.
        /// </summary>
        InsideBottomLeft,
        /// <summary>
        /// Inside bottom shadow - inner.
        /// </summary>
        InsideBottom,
        /// <summary>
        /// Inside bottom right shadow - inner.
        /// </summary>
        InsideBottomRight,
        /// <summary>
        /// Above altered upper left visual appearance shadow - perspective.
        /// </summary>
        ProspectiveUpperLeft,
        /// <summary>
        /// Above altered upper right visual appearance shadow - perspective.
        /// </summary>
        ProspectiveUpperRight,
        /// <summary>
        /// Below shadow - perspective.
        /// </summary>
        ProspectiveBelow,
        /// <summary>
        /// Below altered lower left visual appearance shadow - perspective.
        /// </summary>
        ProspectiveLowerLeft,
        /// <summary>
        /// Below altered lower right visual appearance shadow - perspective.
        /// </summary>
        ProspectiveLowerRight,
    }
}
