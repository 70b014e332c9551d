namespace GrapeCity.QuaveRen.Extensibility.Drawing
{
    /// <summary>
    /// Enum that specifies the units of measure that are used when rendering an image or graphics on a device. Replacement for System.Drawing.GraphicsUnit.
    /// </summary>
    public enum GraphicsUnitEx
    {
        /// <summary>
        /// Specifies the world coordinate system unit as the unit of measure.
        /// </summary>
        World,
        /// <summary>
        /// Specifies a device unit as the unit of measure.
        /// </summary>
        Display,
        /// <summary>
        /// Specifies a pixel as the unit of measure.
        /// </summary>
        Pixel,
        /// <summary>
        /// Specifies a printer's point (1/72 inch) as the unit of measure.
        /// </summary>
        Point,
        /// <summary>
        /// Specifies the inch as the unit of measure.
        /// </summary>
        Inch,
        /// <summary>
        /// Specifies the document unit (1/300 inch) as the unit of measure.
        /// </summary>
        Document,
        /// <summary>
        /// Specifies the millimeter as the unit of measure.
        /// </summary>
        Millimeter
    }

    /// <summary>
    /// Specifies whether new transformations are applied before or after existing transformations. Replacement for System.Drawing.Drawing2D.MatrixOrder.
    /// </summary>
    public enum MatrixOrderEx
    {
        /// <summary>
        /// The new transformation is applied before the old transformation.
        /// </summary>
        Prepend,
        /// <summary>
        /// The new transformation is applied after the old transformation.
        /// </summary>
        Append
    }

    /// <summary>
    /// Specifies how to smooth edges. Replacement for System.Drawing.Drawing2D.SmoothingMode.
    /// </summary>
    public enum SmoothingModeEx
    {
        /// <summary>
        /// Antialiased rendering.
        /// </summary>
        AntiAlias = 4,
        /// <summary>
        /// Default mode.
        /// </summary>
        Default = 0,
        /// <summary>
        /// High quality, low speed rendering.
        /// </summary>
        HighQuality = 2,
        /// <summary>
        /// High speed, low quality rendering.
        /// </summary>
        HighSpeed = 1,
        /// <summary>
        /// An invalid mode.
        /// </summary>
        Invalid = -1,
        /// <summary>
        /// No antialiasing.
        /// </summary>
        None = 3,
    }

    /// <summary>
    /// Specifies how text is rendered. Replacement for System.Drawing.Text.TextRenderingHint.
    /// </summary>
    public enum TextRenderingHintEx
    {
	    /// <summary>
        /// Text is rendered using the system default rendering mechanism.
        /// </summary>
        SystemDefault = 0,
        /// <summary>
        /// Each character is drawn using its glyph bitmap.
        /// </summary>
        SingleBitPerPixelGridFit = 1,
        /// <summary>
        /// Each character is drawn using its glyph bitmap.
        /// </summary>
        SingleBitPerPixel = 2,
        /// <summary>
        /// Each character is drawn using its glyph anti-aliased bitmap.
        /// </summary>
        AntiAliasGridFit = 3,
        /// <summary>
        /// Each character is drawn using its glyph anti-aliased bitmap.
        /// </summary>
        AntiAlias = 4,
        /// <summary>
        /// Each character is drawn using its glyph ClearType bitmap or anti-aliased.
        /// </summary>
        ClearTypeGridFit = 5,
	}
}
