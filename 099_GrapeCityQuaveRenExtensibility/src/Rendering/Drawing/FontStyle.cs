namespace GrapeCity.QuaveRen.Extensibility.Rendering.Drawing
{
    /// <summary>
    /// Specifies the style of a font.
    /// </summary>
    public enum FontStyle : byte
    {
        /// <summary>
        /// Normal text.
        /// </summary>
        Normal = 0,
        /// <summary>
        /// Italic text.
        /// </summary>
        Italic = 1
    }
}
