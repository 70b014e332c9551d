namespace GrapeCity.QuaveRen.Extensibility.Rendering.Drawing
{
    /// <summary>
    /// Specifies the decoration of a font.
    /// </summary>
    public enum FontDecoration : byte
    {
        /// <summary>
        /// No decoration.
        /// </summary>
        None = 0,
        /// <summary>
        /// Underlined text.
        /// </summary>
        Underline = 1,
        /// <summary>
        /// Overlined text.
        /// </summary>
        Overline = 2,
        /// <summary>
        /// Struck-through text.
        /// </summary>
        Linethrough = 3
    }
}
