namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    /// <summary>
    /// Specifies the return type of the DataVisualizer
    /// </summary>
    internal enum DataVisualizerReturnType
    {
        /// <summary>
        /// Specifies that the return type is Color
        /// </summary>
        Color,

        /// <summary>
        /// Specifies that the return type is Image
        /// </summary>
        Image
    }
}
