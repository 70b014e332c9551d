/*
 * Names the high, low, open, close and x fields of a stock point.
 */
namespace GrapeCity.DataVisualization.Options {
  public interface IStockFieldOption:IOption
  {
    string high { get; set; }

    string low { get; set; }

    string open { get; set; }

    string close { get; set; }

    string x { get; set; }
  }
}
