using System.Windows.Forms;

#nullable disable
namespace C1.Win.Input
{
  /// <summary>
  ///  Specifies the type of C1RadioButton.
  /// </summary>
  internal enum ButtonType
  {
    /// <summary>Standard button style.</summary>
    Default = 0,
    /// <summary>Accent button style.</summary>
    Accent = 1,
    /// <summary>Subtle button style.</summary>
    Subtle = 2
  }

  /// <summary>
  /// Editor that can be embedded in a host control, and that hands out its styles to that host.
  /// </summary>
  internal interface IInputEditor : IEmbeddedEditor
  {
    /// <summary>
    /// Returns an object after setting the value, so the caller can see what the editor actually
    /// stored.
    /// </summary>
    object SetValue(object value);

    C1.Win.Themes.BaseStyle GetStyles();
  }
}
