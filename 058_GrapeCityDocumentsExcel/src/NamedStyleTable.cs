/*
 * Records where named styles are used on sheets, grouping each use into a StyleDefinition2 keyed
 * by sheet name and style display name. Add updates the matching entry or builds a new one, then
 * merges the given range into the store for its scope. A new entry is appended to the list only at
 * the end. PropertyBag2 holds ordered name-value pairs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using cd = System.CodeDom;
using sys = System;
using spec = System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;

namespace GrapeCity.Documents.Excel
{
    internal static class StyleUtilities
    {
        public static void Add(this List<StyleDefinition2> nameStyleList, string sheetName, string styleName, CellRange4? rect, StyleScope styleType)
        {
            // A match needs both the sheet name and the display name to be equal, and the search
            // is a linear scan.
            StyleDefinition2 item = nameStyleList.FirstOrDefault(p => p.Name == sheetName && p.DisplayName == styleName);
            bool isNewItem = false;
            if (item == null)
            {
                item = new StyleDefinition2
                {
                    Name = sheetName,
                    DisplayName = styleName,
                    ApplyTo = styleType
                };
                isNewItem = true;
            }

            if (rect.HasValue)
            {
                // The flags are tested in this order, so a scope that combines CellStyle with
                // RowStyle or ColumnStyle is stored only as cell usage.
                if ((styleType & StyleScope.CellStyle) == StyleScope.CellStyle)
                {
                    RangeSet cells;
                    // Cell usage is kept per column: the range's Row, with a length of 1, goes
                    // into that column's RangeSet.
                    if (item.Styles.CellStyles.TryGetValue(rect.Value.Column, out cells))
                    {
                        cells.InsertMerge(rect.Value.Row, 1);
                    }
                    else
                    {
                        cells = new RangeSet();
                        cells.InsertMerge(rect.Value.Row, 1);
                        item.Styles.CellStyles.Add(rect.Value.Column, cells);
                    }
                }
                else if ((styleType & StyleScope.RowStyle) == StyleScope.RowStyle)
                {
                    item.Styles.RowStyles.AddRegion(rect.Value);
                }
                else if ((styleType & StyleScope.ColumnStyle) == StyleScope.ColumnStyle)
                {
                    item.Styles.ColumnStyles.AddRegion(rect.Value);
                }

                // An existing entry gains the new scope flags here, and only when a range was
                // given.
                item.ApplyTo |= styleType;
            }

            // A new entry is appended even when no range was given.
            if (isNewItem)
            {
                nameStyleList.Add(item);
            }
        }
    }


    internal class PropertyBag2
    {
        /// <summary>
        /// Because this is a List, duplicate names are kept in insertion order.
        /// </summary>
        public List<Tuple<string, object>> Properties = new List<Tuple<string, object>>();
    }

}
