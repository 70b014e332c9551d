namespace GrapeCity.Documents.Excel
{
  /// <summary>
  /// One pane of a window. Activate reports the result as a bool.
  /// </summary>
  public interface IPane
  {
    bool Activate();

    /// <summary>
    ///  Gets the index of the pane.
    /// </summary>
    int Index { get; }

    /// <summary>
    ///  Gets or sets the column index which is scrolled to.
    /// </summary>
    int ScrollColumn { get; set; }

    /// <summary>
    ///  Gets or sets the first row which is scrolled to.
    /// </summary>
    int ScrollRow { get; set; }
  }
}
