using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
  /// <summary>
  ///  A collection of ICustomView
  /// </summary>
  public interface ICustomViews : IEnumerable<ICustomView>
  {
    /// <summary>
    ///  Gets the number of CustomViews in the collection.
    /// </summary>
    int Count { get; }

    /// <summary>
    ///  Gets the specified CustomView by name.
    ///  Return null if the view name does not exist.
    /// </summary>
    ICustomView this[string viewName] { get; }

    /// <summary>
    ///  Add a custom view in the collection.
    /// </summary>
    /// <param name="viewName">
    ///  Name of the view to be added.
    /// </param>
    /// <param name="printSettings">
    ///  A value indicating whether worksheet print settings are saved.
    /// </param>
    /// <param name="rowColSettings">
    ///  A value indicating whether include row, column, hidden rows, hidden columns, outline groups, and scrolling settings.
    /// </param>
    /// <returns>
    ///  The newly-added custom view in the Custom View collection. 
    /// </returns>
    ICustomView Add(string viewName, bool printSettings, bool rowColSettings);
  }
}
