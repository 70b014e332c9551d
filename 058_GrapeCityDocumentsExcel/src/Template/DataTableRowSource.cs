using System.Collections.Generic;
using System.Data;

namespace GrapeCity.Documents.Excel.Template
{
  internal class DataTableRowSource : IColumnNameProvider
  {
    private DataTable _dt;
    private Dictionary<string, int> _dictFieldNameToIndex;
    private int _rowIndex;

    public DataTableRowSource(DataTable dt, Dictionary<string, int> dictFieldNameToIndex, int rowIndex)
    {
      _dt = dt;
      _dictFieldNameToIndex = dictFieldNameToIndex;
      _rowIndex = rowIndex;
    }

    /// <summary>
    /// Column names come from the name map, not from the table's own columns.
    /// </summary>
    public IReadOnlyCollection<string> GetColumnNames()
    {
      return _dictFieldNameToIndex.Keys;
    }

    public object GetValue(string name)
    {
      // The value is looked up by the name map's column index in the fixed row, or by column name
      // when the map lacks it; an unknown name or an out-of-range row throws.
      int index;
      if (_dictFieldNameToIndex.TryGetValue(name, out index))
        return _dt.Rows[_rowIndex][index];
      return _dt.Rows[_rowIndex][name];
    }
  }
}
