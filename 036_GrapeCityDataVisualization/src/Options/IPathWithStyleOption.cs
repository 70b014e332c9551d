namespace GrapeCity.DataVisualization.Options
{
    /// <summary>
    /// path with style option interface
    /// </summary>
    public interface IPathWithStyleOption
        : IOption
    {
        /// <summary>
        /// The style of the path.
        /// </summary>
        IStyleOption style { get; set; }
        /// <summary>
        /// The content of the path.
        /// </summary>
        string content { get; set; }
    }
}
