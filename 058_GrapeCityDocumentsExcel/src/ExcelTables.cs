/*
 * Wraps a sheet's table collection, building a new ExcelTable for each lookup by name or index.
 * Add first makes room for a header row when needed, then asks the collection for a table over the
 * range. The JSON methods serialize or rebuild all tables through TableSerializer.
 */
using GrapeCity.Documents.Excel.Core.Table;
using GrapeCity.Documents.Excel.Resources;
using System;
using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    internal class ExcelTables : ITables, IEnumerable
    {
        private readonly Worksheet2 worksheet;
        private readonly ISheetTables _tables;
        public int Count
        {
            get { return _tables.Tables.Count; }
        }

        internal ExcelTables(Worksheet2 Parent, ISheetTables Tables)
        {
            worksheet = Parent;
            _tables = Tables;
        }

        public ITable this[string name]
        {
            get { return new ExcelTable(worksheet, _tables.Tables[name]); }
        }
        public ITable this[int index]
        {
            get { return new ExcelTable(worksheet, _tables.Tables[index]); }
        }

        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < Count; i++)
                yield return this[i];
        }

        public ITable Add(IRange range, bool containsHeader = false)
        {
            if (range == null)
                throw new ArgumentNullException(ResourceStrings.ExceptionRangeEmpty2);

            var rangeAddress = new CellRange4(range.Row, range.Column, range.Rows.Count, range.Columns.Count);

            // A row of cells is inserted when the range has no header, or when it is a single
            // header row. Without a header, the row goes at the range's first row and pushes the
            // data down: rows 0 to 3 become rows 0 to 4, with the new row on top. With a single
            // header row, the new row goes below it. A negative row is clamped to 0.
            if (!containsHeader || rangeAddress.RowCount == 1) // Add header if there isn't 
            {
                var rowToInsertAt = containsHeader ? rangeAddress.FirstRow + 1 : rangeAddress.FirstRow;
                worksheet.Range[(rowToInsertAt >= 0
                    ? rowToInsertAt
                    : 0), rangeAddress.Column, 1, rangeAddress.ColumnCount].Insert(InsertShiftDirection.Down);
                rangeAddress.RowCount++;
            }

            var t = _tables.GetTable(rangeAddress);
            return new ExcelTable(this.worksheet, t);
        }

        /// <summary>
        /// Recreates the table list from a JSON representation
        /// </summary>
        public void FromJson(string json)
        {
            // The current table ranges are passed to ApplyTables before the JSON is read.
            // Afterwards, each table in the collection gets its names updated with the ids the
            // deserializer collected, and its stored filters are reapplied.
            var listTableRange = new List<CellRange4>();
            for (int i = 0; i < Count; i++)
                listTableRange.Add(_tables.Tables[i].Range);

            _tables.ApplyTables(listTableRange, true, true);

            var stringIds = new Dictionary<string, string>();
            TableSerializer.DeserializeTables((Worksheet3)worksheet.Core, json, stringIds);

            for (int i = 0; i < Count; i++)
            {
                _tables.UpdateNames(stringIds, _tables.Tables[i], (Worksheet3)worksheet.Core);
                this[i].AutoFilter.ApplyFilter();
            }
        }

        /// <summary>
        /// Get JSON-formatted structure of all the tables in the collection
        /// </summary>
        public string ToJson()
        {
            return TableSerializer.SerializeTables((Worksheet3)worksheet.Core, _tables);
        }
    }
}
