using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.Viewer.Common.ViewModel
{
  /// <summary>
  /// Describes a view type together with its page grid size.
  /// </summary>
  public struct ViewTypeParameters
  {
    /// <summary>
    /// The default struct value leaves both counts at zero, so code reading RowsCount or
    /// ColumnsCount must not assume at least one row or column.
    /// </summary>
    private readonly ViewType _viewType;
    private readonly int _rowsCount;
    private readonly int _columnsCount;

    /// <summary>
    /// Initializes view type parameters.
    /// </summary>
    /// <param name="viewType">View type.</param>
    /// <param name="rowsCount">Number of page rows.</param>
    /// <param name="columnsCount">Number of page columns.</param>
    public ViewTypeParameters(ViewType viewType, int rowsCount, int columnsCount)
    {
      // All fields are readonly, so a value never changes after construction; build a new instance
      // to change the grid size.
      _viewType = viewType;
      _rowsCount = rowsCount;
      _columnsCount = columnsCount;
    }

    /// <summary>
    /// Initializes view type parameters with a single row and column.
    /// </summary>
    /// <param name="viewType">View type.</param>
    public ViewTypeParameters(ViewType viewType) : this(viewType, 1, 1)
    {
    }

    /// <summary>
    /// Gets the view type.
    /// </summary>
    public ViewType ViewType
    {
      get { return _viewType; }
    }

    /// <summary>
    /// Gets the number of page rows.
    /// </summary>
    public int RowsCount
    {
      get { return _rowsCount; }
    }

    /// <summary>
    /// Gets the number of page columns.
    /// </summary>
    public int ColumnsCount
    {
      get { return _columnsCount; }
    }
  }
}
