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
      // The value is looked up by column name in the fixed row; an unknown name or an out-of-range
      // row throws.
      return _dt.Rows[_rowIndex][name];
    }
  }
}
