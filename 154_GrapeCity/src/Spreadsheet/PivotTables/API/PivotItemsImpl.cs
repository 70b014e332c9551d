/*
 * Lists pivot items either of one field, given as item indexes into it, or of several fields,
 * where entry i pairs fields[i] with fieldItemIndexes[i]. Items are created as new
 * PivotFieldItemImpl objects on demand. Lookup by name compares each entry's formatted caption
 * without regard to case; it scans linearly for up to 16 entries and otherwise builds a
 * caption-to-position map on first use and reuses it for later lookups.
 */
using System;
using System.Collections.Generic;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Data;

namespace GrapeCity.Spreadsheet.PivotTables.API
{
    internal class PivotItemsImpl : IPivotItems
    {
        private protected PivotField field;
        PivotField[] fields;
        int[] fieldItemIndexes;

        /// <summary>
        /// Built on first name lookup for lists of more than 16 entries; it keeps the first
        /// position of each caption, so both branches return the first matching entry.
        /// </summary>
        Dictionary<string, int> _fieldNameMap;

        public PivotItemsImpl(PivotField field, int[] fieldItemIndexes)
        {
            this.field = field;
            // A null index array becomes empty, so Count is 0 and name lookup finds nothing.
            this.fieldItemIndexes = fieldItemIndexes ?? EmptyArray<int>.Instance;
        }

        public PivotItemsImpl(PivotField[] fields, int[] fieldItemIndexes)
        {
            this.fields = fields;
            this.fieldItemIndexes = fieldItemIndexes;
        }

        public IPivotItem this[int index]
        {
            get
            {
                // When fields is null the single field is used for every entry.
                return new PivotFieldItemImpl(fields == null ? field : fields[index], fieldItemIndexes[index]);
            }
        }

        public IPivotItem this[string name]
        {
            get
            {
                int count = fieldItemIndexes.Length;
                bool isSingle = (fields == null);

                if (count > 16)
                {
                    if (_fieldNameMap == null)
                    {
                        // The worksheet is taken from the first entry's table, and every caption
                        // is formatted against it.
                        var worksheet = ((SpreadsheetPivotTable)(isSingle ? field : fields[0]).PivotTable).Worksheet;
                        _fieldNameMap = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
                        for (int i = 0; i < count; i++)
                        {
                            int j = fieldItemIndexes[i];
                            var f = isSingle ? field : fields[i];
                            string fieldValue = WorksheetPivotTableGenerator.FormatValue(worksheet, f, f.GetCaption(j));
                            if (!_fieldNameMap.ContainsKey(fieldValue))
                                _fieldNameMap.Add(fieldValue, i);
                        }
                    }
                    if (_fieldNameMap.TryGetValue(name, out var position))
                    {
                        // The map stores positions in the list, so the item index is read back
                        // from fieldItemIndexes.
                        return new PivotFieldItemImpl(isSingle ? field : fields[position], fieldItemIndexes[position]);
                    }
                }
                else
                {
                    var worksheet = ((SpreadsheetPivotTable)(isSingle ? field : fields[0]).PivotTable).Worksheet;
                    for (int i = 0; i < count; i++)
                    {
                        int j = fieldItemIndexes[i];
                        var f = isSingle ? field : fields[i];
                        string fieldValue = WorksheetPivotTableGenerator.FormatValue(worksheet, f, f.GetCaption(j));
                        if (string.Equals(fieldValue, name, StringComparison.OrdinalIgnoreCase))
                        {
                            return new PivotFieldItemImpl(f, j);
                        }
                    }
                }
                return null;
            }
        }

        public int Count
        {
            get { return fieldItemIndexes == null ? 0 : fieldItemIndexes.Length; }
        }
    }
}
