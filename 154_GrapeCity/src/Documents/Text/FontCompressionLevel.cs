namespace GrapeCity.Documents.Text
{
    /// <summary>
    /// Specifies the level of data compression used in creating the output.
    /// </summary>
    internal enum FontCompressionLevel
    {
        /// <summary>
        /// No compression. Use <c>FontCompressionLevel.Store</c> when speed is the overriding consideration.
        /// </summary>
        Store = 0,
        /// <summary>
        /// Compression sufficient for most purposes. Use <c>FontCompressionLevel.Fast</c> if speed is an overriding consideration to file size and compression level.
        /// </summary>
        Fast = 1,
        /// <summary>
        /// Maximum compression. Use <c>FontCompressionLevel.Default</c> when file size and compression level are an overriding consideration to speed.
        /// </summary>
        Default = 2,
    }
}
