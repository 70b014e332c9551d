namespace GrapeCity.Documents.Drawing
{
    /// <summary>
    /// Specifies how the interior of a figure is determined.
    /// </summary>
    public enum FillMode
    {
        /// <summary>
        /// The alternative fill mode.
        /// </summary>
        Alternate,

        /// <summary>
        /// The winding fill mode.
        /// </summary>
        Winding
    }
}
