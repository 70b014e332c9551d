namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    /// <summary>
    /// Enum for control anti-aliasing option in exported page images.
    /// </summary>
    public enum AntiAliasing
    {
        /// <summary>
        /// Anti-aliasing for both text and page elements (graphic components and images).
        /// </summary>
        All = 0,

        /// <summary>
        /// No anti-aliasing.
        /// </summary>
        None,

        /// <summary>
        /// Anti-aliasing for text only.
        /// </summary>
        Text,

        /// <summary>
        /// Anti-aliasing for page elements (graphic components and images).
        /// </summary>
        Graphics
    }
}
