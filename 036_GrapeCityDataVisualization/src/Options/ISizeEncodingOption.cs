namespace GrapeCity.DataVisualization.Options {
  /// <summary>
  /// size encoding option
  /// the size channel (x, y, radius) ,result size(x,y,radius) to the same
  /// </summary>
  public interface ISizeEncodingOption:IEncodingOption,IOption
  {
    /// <summary>
    /// Optional aggregate and sort.
    /// </summary>
    Aggregate? aggregate { get; set; }
    ISortEncodingOption sort { get; set; }
  }
}
