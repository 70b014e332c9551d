namespace GrapeCity.QuaveRen.Extensibility.Drawing
{
    /// <summary>
    /// Specifies the unit of measure for the given data.
    /// </summary>
    public enum GraphicsUnitEx
    {
        /// <summary>
        /// These values match the System.Drawing GraphicsUnit numbering, so a cast between the two
        /// keeps the same unit.
        /// </summary>
        World = 0,
        Display = 1,
        Pixel = 2,
        Point = 3,
        Inch = 4,
        Document = 5,
        Millimeter = 6
    }

    /// <summary>
    /// Specifies the order in which to append and prepend transformations.     
    /// </summary>
    public enum MatrixOrderEx
    {
        /// <summary>
        /// Numbered like System.Drawing MatrixOrder, so the two can be cast to each other.
        /// </summary>
        Prepend = 0,
        Append = 1
    }

    /// <summary>
    /// Specifies whether smoothing (antialiasing) is applied to lines and curves 
    /// and the edges of filled areas.     
    /// </summary>
    public enum SmoothingModeEx
    {
        /// <summary>
        /// Declared out of numeric order. The values, including Invalid = -1, match System.Drawing
        /// SmoothingMode and must not be renumbered.
        /// </summary>
        AntiAlias = 4,
        Default = 0,
        HighQuality = 2,
        HighSpeed = 1,
        Invalid = -1,
        None = 3
    }

    /// <summary>
    /// Specifies the quality of text rendering.     
    /// </summary>
    public enum TextRenderingHintEx
    {
        /// <summary>
        /// Values 0 to 5 match System.Drawing TextRenderingHint, so casting keeps the meaning.
        /// </summary>
        SystemDefault = 0,
        SingleBitPerPixelGridFit = 1,
        SingleBitPerPixel = 2,
        AntiAliasGridFit = 3,
        AntiAlias = 4,
        ClearTypeGridFit = 5
    }
}
