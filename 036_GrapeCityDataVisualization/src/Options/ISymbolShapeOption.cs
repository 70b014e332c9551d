namespace GrapeCity.DataVisualization.Options
{
    using System;

    /// <summary>
    /// The name or content string defines the shape.
    /// </summary>
    public interface ISymbolShapeOption:IOption
    {
        string name { get; set; }
        /// <summary>
        /// PathData and String representing a sequence of path and attribute.
        /// </summary>
        string content { get; set; }
    }
}
