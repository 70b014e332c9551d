namespace C1.WPF.SpreadSheet.DorviRo3D
{
    /// <summary>
    /// The legend's position.
    /// </summary>
    public enum LegendPosition
    {
        /// <summary>
        /// The legend is on the left.
        /// </summary>
        Left,

        /// <summary>
        /// The legend is at the top.
        /// </summary>
        Top,

        /// <summary>
        /// The legend is on the right.
        /// </summary>
        Right,

        /// <summary>
        /// The legend is at the bottom.
        /// </summary>
        Bottom,

		/// <summary>
		/// The legend is hidden.
		/// </summary>
		None
    }
}
