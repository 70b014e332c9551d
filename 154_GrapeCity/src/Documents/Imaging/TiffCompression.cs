namespace GrapeCity.Documents.Imaging
{
    /// <summary>
    /// Values are the TIFF Compression tag codes, so they must not be renumbered.
    /// </summary>
    public enum TiffCompression
    {
        /// <summary>
        /// Software defined encoder's choice.
        /// </summary>
        DontCare = 0x0,

        /// <summary>
        /// No Compression.
        /// </summary>
        NoCompression = 0x1,

        /// <summary>
        /// Modified Huffman for bitonal images only.
        /// </summary>
        CCITT_1D = 0x2,

        /// <summary>
        /// G3 FAX bitonal images only.
        /// </summary>
        Group_3_Fax = 0x3,

        /// <summary>
        /// G4 FAX bitonal images only.
        /// </summary>
        Group_4_Fax = 0x4,

        /// <summary>
        /// Lempel-Ziv & Welch.
        /// </summary>
        LZW = 0x5,

        /// <summary>
        /// Deflate.
        /// </summary>
        Deflate = 0x8,

        /// <summary>
        /// Macintosh RLE, bitonal images only.
        /// </summary>
        PackBits = 0x8005,
        // Other names of the members above, as their callers write them.
        Rle = PackBits,
        CcittG3Fax1D = CCITT_1D,
        CcittG3Fax2D = Group_3_Fax,
        CcittG4Fax = Group_4_Fax,
    }
}
