namespace GrapeCity.Documents.Text
{
    /// <summary>
    /// Stored as a byte, so the list must stay within 256 members; the values are implicit and
    /// follow declaration order, so inserting a member renumbers every later one.
    /// </summary>
    internal enum BidiClass : byte
    {
        /// <summary>
        /// [AL]	Arabic Letter	U+0627 ARABIC LETTER ALEF
        /// </summary>
        AL,
        /// <summary>
        /// [AN]	Arabic Number	U+0660 ARABIC-INDIC DIGIT ZERO
        /// </summary>
        AN,
        /// <summary>
        /// [B]	Paragraph Separator	U+000A LINE FEED (LF)
        /// </summary>
        B,
        /// <summary>
        /// [BN]	Boundary Neutral	U+200B ZERO WIDTH SPACE
        /// </summary>
        BN,
        /// <summary>
        /// [CS]	Common Number Separator	U+066C ARABIC THOUSANDS SEPARATOR
        /// </summary>
        CS,
        /// <summary>
        /// [EN]	European Number	U+0030 DIGIT ZERO
        /// </summary>
        EN,
        /// <summary>
        /// [ES]	European Number Separator	U+002B PLUS SIGN
        /// </summary>
        ES,
        /// <summary>
        /// [ET]	European Number Terminator	U+20A0 EURO-CURRENCY SIGN
        /// </summary>
        ET,
        /// <summary>
        /// [FSI]	First Strong Isolate	U+2068 FIRST STRONG ISOLATE
        /// </summary>
        FSI,
        /// <summary>
        /// [L]	Left to Right	U+0041 LATIN CAPITAL LETTER A
        /// </summary>
        L,
        /// <summary>
        /// [LRE]	Left-to-Right Embedding	U+202A LEFT-TO-RIGHT EMBEDDING
        /// </summary>
        LRE,
        /// <summary>
        /// [LRI]	Left-to-Right Isolate	U+2066 LEFT-TO-RIGHT ISOLATE
        /// </summary>
        LRI,
        /// <summary>
        /// [LRO]	Left-to-Right Override	U+202D LEFT-TO-RIGHT OVERRIDE
        /// </summary>
        LRO,
        /// <summary>
        /// [NSM]	Nonspacing Mark	U+0300 COMBINING GRAVE ACCENT
        /// </summary>
        NSM,
        /// <summary>
        /// [ON]	Other Neutral	U+0021 EXCLAMATION MARK
        /// </summary>
        ON,
        /// <summary>
        /// [PDF]	Pop Directional Format	U+202C POP DIRECTIONAL FORMATTING
        /// </summary>
        PDF,
        /// <summary>
        /// [PDI]	Pop Directional Isolate	U+2069 POP DIRECTIONAL ISOLATE
        /// </summary>
        PDI,
        /// <summary>
        /// [R]	Right to Left	U+05D0 HEBREW LETTER ALEF
        /// </summary>
        R,
        /// <summary>
        /// [RLE]	Right-to-Left Embedding	U+202B RIGHT-TO-LEFT EMBEDDING
        /// </summary>
        RLE,
        /// <summary>
        /// [RLI]	Right-to-Left Isolate	U+2067 RIGHT-TO-LEFT ISOLATE
        /// </summary>
        RLI,
        /// <summary>
        /// [RLO]	Right-to-Left Override	U+202E RIGHT-TO-LEFT OVERRIDE
        /// </summary>
        RLO,
        /// <summary>
        /// [S]	Segment Separator	U+0009 CHARACTER TABULATION
        /// </summary>
        S,
        /// <summary>
        /// [WS]	White Space	U+0020 SPACE
        /// </summary>
        WS,
    }
}
