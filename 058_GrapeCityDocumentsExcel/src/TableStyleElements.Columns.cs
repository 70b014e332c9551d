using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    internal static partial class TableStyleElements
    {
        /// <summary>
        /// Builds a pivot cache's fields from its source range: the first row gives each column's
        /// field name, every later row becomes one record in ItemIndexTable holding, per field, the
        /// index of its value among that field's distinct Entries (ECMA-376 Part 1, 18.10.1.90
        /// sharedItems: the flags say which kinds of values the column holds). Text is matched
        /// without regard to case, as PivotItem2.Equals does.
        /// The bounds keep the cache's crossed members, as its readers and writers do: MinValue
        /// holds the largest number and MaxValue the smallest, MinDate the latest date and MaxDate
        /// the earliest.
        /// </summary>
        internal static void UpdateColumns(Worksheet4 worksheet, CellRange4 range, PivotCache2 cache)
        {
            int first = cache.Fields.Count;
            var lookups = new List<Dictionary<PivotItem2, int>>();
            for (int c = 0; c < range.ColumnCount; c++)
            {
                var field = new PivotField(cache, cache.Fields.Count);
                field.Name = worksheet.GetText(range.Row, range.Column + c);
                // Entries are written as shared items.
                field.IsRemoved = true;
                cache.Fields.Add(field);
                lookups.Add(new Dictionary<PivotItem2, int>());
            }
            for (int r = 1; r < range.RowCount; r++)
            {
                var record = new List<int>(range.ColumnCount);
                for (int c = 0; c < range.ColumnCount; c++)
                {
                    var field = cache.Fields[first + c];
                    var item = ReadSourceItem(worksheet, range.Row + r, range.Column + c);
                    int index;
                    if (!lookups[c].TryGetValue(item, out index))
                    {
                        index = field.Entries.Count;
                        field.Entries.Add(item);
                        lookups[c].Add(item, index);
                    }
                    record.Add(index);
                }
                cache.ItemIndexTable.Groups.Add(record);
            }
            for (int c = 0; c < range.ColumnCount; c++)
            {
                SetSharedItemFlags(cache.Fields[first + c]);
            }
        }

        /// <summary>
        /// One source cell as a shared item: empty = m, bool = b, error = e, text = s, a number in a
        /// date-formatted cell = d, any other number = n.
        /// </summary>
        private static PivotItem2 ReadSourceItem(Worksheet4 worksheet, int row, int column)
        {
            var item = new PivotItem2();
            object value = worksheet.GetValue(row, column);
            if (value == null || (value is string && ((string)value).Length == 0))
            {
                item.kind = PivotAxisCode.Multi;
            }
            else if (value is bool)
            {
                item.kind = PivotAxisCode.Blank;
                item.BoolValue = (bool)value;
            }
            else if (value is CalcError)
            {
                item.kind = PivotAxisCode.Error;
                item.ErrorValue = (CalcError)value;
            }
            else if (value is DateTime)
            {
                item.kind = PivotAxisCode.Data;
                item.DateValue = (DateTime)value;
            }
            else if (value is string)
            {
                item.kind = PivotAxisCode.Sum;
                item.TextValue = (string)value;
            }
            else if (worksheet.IsDateCell(row, column))
            {
                item.kind = PivotAxisCode.Data;
                item.DateValue = DateSerial.SerialToDateTimeRounded(Convert.ToDouble(value));
            }
            else
            {
                item.kind = PivotAxisCode.None;
                item.NumberValue = Convert.ToDouble(value);
            }
            return item;
        }

        /// <summary>
        /// Sets the sharedItems flags (under the cache's member names) and bounds from a field's
        /// entries.
        /// </summary>
        private static void SetSharedItemFlags(PivotField field)
        {
            bool text = false, number = false, date = false, blank = false, other = false, integer = true;
            foreach (var item in field.Entries)
            {
                switch (item.kind)
                {
                    case PivotAxisCode.Multi:
                        blank = true;
                        break;
                    case PivotAxisCode.Sum:
                        text = true;
                        break;
                    case PivotAxisCode.None:
                        field.MinValue = number ? Math.Max(field.MinValue, item.NumberValue) : item.NumberValue;
                        field.MaxValue = number ? Math.Min(field.MaxValue, item.NumberValue) : item.NumberValue;
                        integer &= item.NumberValue == Math.Floor(item.NumberValue);
                        number = true;
                        break;
                    case PivotAxisCode.Data:
                        field.MinDate = date && field.MinDate > item.DateValue ? field.MinDate : item.DateValue;
                        field.MaxDate = date && field.MaxDate < item.DateValue ? field.MaxDate : item.DateValue;
                        date = true;
                        break;
                    default:
                        other = true;
                        break;
                }
            }
            // containsString, containsSemiMixedTypes, containsNonDate, containsBlank,
            // containsNumber, containsInteger, containsDate, containsMixedTypes.
            field.ShowHeader = text;
            field.AllowDrillDown = text || !(number || date || other);
            field.ShowItems = !date || text || number || other;
            field.IsRowField = blank;
            field.IsFiltered = number;
            field.IsPageField = number && integer;
            field.IsColumnField = date;
            field.IsSubtotaled = (text ? 1 : 0) + (number ? 1 : 0) + (date ? 1 : 0) + (other ? 1 : 0) > 1;
        }
    }
}
