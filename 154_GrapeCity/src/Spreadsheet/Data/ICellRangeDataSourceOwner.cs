namespace GrapeCity.Spreadsheet.Data
{
  /// <summary>
  /// The owner of a cell range data source (a chart, a chart data source): it gives the worksheet
  /// the range formula is evaluated on and is told when the values are calculated, dirtied or the
  /// source is deleted.
  /// </summary>
  /// <typeparam name="T">The data type in data range.</typeparam>
  internal interface ICellRangeDataSourceOwner<T>
  {
    Worksheet GetWorksheet();

    void OnCalculated(T[] values);

    void OnDirtied();

    void OnDeleted(bool notifyUI);
  }
}
