namespace C1.WPF.SpreadSheet.DorviRo3D
{
    /// <summary>
    /// Describes the various plane appearances (color fill mode).
    /// </summary>
    public enum PlaneAppearance
    {
        /// <summary>
        /// The plane is default color.
        /// </summary>
        None,
        /// <summary>
        /// The plane color is set according to its y value.
        /// </summary>
        Contour,
        /// <summary>
        /// The plane color is set according to its zone which is located in.
        /// </summary>
        Zone,
        /// <summary>
        /// The plane color is set according to both its y value and zone which is located in.
        /// </summary>
        ZoneContour
    }
}
