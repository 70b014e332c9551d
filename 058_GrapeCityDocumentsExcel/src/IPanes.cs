namespace GrapeCity.Documents.Excel
{
  /// <summary>
  /// The panes of a window or split area, by index.
  /// </summary>
  public interface IPanes
  {
    /// <summary>
    /// Gets the count of the panes in a window or a splitted area.
    /// </summary>
    int Count { get; }

    /// <summary>
    ///  Gets the pane with specific index.
    /// </summary>
    /// <param name="Index">
    ///  The index of the pane.
    /// </param>
    /// <returns>
    ///  An IPane representing the specific pane.
    /// </returns>
    IPane this[int Index] { get; }
  }
}
