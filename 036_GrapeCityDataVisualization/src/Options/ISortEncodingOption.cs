namespace GrapeCity.DataVisualization.Options {
  /// <summary>
  /// sort encoding option
  /// </summary>
  public interface ISortEncodingOption: IEncodingOption,IOption
  {
    /// <summary>
    /// Order is always set; aggregate is optional.
    /// </summary>
    OrderType order { get; set; }
    Aggregate? aggregate { get; set; }
  }
}
