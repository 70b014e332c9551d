/*
 * Lists the bidirectional character classes. LeftToRight is the first member, so a default value
 * of this type is LeftToRight.
 */
namespace GrapeCity.QuaveRen.FormattedText.Layout.Utils
{
    /// <summary>
    /// Unicode classes from the Unicode Bidirectional Algorithm.
    /// <see href="https://unicode.org/reports/tr9"/>
    /// </summary>
    internal enum UnicodeClass
    {
        LeftToRight,
        RightToLeft,
        EuropeanNumber,
        EuropeanSeparator,
        EuropeanTerminator,
        ArabicNumber,
        CommonSeparator,
        ParagraphSeparator,
        SegmentSeparator,
        WhiteSpace,
        OtherNeutral,
        BoundaryNeutral,
        NonSpacingMark,
        ArabicLetter,
        EmbedRtl,
        /// <summary>
        /// The members from here on are the explicit embedding, override and pop formatting
        /// classes.
        /// </summary>
        EmbedLtr,
        OverrideRtl,
        OverrideLtr,
        Pop
    }
}
