namespace GrapeCity.Documents.Excel
{
  /// <summary>
  ///  Represents a custom view of the worksheet.
  /// </summary>
  public interface ICustomView
  {
    /// <summary>
    ///  The name of the custom view.
    /// </summary>
    string Name { get; }

    /// <summary>
    ///  True if include row, column, hidden rows, hidden columns, outline groups, and scrolling settings are saved with the custom view; 
    ///  False if row and column layout is determined by the last print or onscreen view.
    /// </summary>
    bool RowColSettings { get; }

    /// <summary>
    ///  Indicates whether worksheet print settings are saved with the custom view. The default value is true.
    /// </summary>
    bool PrintSettings { get; }

    /// <summary>
    ///  Activate the worksheet view which corresponds to this object.
    /// </summary>
    void Show();

    /// <summary>
    ///  Delete this custom view.
    /// </summary>
    void Delete();
  }
}
