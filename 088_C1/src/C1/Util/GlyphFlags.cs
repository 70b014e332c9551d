using System;

namespace C1.Util
{
    /// <summary>
    /// Flags share bit fields. Test the Arabic joining, baseline and class groups with their masks,
    /// not with HasFlag. Their zero members equal None, so HasFlag on them is always true.
    /// </summary>
    [Flags]
    internal enum GlyphFlags
    {
        None = 0,

        ClusterStart = 0x1, // Mutually exclusive with None (i.e. out of cluster)
        RunStart = 0x2, // Implies ClusterStart; mutually exclusive with None (i.e. not at run start).
        GSubRunStart = 0x4, // first glyph receiving GSub substitutions.
        GPosRunStart = 0x8, // first glyph receiving GPos positioning.

        BreakGPosContext = 0x10, // GPos context should break at this glyph; postscript fonts only.

        // Vertical orientation: default is horizontal writing
        Vertical = 0x20, // When placed in a vertical writing system.
        Sideways = 0x40, // When placed horizontally in a vertical writing system.

        // For use by the client.
        NoKerning = 0x80,

        // Arabic joining types - advisory classification.
        XN = 0x000, // A non-joining type of character.
        /// <summary>
        /// Joining types occupy the two bits 0x300. XM equals XR | XL, so (flags &amp;
        /// ArabicJoiningMask) == XM means dual-joining.
        /// </summary>
        XR = 0x100, // A shaping character of the right-joining type.
        XL = 0x200, // A shaping character of the left-joining type.
        XM = 0x300, // A dual-joining shaping character.

        ArabicJoiningMask = 0x300,

        IsInlineObject = 0x400, // Glyph is a text-side-scripted object
        IsTab = 0x800, // Glyph is a tab character

        // Choices for alignment (relevant only when there is TextLayoutOptions.AlignToBaseline)
        RomanBaseline = 0x000,
        /// <summary>
        /// The baseline occupies the two bits 0x3000. For example, (flags &amp; BaselineMask) ==
        /// 0x2000 selects MathBaseline.
        /// </summary>
        IdeographicBaseline = 0x1000,
        MathBaseline = 0x2000,
        HangingBaseline = 0x3000,

        BaselineMask = 0x3000,

        // Choices for join strategy
        OtherClass = 0x0000,
        /// <summary>
        /// The class occupies the two bits 0xC000. MarkClass is BaseClass | LigatureClass, so
        /// compare the masked value rather than testing single bits.
        /// </summary>
        BaseClass = 0x4000,
        LigatureClass = 0x8000,
        MarkClass = 0xC000,

        ClassMask = 0xC000,  // used to describe kind of glyph for unstyled text, basically spacing or nonspacing

        // Has no advance width?
        NoAdvance = 0x10000,

        // Insture as tab character with alignment specified?
        TabWithAlignment = 0x20000
    }
}
