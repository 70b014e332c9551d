/*
 * Holds a worksheet's pivot tables by name, with case-insensitive ordinal keys. AddInternal uses
 * Dictionary.Add, so adding a name already present, even in another case, throws
 * ArgumentException.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Spreadsheet.Data;

namespace GrapeCity.Spreadsheet
{
    internal sealed class PivotTables
    {
        internal Worksheet _worksheet;
        internal Dictionary<string, SpreadsheetPivotTable> _pivotTableDic;

        public PivotTables(Worksheet worksheet)
        {
            _worksheet = worksheet;
            _pivotTableDic = new Dictionary<string, SpreadsheetPivotTable>(4,  StringComparer.OrdinalIgnoreCase);
        }

        internal void AddInternal(SpreadsheetPivotTable pivotTable)
        {
            _pivotTableDic.Add(pivotTable._name, pivotTable);
        }
    }
}
