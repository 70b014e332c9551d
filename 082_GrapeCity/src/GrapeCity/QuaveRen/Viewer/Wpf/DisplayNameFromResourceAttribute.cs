using System.ComponentModel;
namespace GrapeCity.QuaveRen.Viewer.Wpf
{
  /// <summary>
  /// The name is looked up on every read, so it follows the current UI culture.
  /// </summary>
  internal class DisplayNameFromResourceAttribute : DisplayNameAttribute
  {
    /// <summary>
    /// An unknown resource name makes GetString return null.
    /// </summary>
    private readonly string _resourceName;
    public DisplayNameFromResourceAttribute(string resourceName)
    {
      _resourceName = resourceName;
    }
    /// <summary>
    /// Gets the name that is displayed in a visual environment such as a Properties window.
    /// </summary>
    public override string DisplayName => WpfResources.ResourceManager.GetString(_resourceName);
  }
}
