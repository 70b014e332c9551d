namespace GrapeCity.Documents.Imaging.SixLabors.Formats.Png.Filters
{
    /// <summary>
    /// The explicit values 0 to 4 are the PNG per-scanline filter type bytes. Differences wrap
    /// modulo 256, so a byte of 10 with a predictor of 200 is stored as 66.
    /// </summary>
    internal enum FilterType
    {
        /// <summary>
        /// Each byte is unchanged.
        /// </summary>
        None = 0x00,

        /// <summary>
        /// Each byte is replaced with the difference between it and the byte corresponding to it in the left pixel or the byte corresponding to it in the first pixel.
        /// </summary>
        Sub = 0x01,

        /// <summary>
        /// Each byte is replaced with the difference between it and the byte corresponding to it in the scanline above.
        /// </summary>
        Up = 0x02,

        /// <summary>
        /// Each byte is replaced with the difference between it and the average of the bytes corresponding to it in the left pixel and in the scanline above.
        /// </summary>
        Average = 0x03,

        /// <summary>
        /// Each byte is replaced with the difference between it and the result of running the paeth prediction algorithm on the left and up-left pixel and corresponding byte.
        /// </summary>
        Paeth = 0x04
    }
}
