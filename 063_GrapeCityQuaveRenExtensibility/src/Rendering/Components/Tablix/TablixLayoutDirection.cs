namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix
{
    /// <summary>
    /// Specifies the layout direction of a tablix.
    /// </summary>
    public enum TablixLayoutDirection
    {
        /// <summary>
        /// Left to right.
        /// </summary>
        LTR = 0,

        /// <summary>
        /// Right to left.
        /// </summary>
        RTL = 1,
    }
}
