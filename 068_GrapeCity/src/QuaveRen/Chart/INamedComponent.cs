namespace GrapeCity.QuaveRen.Chart
{
  /// <summary>
  /// Interface for every graph object, that will be sent (or received) as a part of package
  /// must have name.
  /// </summary>
  public interface INamedComponent
  {
    /// <summary>
    /// Every object that passed inside and outside over packet model must have name property.
    /// </summary>
    string Name { get; set; }
  }
}
