namespace GrapeCity.DataVisualization.Options {
  /// <summary>
  /// size option interface
  /// the size channel (x, y, radius) ,the result size(x,y,radius) is to the same
  /// </summary>
  public interface ISizeOption:IOption
  {
    /// <summary>
    /// The Size Width
    /// </summary>
    IValueOption width { get; set; }

    /// <summary>
    /// The Size Height
    /// </summary>
    IValueOption height { get; set; }
  }
}
