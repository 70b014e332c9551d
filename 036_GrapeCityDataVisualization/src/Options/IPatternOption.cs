namespace GrapeCity.DataVisualization.Options
{
  using System.Collections.Generic;

    /// <summary>
    /// pattern option interface
    /// </summary>
    public interface IPatternOption
        : IColorOption, IOption
    {
        /// <summary>
        /// The background color of the pattern.
        /// </summary>
        IColorOption color { get; set; }
        /// <summary>
        /// The pattern array contains the svg path and the style properties of the pattern representation.
        /// </summary>
        List<IPathWithStyleOption> pattern { get; set; }
    }
}
