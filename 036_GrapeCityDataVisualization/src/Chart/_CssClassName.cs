namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// The class names to set to the class attribute of the text element.
    /// </summary>
    public class _CssClassName
    {
        /// <summary>
        /// The class name of the grid line for the major ticks.
        /// </summary>
        public const string _gridLineMajor = "gcdv-gridline-major";

        /// <summary>
        /// The class name of the grid line for the minor ticks.
        /// </summary>
        public const string _gridLineMinor = "gcdv-gridline-minor";

        /// <summary>
        /// The class name of the connecting lines.
        /// </summary>
        public const string _connectingLine = "gcdv-connecting-line";

        /// <summary>
        /// The class name of the labels.
        /// </summary>
        public const string _label = "gcdv-label";
    }
}
