namespace C1.Util
{
    /// <summary>
    /// Names for the values of the Unicode bidi class property.
    /// </summary>
    internal enum BidiClass: byte
    {
        /// <summary>
        /// Values start at 0 in alphabetical order. Since the enum is stored as a byte, inserting
        /// or reordering members changes the stored numbers.
        /// </summary>
        AL,
        AN,
        B,
        BN,
        CS,
        EN,
        ES,
        ET,
        FSI,
        L,
        LRE,
        LRI,
        LRO,
        NSM,
        ON,
        PDF,
        PDI,
        R,
        RLE,
        RLI,
        RLO,
        S,
        WS
    }
}
