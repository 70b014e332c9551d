/*
 * A plot area that also carries the parallel plot's axis configuration.
 */
namespace GrapeCity.DataVisualization.Options {
  public interface IParallelPlotAreaOption : IPlotAreaOption, IOption {
    IParallelConfigOption parallel { get; set; }
  }
}
