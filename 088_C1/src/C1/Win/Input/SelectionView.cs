#nullable disable
namespace C1.Win.Input
{
  /// <summary>
  /// Specifies how the control looks when a value is selected.
  /// </summary>
  internal enum SelectionView
  {
    /// <summary>Default value</summary>
    Default,
    /// <summary>Left border line will be used around control when value selected</summary>
    LeftBorderLine,
    /// <summary>No selection mark is drawn (the list items skip their selection rendering)</summary>
    None
  }
}
