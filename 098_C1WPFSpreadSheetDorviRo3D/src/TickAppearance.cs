namespace C1.WPF.SpreadSheet.DorviRo3D
{
    /// <summary>
    /// Represents appearance of tick marks.
    /// </summary>
    public enum TickAppearance
    {
        /// <summary>
        /// The tick marks look like small dots.
        /// </summary>
        Dot,

        /// <summary>
        /// The tick marks look like small lines.
        /// </summary>
        Line
    }
}
