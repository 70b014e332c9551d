namespace GrapeCity.DataVisualization.Options
{
    /// <summary>
    /// rankflow option interface
    /// </summary>
    public interface IRankflowPlotConfigOption 
        : IPlotConfigOption , IOption
    {
        /// <summary>
        /// The rankflow option.
        /// </summary>
	    IRankflowOption rankflow { get; set; }
  }
}
