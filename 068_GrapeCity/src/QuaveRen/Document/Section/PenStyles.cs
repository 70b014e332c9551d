namespace GrapeCity.QuaveRen.Document.Section
{
    /// <summary>
    /// <para>Defines the style values for pens.
    /// </para>
    /// </summary>
    public enum PenStyles : byte
    {
        /// <summary>
        /// Transparent.
        /// </summary>
        Transparent = 0,

        /// <summary>
        /// Solid.
        /// </summary>
        Solid = 1,
        /// <summary>
        /// Dash.
        /// </summary>
        Dash = 2,
        /// <summary>
        /// Dot.
        /// </summary>
        Dot = 3,
        /// <summary>
        /// Dash dot.
        /// </summary>
        DashDot = 4,
        /// <summary>
        /// Dash dot dot.
        /// </summary>
        DashDotDot = 5
    }
}
