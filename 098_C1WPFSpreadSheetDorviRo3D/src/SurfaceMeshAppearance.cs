namespace C1.WPF.SpreadSheet.DorviRo3D
{
    /// <summary>
    /// The mesh appereance.
    /// </summary>
    public enum SurfaceMeshAppearance
    {
        /// <summary>
        /// No mesh strips are displayed.
        /// </summary>
        None,

        /// <summary>
        /// Only the lines of constant x are displayed.
        /// </summary>
        X,

        /// <summary>
        /// Only the lines of constant y are displayed.
        /// </summary>
        Y,

        /// <summary>
        /// Both the lines of constant x and constant y are displayed.
        /// </summary>
        XY
    }
}
