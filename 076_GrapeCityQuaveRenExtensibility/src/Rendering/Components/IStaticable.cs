// IStaticable, moved unchanged out of Rendering.Components.cs (an older one-file copy of the extension API,
// left out): no other part declares it.
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
  /// <summary>
  /// Defines methods to check whether an instance is static.
  /// </summary>
  public interface IStaticable
  {
    /// <summary>
    /// Gets a value indicating whether a text item value is static.
    /// </summary>
    bool IsStatic { get; }
  }
}
