namespace C1.WPF.SpreadSheet.DorviRo3D
{
    /// <summary>
    /// Legend's orientation mode.
    /// </summary>
    public enum LegendOrientation
    {
        /// <summary>
        /// Automatically chooses orientation.
        /// </summary>
        Auto,

        /// <summary>
        /// Legend is horizontal.
        /// </summary>
        Horizontal,

        /// <summary>
        /// Legend is vertical.
        /// </summary>
        Vertical
    }
}
