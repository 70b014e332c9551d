namespace GrapeCity.QuaveRen.Chart
{
  /// <summary>
  /// Provides access to a unique identifier/name for an object instance.
  /// </summary>
  public interface INamedComponent
  {
    /// <summary>
    /// Gets/sets unique identifier/name of the object instance.
    /// </summary>
    string Name{get;set;}
  }
}
