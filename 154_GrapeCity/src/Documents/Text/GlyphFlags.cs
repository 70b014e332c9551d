using System;
namespace GrapeCity.Documents.Text
{
    /// <summary>
    /// Enumeration of glyph flags.
    /// </summary>
    [Flags]
    public enum GlyphFlags
    {
        /// <summary>
        /// No glyph flags.
        /// </summary>
        None = 0,
        /// <summary>
        /// This glyph starts a cluster of code points.
        /// </summary>
        ClusterStart = 1 << 0,
        /// <summary>
        /// This glyph starts a set of glyphs with the same font.
        /// </summary>
        RunStart = 1 << 1,
        /// <summary>
        /// This glyph commences a GSUB run.
        /// </summary>
        GsubRunStart = 1 << 2,
        /// <summary>
        /// Indicates the glyph is the start of a GPOS run.
        /// </summary>
        GposRunStart = 1 << 3,
        /// <summary>
        /// This glyph forces the end of a GPOS run.
        /// </summary>
        BreakGposContext = 1 << 4,
        /// <summary>
        /// This glyph is being displayed vertically.
        /// </summary>
        Vertical = 1 << 5,
        /// <summary>
        /// This glyph is being displayed sideways.
        /// </summary>
        Sideways = 1 << 6,
        /// <summary>
        /// This glyph is not part of a kerning pair.
        /// </summary>
        NoKerning = 1 << 7,
        /// <summary>
        /// Not an Arabic joining glyph.
        /// </summary>
        XN = 0,
        /// <summary>
        /// A joining glyph that can only join to the right.
        /// </summary>
        XR = 1 << 8,
        /// <summary>
        /// A joining glyph that can only join to the left.
        /// </summary>
        XL = 1 << 9,
        /// <summary>
        /// A joining glyph that can join to both left and right.
        /// </summary>
        XM = XR | XL,
        /// <summary>
        /// Mask for the Arabic joining flags.
        /// </summary>
        ArabicJoiningMask = XM,
        /// <summary>
        /// This glyph starts an inline object.
        /// </summary>
        IsInlineObject = 1 << 10,
        /// <summary>
        /// This glyph starts a tab.
        /// </summary>
        IsTab = 1 << 11,
        /// <summary>
        /// Character has font's default baseline.
        /// </summary>
        RomanBaseline = 0,
        /// <summary>
        /// Character prefers an ideographic baseline.
        /// </summary>
        IdeographicBaseline = 1 << 12,
        /// <summary>
        /// Character prefers a mathematical baseline.
        /// </summary>
        MathBaseline = 1 << 13,
        /// <summary>
        /// Character prefers a hanging baseline.
        /// </summary>
        HangingBaseline = IdeographicBaseline | MathBaseline,
        /// <summary>
        /// Mask for baseline class flags.
        /// </summary>
        BaselineMask = HangingBaseline,
        /// <summary>
        /// Not a base, ligature or mark.
        /// </summary>
        OtherClass = 0,
        /// <summary>
        /// A single glyph occupying one character position.
        /// </summary>
        BaseClass = 1 << 14,
        /// <summary>
        /// A glyph resulting from ligature substitution.
        /// </summary>
        LigatureClass = 1 << 15,
        /// <summary>
        /// A mark; typically combining characters.
        /// </summary>
        MarkClass = BaseClass | LigatureClass,
        /// <summary>
        /// A mask to isolate the mark type bits.
        /// </summary>
        ClassMask = BaseClass | LigatureClass,
        /// <summary>
        /// Don't advance after this glyph.
        /// </summary>
        NoAdvance = 1 << 16,
        /// <summary>
        /// Tab character sets alignment position.
        /// </summary>
        TabWithAlignment = 1 << 17,
        /// <summary>
        /// Typically a rotated glyph where the font doesn't have an upright version.
        /// </summary>
        EmulatedUpright = 1 << 18,
        /// <summary>
        /// Hyphen that appears only at the end of a line.
        /// </summary>
        ConditionalHyphen = 1 << 19,
    }
}
