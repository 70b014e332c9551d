namespace GrapeCity.QuaveRen.Extensibility.Rendering.Drawing
{
    /// <summary>
    /// Specifies the weight of a font.
    /// </summary>
    public enum FontWeight
    {
        /// <summary>
        /// Lighter than the inherited weight.
        /// </summary>
        Lighter = 0,
        /// <summary>
        /// Thin.
        /// </summary>
        Thin = 100,
        /// <summary>
        /// Extra light.
        /// </summary>
        ExtraLight = 200,
        /// <summary>
        /// Light.
        /// </summary>
        Light = 300,
        /// <summary>
        /// Normal.
        /// </summary>
        Normal = 400,
        /// <summary>
        /// Medium.
        /// </summary>
        Medium = 500,
        /// <summary>
        /// Semi bold.
        /// </summary>
        SemiBold = 600,
        /// <summary>
        /// Bold.
        /// </summary>
        Bold = 700,
        /// <summary>
        /// Extra bold.
        /// </summary>
        ExtraBold = 800,
        /// <summary>
        /// Heavy.
        /// </summary>
        Heavy = 900,
        /// <summary>
        /// Bolder than the inherited weight.
        /// </summary>
        Bolder = 1000
    }
}
