/*
 * A value encoding using stock field names, an optional aggregate and a null-exclusion flag.
 */
namespace GrapeCity.DataVisualization.Options {
  public interface IStockFieldValueEncodingOption
      : IValueEncodingOption, IOption {
    IStockFieldOption field { get; set; }
    Aggregate? aggregate { get; set; }
    bool excludeNulls { get; set; }
  }
}
