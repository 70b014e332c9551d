#nullable disable
namespace C1.Win.Input
{
  /// <summary>
  /// Specifies the mode which is used to display the literal characters in the edit mask.
  /// </summary>
  internal enum LiteralDisplayMode
  {
    /// <summary>
    /// Literal characters will be always visible.
    /// </summary>
    ShowAlways,
    /// <summary>
    /// The constant representing the mode, when literal characters are 
    /// not displayed until the previous character is filled with data or pasted 
    /// from the clipboard.
    /// </summary>
    FreeFormatEntry,
    /// <summary>
    /// The constant representing the mode, when literal character is displayed 
    /// when the next character after it is started.
    /// </summary>
    WhenNextStarted,
    /// <summary>
    /// The constant representing the mode, when literal characters are 
    /// displayed when a previous character is filled.
    /// </summary>
    WhenPrevFilled
  }
}
