/*
 * Reads sheet content from JSON through Newtonsoft.Json's JsonTextReader into the worksheet model:
 * pivot fields and items, named and default cell styles, data validations, per-row and per-column
 * axis data, frozen panes, and the autofilter with its criteria. Each reader method records the
 * reader's depth on entry and reads until the EndArray or EndObject at that same depth,
 * dispatching on property names. ReadPivotData drives the default node, column and row styles and
 * row data, then stores the style dictionary in namedStyles, which ResolveStyleName reads.
 * ReadAutoFilter gathers the autofilter body into local collections, sets the range, sort state
 * and button flags, and passes condition groups to ApplyFilterColumns, which dispatches on conType
 * to the Apply helpers. Several steps still read their input but change nothing when
 * HasFilterState() returns true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Collections;
using Microsoft.Extensions.Logging;
using GrapeCity.Documents.Excel.AutoIo;
using GrapeCity.Documents.Excel.Drawing;
using GrapeCity.Documents.Excel.AutoIo.Styles;

namespace GrapeCity.Documents.Excel
{
    partial class SheetSerializer2
    {
        /// <summary>
        /// Builds one PivotField2 per JSON object in an array and appends each to
        /// pivotTable.PivotFields in array order. The reader must sit on the StartArray token: its
        /// depth is captured so the loop stops at the matching EndArray and not at a deeper one,
        /// such as the end of a field's items array. Tokens between objects that are not
        /// StartObject are passed over. fieldIndex counts objects only, so the third object in the
        /// array is created with index 2.
        /// </summary>
        private void ReadPivotFields(Newtonsoft.Json.JsonTextReader reader, PivotTable2 pivotTable)
        {
            int depth = reader.Depth;
            int fieldIndex = 0;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && depth == reader.Depth)
                    break;
                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                {
                    // The object's own depth lets the inner loop end at this object's EndObject
                    // even when a nested value, such as the items array read by ReadPivotItems,
                    // closes objects of its own deeper down.
                    int objectDepth = reader.Depth;
                    var field = new PivotField2(pivotTable, fieldIndex);
                    // IsLoading stays true while properties are assigned and is cleared just
                    // before the field is added. ShowRowGrandTotals starts true, so a field
                    // without a "showAll" property keeps true.
                    field.IsLoading = true;
                    field.ShowRowGrandTotals = true;

                    while (reader.Read())
                    {
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && objectDepth == reader.Depth)
                            break;

                        if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                        {
                            // Each listed JSON name reads its value and assigns one field
                            // property, and the pairing is fixed by these cases rather than by
                            // matching words, for example "compact" sets ShowTotalsRow and
                            // "rankBy" sets GroupIndex. For an unlisted name with a scalar value,
                            // the value token is read past by the loop because it is not a
                            // PropertyName.
                            switch (reader.Value as string)
                            {
                                case "allDrilled":
                                    // Boolean cases read the next token and pass reader.Value to
                                    // Convert.ToBoolean: a JSON null gives false, the strings
                                    // "true" and "false" are parsed, and any other string throws
                                    // FormatException.
                                    reader.Read();
                                    field.IsCollapsed = Convert.ToBoolean(reader.Value);
                                    break;
                                case "autoShow":
                                    reader.Read();
                                    field.IsFiltered = Convert.ToBoolean(reader.Value);
                                    break;
                                case "avgSubtotal":
                                    reader.Read();
                                    field.AverageSubtotal = Convert.ToBoolean(reader.Value);
                                    break;
                                case "axis":
                                    // Enum.Parse with ignoreCase true accepts "row" and "Row"
                                    // alike. An unknown name throws ArgumentException, and a JSON
                                    // null, for which ReadAsString returns null, throws
                                    // ArgumentNullException; either one aborts the whole read.
                                    field.Axis = (PivotFieldAxis)Enum.Parse(typeof(PivotFieldAxis), reader.ReadAsString(), true);
                                    break;
                                case "compact":
                                    reader.Read();
                                    field.ShowTotalsRow = Convert.ToBoolean(reader.Value);
                                    break;
                                case "countASubtotal":
                                    reader.Read();
                                    field.CountSubtotal = Convert.ToBoolean(reader.Value);
                                    break;
                                case "countSubtotal":
                                    reader.Read();
                                    field.CountNumsSubtotal = Convert.ToBoolean(reader.Value);
                                    break;
                                case "dataField":
                                    reader.Read();
                                    field.IsDataField = Convert.ToBoolean(reader.Value);
                                    break;
                                case "dataSourceSort":
                                    reader.Read();
                                    field.IsSorted = Convert.ToBoolean(reader.Value);
                                    break;
                                case "defaultAttributeDrillState":
                                    reader.Read();
                                    field.HasCustomSort = Convert.ToBoolean(reader.Value);
                                    break;
                                case "defaultSubtotal":
                                    reader.Read();
                                    field.IsAutomaticSubtotal = Convert.ToBoolean(reader.Value);
                                    break;
                                case "dragOff":
                                    reader.Read();
                                    field.CanHide = Convert.ToBoolean(reader.Value);
                                    break;
                                case "dragToCol":
                                    reader.Read();
                                    field.CanMoveToCols = Convert.ToBoolean(reader.Value);
                                    break;
                                case "dragToData":
                                    reader.Read();
                                    field.CanMoveToValues = Convert.ToBoolean(reader.Value);
                                    break;
                                case "dragToPage":
                                    reader.Read();
                                    field.CanMoveToPage = Convert.ToBoolean(reader.Value);
                                    break;
                                case "dragToRow":
                                    reader.Read();
                                    field.CanMoveToRows = Convert.ToBoolean(reader.Value);
                                    break;
                                case "hiddenLevel":
                                    reader.Read();
                                    field.ShowAllItems = Convert.ToBoolean(reader.Value);
                                    break;
                                case "hideNewItems":
                                    reader.Read();
                                    field.ShowDetail = Convert.ToBoolean(reader.Value);
                                    break;
                                case "includeNewItemsInFilter":
                                    reader.Read();
                                    field.RepeatLabels = Convert.ToBoolean(reader.Value);
                                    break;
                                case "insertBlankRow":
                                    reader.Read();
                                    field.ShowEmptyRows = Convert.ToBoolean(reader.Value);
                                    break;
                                case "insertPageBreak":
                                    reader.Read();
                                    field.IsOutline = Convert.ToBoolean(reader.Value);
                                    break;
                                case "itemPageCount":
                                    reader.Read();
                                    // Convert.ToInt32 turns a JSON null into 0 and rounds a float
                                    // to the nearest integer, with halves going to the even value,
                                    // so 2.5 gives 2.
                                    field.ItemLimit = Convert.ToInt32(reader.Value);
                                    break;
                                case "maxSubtotal":
                                    reader.Read();
                                    field.MaxSubtotal = Convert.ToBoolean(reader.Value);
                                    break;
                                case "measureFilter":
                                    reader.Read();
                                    field.IsAutoSort = Convert.ToBoolean(reader.Value);
                                    break;
                                case "minSubtotal":
                                    reader.Read();
                                    field.MinSubtotal = Convert.ToBoolean(reader.Value);
                                    break;
                                case "multipleItemSelectionAllowed":
                                    reader.Read();
                                    field.IsStale = Convert.ToBoolean(reader.Value);
                                    break;
                                case "name":
                                    // ReadAsString both advances the reader and returns the value,
                                    // so string cases need no separate Read call. A JSON null
                                    // leaves CustomName null.
                                    field.CustomName = reader.ReadAsString();
                                    break;
                                case "nonAutoSortDefault":
                                    reader.Read();
                                    field.HasNumberFormat = Convert.ToBoolean(reader.Value);
                                    break;
                                case "numberFormat":
                                    // The format text is turned into a number format id through
                                    // the sheet's format table, so the field keeps an id rather
                                    // than the text.
                                    field.NumberFormatId = this.ReadNumberFormat(pivotTable, reader.ReadAsString());
                                    break;
                                case "outline":
                                    reader.Read();
                                    field.ColumnTotalsEnabled = Convert.ToBoolean(reader.Value);
                                    break;
                                case "productSubtotal":
                                    reader.Read();
                                    field.ProductSubtotal = Convert.ToBoolean(reader.Value);
                                    break;
                                case "rankBy":
                                    reader.Read();
                                    field.GroupIndex = Convert.ToInt32(reader.Value);
                                    break;
                                case "serverField":
                                    reader.Read();
                                    field.IsInsertedBlank = Convert.ToBoolean(reader.Value);
                                    break;
                                case "showAll":
                                    reader.Read();
                                    field.ShowRowGrandTotals = Convert.ToBoolean(reader.Value);
                                    break;
                                case "showDropDowns":
                                    reader.Read();
                                    field.IsAutoSortEnabled = Convert.ToBoolean(reader.Value);
                                    break;
                                case "showPropAsCaption":
                                    reader.Read();
                                    field.RepeatItemLabels = Convert.ToBoolean(reader.Value);
                                    break;
                                case "showPropCell":
                                    reader.Read();
                                    field.IsAutoFormat = Convert.ToBoolean(reader.Value);
                                    break;
                                case "showPropTip":
                                    reader.Read();
                                    field.IsRetained = Convert.ToBoolean(reader.Value);
                                    break;
                                case "sortType":
                                    // The same case-insensitive parsing and exceptions as for
                                    // "axis" apply here to PivotItemSortOrder.
                                    field.SortMode = (PivotItemSortOrder)Enum.Parse(typeof(PivotItemSortOrder), reader.ReadAsString(), true);
                                    break;
                                case "stdDevPSubtotal":
                                    reader.Read();
                                    field.StdDevPSubtotal = Convert.ToBoolean(reader.Value);
                                    break;
                                case "stdDevSubtotal":
                                    reader.Read();
                                    field.StdDevSubtotal = Convert.ToBoolean(reader.Value);
                                    break;
                                case "subtotalCaption":
                                    field.Caption = reader.ReadAsString();
                                    break;
                                case "subtotalTop":
                                    reader.Read();
                                    field.AutoRefresh = Convert.ToBoolean(reader.Value);
                                    break;
                                case "sumSubtotal":
                                    reader.Read();
                                    field.SumSubtotal = Convert.ToBoolean(reader.Value);
                                    break;
                                case "topAutoShow":
                                    reader.Read();
                                    field.IsVisibleFlag = Convert.ToBoolean(reader.Value);
                                    break;
                                case "uniqueMemberProperty":
                                    field.Comment = reader.ReadAsString();
                                    break;
                                case "varPSubtotal":
                                    reader.Read();
                                    field.VarPSubtotal = Convert.ToBoolean(reader.Value);
                                    break;
                                case "varSubtotal":
                                    reader.Read();
                                    field.VarSubtotal = Convert.ToBoolean(reader.Value);
                                    break;
                                case "items":
                                    // Read moves from the property name onto the items StartArray,
                                    // the position ReadPivotItems needs in order to capture its
                                    // stopping depth.
                                    reader.Read();
                                    this.ReadPivotItems(reader, field);
                                    break;
                                case "fillDownLabels":
                                    reader.Read();
                                    field.ShowSubtotalsInline = Convert.ToBoolean(reader.Value);
                                    break;
                            }
                        }
                    }

                    // A field whose items array held at least one object is marked expanded. A
                    // missing or empty array leaves IsExpanded at the value PivotField2 starts
                    // with.
                    if (field.ItemCollection != null && field.ItemCollection.Count > 0)
                    {
                        field.IsExpanded = true;
                    }

                    // Loading is switched off before the field joins PivotFields, so the
                    // collection receives a fully populated field. fieldIndex advances only after
                    // a field is added.
                    field.IsLoading = false;
                    pivotTable.PivotFields.Add(field);
                    fieldIndex++;
                }
            }
        }

        /// <summary>
        /// Maps a format string to a number format id through the Formats table reached by viewing
        /// the sheet's CellValues as IWorksheetRange. CellValues must implement that interface,
        /// otherwise the as cast yields null and accessing Formats throws NullReferenceException.
        /// </summary>
        private int ReadNumberFormat(PivotTable2 pivotTable, string format)
        {
            return (pivotTable.Sheet.CellValues as IWorksheetRange).Formats.GetNumberFormatId(format);
        }

        /// <summary>
        /// Reads an array of item objects into field.ItemCollection. Like ReadPivotFields, it needs
        /// the reader on StartArray so that the captured depth marks the matching EndArray. Each
        /// item is created with SuppressRefresh set and is added only when its own EndObject is
        /// reached, so an object cut short by the end of input is never added.
        /// </summary>
        private void ReadPivotItems(Newtonsoft.Json.JsonTextReader reader, PivotField2 field)
        {
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && depth == reader.Depth)
                    break;
                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                {
                    var item = new PivotItem3(field);
                    item.SuppressRefresh = true;
                    int objectDepth = reader.Depth;
                    while (reader.Read())
                    {
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && objectDepth == reader.Depth)
                        {
                            // SuppressRefresh is cleared before Add, so the item enters the
                            // collection in its normal state. The break then returns to the outer
                            // loop at the next array token.
                            item.SuppressRefresh = false;
                            field.ItemCollection.Add(item);
                            break;
                        }
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                        {
                            switch (reader.Value as string)
                            {
                                case "indexValue":
                                    reader.Read();
                                    item.Index = Convert.ToInt32(reader.Value);
                                    break;
                                case "type":
                                    // The "type" text is parsed case-insensitively into
                                    // PivotSubtotalType and stored in Source. An unknown name
                                    // throws ArgumentException.
                                    item.Source = (PivotSubtotalType)Enum.Parse(typeof(PivotSubtotalType), reader.ReadAsString(), true);
                                    break;
                                case "hidden":
                                    reader.Read();
                                    item.Selected = Convert.ToBoolean(reader.Value);
                                    break;
                                case "collapse":
                                    reader.Read();
                                    // The flag is inverted: "collapse": true gives Visible false,
                                    // and a JSON null gives Visible true. A missing "collapse"
                                    // leaves Visible at the PivotItem3 default.
                                    item.Visible = !Convert.ToBoolean(reader.Value);
                                    break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads an array of named style objects into styles, keyed by name, and records each
        /// style's number format in cellTypes. Every object is read with ReadCellStyle even when
        /// HasFilterState() is true, but nothing is stored in that case. When a name is already
        /// taken by a style that differs, the new one is stored under a sheet-qualified name, and
        /// pending references to the old name are redirected to it.
        /// </summary>
        internal void ReadStyles(Worksheet3 sheet, Newtonsoft.Json.JsonTextReader reader, Dictionary<string, NamedStyle> styles, Dictionary<string, CellSet> cellSets, Dictionary<string, ColumnSpec> cellTypes)
        {
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && depth == reader.Depth)
                    break;
                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                {
                    // ReadCellStyle is given each object as it starts, and the loop then continues
                    // at the next array token.
                    var style = ReadCellStyle(reader, null);
                    if (!HasFilterState())
                    {
                        // Styles from this array are tagged NameStyle before they are stored. This
                        // keeps them apart from the DefaultStyle entry that ReadDefaultDataNode
                        // puts in the same dictionary.
                        style.styleType = StyleScope.NameStyle;
                        // The first style with a given name keeps the plain key. Later ones with
                        // the same name go through the comparison below.
                        if (!styles.ContainsKey(style.styleName))
                        {
                            styles.Add(style.styleName, style);
                        }
                        else
                        {
                            // A duplicate counts as the same only when basedOnName and styleResult
                            // match and both overrides and numberFormat match, either through ==
                            // (which covers both being null) or through Equals. An identical
                            // duplicate is dropped and the existing entry is kept.
                            bool isSame = false;
                            var existing = styles[style.styleName];
                            if (existing != null && existing.basedOnName == style.basedOnName && style.styleResult.Equals(existing.styleResult))
                            {
                                if (style.overrides == existing.overrides || (style.overrides != null && style.overrides.Equals(existing.overrides)))
                                {
                                    if (style.numberFormat == existing.numberFormat || (style.numberFormat != null && style.numberFormat.Equals(existing.numberFormat as object)))
                                    {
                                        isSame = true;
                                    }
                                }
                            }

                            // A differing duplicate is renamed by appending a space and the sheet
                            // name, so a style "Header" read for sheet "Data" becomes "Header
                            // Data". If that name is already taken, the new style is neither
                            // renamed nor stored, and no references are moved.
                            string oldName = style.styleName;
                            string newName = style.styleName + " " + sheet.Name;
                            if (!isSame && !styles.ContainsKey(newName))
                            {
                                // Each loop redirects every pending reference to the old name. The
                                // first loop skips definitions whose name is not a known style.
                                foreach (StyleDefinition2 definition in deferredRangesC)
                                {
                                    if (definition.DisplayName == oldName)
                                    {
                                        definition.DisplayName = newName;
                                        continue;
                                    }
                                    else if (!styles.ContainsKey(definition.DisplayName))
                                    {
                                        continue;
                                    }
                                    else if (styles[definition.DisplayName].basedOnName == oldName)
                                    {
                                        // When a pending definition names another known style
                                        // whose parent is the renamed one, that style's
                                        // basedOnName moves to the new name, so its inheritance
                                        // follows the style it was read against.
                                        styles[definition.DisplayName].basedOnName = newName;
                                        continue;
                                    }
                                }

                                foreach (StyleDefinition2 columnStyle in columnStyleNames)
                                {
                                    if (columnStyle.DisplayName == oldName)
                                    {
                                        columnStyle.DisplayName = newName;
                                        continue;
                                    }
                                }

                                foreach (StyleDefinition2 chartStyle in chartNameRefs)
                                {
                                    if (chartStyle.DisplayName == oldName)
                                    {
                                        chartStyle.DisplayName = newName;
                                        continue;
                                    }
                                }

                                // The CellSet stored under the old name moves to the new name, so
                                // lookups by the renamed style find it and the old key is freed.
                                // Add runs before Remove and throws ArgumentException if newName
                                // already has a cell set.
                                CellSet cellSet;
                                if (cellSets.ContainsKey(oldName) && cellSets.TryGetValue(oldName, out cellSet))
                                {
                                    cellSets.Add(newName, cellSet);
                                    cellSets.Remove(oldName);
                                }

                                // The style is stored only under its new name, and the earlier
                                // entry keeps the plain name.
                                style.styleName = newName;
                                styles.Add(style.styleName, style);
                            }
                        }

                        // The format is recorded under the style's final name, so a renamed
                        // style's format goes under "Header Data". A dropped style still has its
                        // plain name, so its format overwrites the entry under that name.
                        if (style.numberFormat != null)
                        {
                            cellTypes[style.styleName] = style.numberFormat;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads an array of objects with DataValidationSerializer.ReadValidation and appends each
        /// non-null result to sheet.Shapes2.Rules. ReadValidation is called for every object, and
        /// the Add is skipped when it returns null or when HasFilterState() is true.
        /// </summary>
        internal void ReadShapes(Worksheet3 sheet, Newtonsoft.Json.JsonTextReader reader)
        {
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && depth == reader.Depth)
                    break;
                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                {
                    var validation = DataValidationSerializer.ReadValidation(null, reader);
                    if (validation != null && !HasFilterState())
                        sheet.Shapes2.Rules.Add(validation);
                }
            }
        }

        /// <summary>
        /// Moves the selection's Region pair to the given row and column, but only when isSelected
        /// is set and the selection contains the 1x1 range at that cell. The &amp; joins the null
        /// check with isSelected before &amp;&amp; is evaluated, so a null Selection yields false
        /// and Contains is never reached.
        /// </summary>
        void ApplySelectedCell(Worksheet3 sheet, bool isSelected, int row, int column)
        {
            if (sheet.Selection != null & isSelected && sheet.Selection.Cells.Contains(new CellRange4(row, column, 1, 1)))
            {
                sheet.Selection.Region.First = row;
                sheet.Selection.Region.Second = column;
            }
        }

        /// <summary>
        /// Turns nullable frozen row and column counts into a frozen pane state. When both are
        /// null, PaneState is left as it is. Otherwise a FrozenPane is created if none exists, its
        /// State is set to Frozen, and one of three cases fills the offsets, the corner and the
        /// anchor.
        /// </summary>
        void ApplyFrozenPane(Worksheet3 sheet, int? frozenRows, int? frozenColumns)
        {
            if (frozenRows == null && frozenColumns == null)
                return;

            if (sheet.SheetView.PaneState == null)
            {
                sheet.SheetView.PaneState = new FrozenPane();
            }
            sheet.SheetView.PaneState.State = PaneState.Frozen;

            // Rows only, for example frozenRows 3: ColumnOffset 3, Corner BottomLeft, Anchor (3,
            // 0). RowOffset is not assigned, so a value already held by an existing PaneState
            // stays.
            if (frozenRows.HasValue && frozenColumns == null)
            {
                sheet.SheetView.PaneState.ColumnOffset = frozenRows.Value;
                sheet.SheetView.PaneState.Corner = PaneRegion.BottomLeft;
                sheet.SheetView.PaneState.Anchor = new IntPair() { First = frozenRows.Value, Second = 0 };
            }
            else if (frozenRows == null && frozenColumns.HasValue)
            {
                // Columns only, for example frozenColumns 2: RowOffset 2, Corner TopRight, Anchor
                // (0, 2). ColumnOffset is left as it was.
                sheet.SheetView.PaneState.RowOffset = frozenColumns.Value;
                sheet.SheetView.PaneState.Corner = PaneRegion.TopRight;
                sheet.SheetView.PaneState.Anchor = new IntPair() { First = 0, Second = frozenColumns.Value };
            }
            else if (frozenRows.HasValue && frozenColumns.HasValue)
            {
                // Both values present, for example 2 rows and 1 column: ColumnOffset 2, RowOffset
                // 1, Corner BottomRight, Anchor (2, 1).
                sheet.SheetView.PaneState.ColumnOffset = frozenRows.Value;
                sheet.SheetView.PaneState.RowOffset = frozenColumns.Value;
                sheet.SheetView.PaneState.Corner = PaneRegion.BottomRight;
                sheet.SheetView.PaneState.Anchor = new IntPair() { First = frozenRows.Value, Second = frozenColumns.Value };
            }
        }

        /// <summary>
        /// Reads an array of per-position objects into the run lists of sheet.ColumnAxis, using
        /// each entry's array position as its index. Before reading, RawSizeRuns is normalized and
        /// ColumnSize is set to -1. The reader must be on the array's StartArray.
        /// </summary>
        void ReadRowHeights(Worksheet3 sheet, Newtonsoft.Json.JsonTextReader reader)
        {
            var axis = sheet.ColumnAxis;
            axis.RawSizeRuns.Normalize();
            sheet.ColumnSize = -1;
            int index = -1;
            int depth = reader.Depth;
            while (reader.Read())
            {
                // index rises with every token the outer loop reads. The inner loop consumes each
                // object up to its EndObject, so the outer loop sees one token per array element
                // and a null element still takes a position: in [ {...}, null, {...} ] the objects
                // get 0 and 2.
                index++;
                // Stops after 1048576 elements, the same row count used for the sheet bounds in
                // ApplyFilterRange. A longer array is left partly unread.
                if (index >= 1024 * 1024)
                    break;
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && depth == reader.Depth)
                    break;
                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                {
                    int objectDepth = reader.Depth;
                    while (reader.Read())
                    {
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && objectDepth == reader.Depth)
                            break;
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                        {
                            switch (reader.Value as string)
                            {
                                case "size":
                                    reader.Read();
                                    var size = Convert.ToDouble(reader.Value, InvariantFormats.e);
                                    // Applies the size to a run of length one at index.
                                    axis.ApplySizeRuns(index, 1, size);
                                    break;
                                case "visible":
                                    reader.Read();
                                    if (!Convert.ToBoolean(reader.Value))
                                    {
                                        // A hidden entry is marked in both HiddenRuns and
                                        // HiddenMarkRuns, and "isFilter" can later remove it from
                                        // HiddenMarkRuns only. Properties are handled in document
                                        // order, so an "isFilter" that comes before "visible" in
                                        // the same object leaves the position marked in both.
                                        axis.HiddenRuns.InsertMerge(index, 1);
                                        axis.HiddenMarkRuns.InsertMerge(index, 1);
                                    }
                                    break;
                                case "pageBreak":
                                    reader.Read();
                                    if (Convert.ToBoolean(reader.Value))
                                    {
                                        // Adds a manual break at this position spanning columns 0
                                        // through 16383, the last column of the sheet bounds used
                                        // in ApplyFilterRange.
                                        sheet.PageSetup.RowBreaks.Add(new PageBreak() { Index = index, IsManual = true, FirstColumn = 0, LastColumn = 16383 });
                                    }
                                    break;
                                case "isFilter":
                                    // ReadAsBoolean returns null for a JSON null, and .Value then
                                    // throws InvalidOperationException. A false value changes
                                    // nothing.
                                    bool? isFilter = reader.ReadAsBoolean();
                                    if (isFilter.Value)
                                    {
                                        axis.HiddenMarkRuns.Excise(index, 1);
                                    }
                                    break;
                                case "starSize":
                                    // The text is stored unchanged for one position in TextRuns,
                                    // and a JSON null stores null.
                                    string starSize = reader.ReadAsString();
                                    axis.TextRuns.AssignAt(index, 1, starSize);

                                    break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads an array of column objects into sheet.ColumnAxis2 and, for columns that carry
        /// binding properties, into sheet.Bindings.Columns. SizeRuns is normalized first and its
        /// DefaultValue set to -1. Indexing works as in ReadRowHeights: one index per array
        /// element, nulls included, with a limit of 16384 elements.
        /// </summary>
        void ReadColumnInfos(Worksheet3 sheet, Newtonsoft.Json.JsonTextReader reader)
        {
            var axis = sheet.ColumnAxis2;
            axis.SizeRuns.Normalize();
            axis.SizeRuns.DefaultValue = -1;
            int index = -1;
            int depth = reader.Depth;
            while (reader.Read())
            {
                index++;
                if (index >= 16 * 1024)
                    break;
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && depth == reader.Depth)
                    break;
                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                {
                    // The binding-related properties of one column are collected in a single
                    // TextStyleSettings. hasSettings records whether any of them appeared, so a
                    // column with only size, visibility or a break adds no binding entry.
                    var settings = new TextStyleSettings();
                    bool hasSettings = false;
                    while (reader.Read())
                    {
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject)
                            break;
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                        {
                            switch (reader.Value as string)
                            {
                                case "size":
                                    reader.Read();
                                    var size = Convert.ToDouble(reader.Value, InvariantFormats.e);
                                    axis.ApplySizeRuns(index, 1, size);
                                    break;
                                case "visible":
                                    reader.Read();
                                    if (!Convert.ToBoolean(reader.Value))
                                    {
                                        // Unlike the row reader, only HiddenRuns is marked;
                                        // HiddenMarkRuns is not touched for columns.
                                        axis.HiddenRuns.InsertMerge(index, 1);
                                    }
                                    break;
                                case "resizable":
                                    bool? resizable = reader.ReadAsBoolean();
                                    // A JSON null "resizable" is skipped and does not set
                                    // hasSettings.
                                    if (!resizable.HasValue)
                                        break;
                                    settings.Visible = resizable.Value;
                                    hasSettings = true;
                                    break;
                                case "name":
                                    settings.Format = reader.ReadAsString();
                                    hasSettings = true;
                                    break;
                                case "displayName":
                                    settings.Pattern = reader.ReadAsString();
                                    hasSettings = true;
                                    break;
                                case "formatter":
                                    settings.Label = reader.ReadAsString();
                                    hasSettings = true;
                                    break;
                                case "cellType":
                                    // The cellType value is taken as raw JSON text, and a new
                                    // CellTypeSerializer parses it for each column that has one.
                                    string cellTypeText = ReadJsonText(reader);
                                    var cellType = new CellTypeSerializer().ParseCellType(cellTypeText);
                                    settings.Style = cellType;
                                    hasSettings = true;
                                    break;
                                case "pageBreak":
                                    reader.Read();
                                    if (Convert.ToBoolean(reader.Value))
                                    {
                                        // Adds a manual break at this column spanning rows 0
                                        // through 1048575.
                                        sheet.PageSetup.ColumnBreaks.Add(new PageBreak() { Index = index, IsManual = true, FirstColumn = 0, LastColumn = 1024 * 1024 - 1 });
                                    }
                                    break;
                            }
                        }
                    }
                    if (hasSettings)
                        sheet.Bindings.Columns.Add(0, index, settings);
                }
            }
        }

        /// <summary>
        /// Reads the sheet's data object and passes each known property to a helper. It stops at
        /// the EndObject matching the entry depth, so the reader must be on that object's
        /// StartObject. Three cases move onto the value before calling their helper, while
        /// "dataTable" hands ReadRowData the reader still on the property name.
        /// </summary>
        void ReadPivotData(Worksheet3 sheet, Newtonsoft.Json.JsonTextReader reader, Dictionary<string, NamedStyle> styles, Dictionary<string, CellSet> cellSets, RunList<string> tags, IList<JsonError> errors, List<PendingChange> pendingChanges, bool option)
        {
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth == reader.Depth)
                    break;
                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "defaultDataNode":
                            reader.Read();
                            this.ReadDefaultDataNode(sheet, reader, styles);
                            break;
                        case "columnDataArray":
                            reader.Read();
                            this.ReadColumnStyles(sheet, reader, styles, cellSets);
                            break;
                        case "dataTable":
                            this.ReadRowData(sheet, reader, styles, cellSets, tags, errors, pendingChanges, option);
                            break;
                        case "rowDataArray":
                            reader.Read();
                            this.ReadRowStyles(sheet, reader, styles, cellSets);
                            break;
                    }
                }
            }
            // Spilled array values are refreshed once, after every property of the data object has
            // been read, so they see the complete cell data.
            sheet.CellData.SpillManager.RefreshArrayValues();

            // ResolveStyleName looks styles up in namedStyles. After this assignment it resolves
            // against the dictionary filled during this read, including the default style added by
            // ReadDefaultDataNode.
            this.namedStyles = styles;
        }

        /// <summary>
        /// Chooses between a style name and its parent name and returns the chosen name, or an
        /// empty string when neither can be used. A null argument gives an empty string. When only
        /// the parent is in namedStyles, parentName is returned. When both are found, the parent's
        /// styleResult is merged into the style's own with false as the second argument, which
        /// changes the stored style in place, so every call with the same pair merges again.
        /// namedStyles must be set first, because TryGetValue on a null dictionary throws.
        /// </summary>
        string ResolveStyleName(string styleName, string parentName)
        {
            if (styleName == null || parentName == null)
                return string.Empty;

            NamedStyle style = null;
            this.namedStyles.TryGetValue(styleName, out style);
            NamedStyle parent = null;
            this.namedStyles.TryGetValue(parentName, out parent);
            if (style == null)
            {
                if (parent == null)
                    return string.Empty;

                return parentName;
            }
            if (parent != null)
            {
                style.styleResult.Merge(parent.styleResult, false);
            }

            return styleName;
        }

        /// <summary>
        /// Reads the sheet's default data object, which holds a default style, a tag and alt text.
        /// Each is applied only when nothing is there yet, so across repeated calls for the same
        /// sheet and styles dictionary the first value wins. Inside the switch, continue restarts
        /// the while loop directly.
        /// </summary>
        void ReadDefaultDataNode(Worksheet3 sheet, Newtonsoft.Json.JsonTextReader reader, Dictionary<string, NamedStyle> styles)
        {
            int depth = reader.Depth;

            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth == reader.Depth)
                    break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "style":
                            if (reader.TokenType == Newtonsoft.Json.JsonToken.String)
                            {
                                continue;
                            }

                            // Under filter state the style that was read is discarded and the loop
                            // moves on.
                            var style = ReadCellStyle(reader, null);
                            if (HasFilterState())
                                continue;
                            bool hasDefault = false;
                            // Only one DefaultStyle entry is kept. A later default node finds it
                            // and neither adds its own style nor applies its overrides to
                            // CellFills.
                            foreach (var kvp in styles)
                            {
                                if (kvp.Value.styleType == StyleScope.DefaultStyle)
                                {
                                    hasDefault = true;
                                    break;
                                }
                            }

                            if (!hasDefault)
                            {
                                style.styleType = StyleScope.DefaultStyle;
                                styles.Add(style.styleName, style);
                                if (style.overrides != null)
                                {
                                    sheet.CellFills.DefaultValue = style.overrides;
                                }
                            }

                            // The number format is applied to the sheet even when the style itself
                            // was not stored, so a later node's format replaces an earlier one.
                            if (style.numberFormat != null)
                            {
                                sheet.CellType = style.numberFormat;
                            }
                            
                            break;
                        case "tag":
                            // An existing tag is kept, and the new value is not passed to
                            // ReadTagValue.
                            if(sheet.Tag != null)
                            {
                                continue;
                            }

                            sheet.Tag = ReadTagValue(reader);
                            break;
                        case "altText":
                            // Alt text goes into sheet.Sparklines.DefaultValue only while that is
                            // still null. Otherwise the value is not read here.
                            if(sheet.Sparklines.DefaultValue == null)
                            {
                                sheet.Sparklines.DefaultValue = ReadAltText(reader);
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Reads an autofilter object and applies it to sheet.NamedRanges.AutoFilter in a fixed
        /// order. The body is read into locals first, then the range is set; unless
        /// HasFilterState() is true, the sort state, button visibility, options and finally the
        /// per-column criteria follow. The range comes first because the sort range, the absolute
        /// column keys and ApplyFilterColumns all work from autoFilter.Range.
        /// </summary>
        void ReadAutoFilter(Worksheet3 sheet, Newtonsoft.Json.JsonTextReader reader)
        {
            var sortFlag = false;
            int sortColumn = -1;
            var filteredColumns = new List<int>();
            var conditionGroups = new List<ConditionGroup>();
            var buttonVisibility = new Dictionary<string, object>();
            var options = new AutoFilterColumn.FilterOptions();
            var autoFilter = sheet.NamedRanges.AutoFilter;

            CellRange4? range = null;
            ReadAutoFilterBody(reader, ref sortFlag, ref sortColumn, filteredColumns, conditionGroups, buttonVisibility, options, ref range);
            this.ApplyFilterRange(autoFilter, range);
            if (HasFilterState())
                return;

            // A sort state is created only when none exists, so sort columns already present are
            // kept and new ones are appended after them.
            if (autoFilter.SortState == null)
                autoFilter.SortState = new AutoFilter();

            sheet.AutoFilterMode = true;
            var filterRange = autoFilter.Range;
            // The sort range leaves out the header row: a filter range at row 0 with 11 rows gives
            // a sort range from row 1 with 10 rows. A one-row filter range would give 0 rows, so
            // the count is raised to 1.
            int rowCount = autoFilter.Range.RowCount - 1;
            if (rowCount < 1)
                rowCount = 1;
            autoFilter.SortState.Range = new CellRange4(filterRange.Row + 1, filterRange.Column, rowCount, filterRange.ColumnCount);

            // sortColumn stays -1 unless "sortInfo" set it. The sort column's range covers the
            // whole height of the filter range, header row included, at sortColumn taken as a
            // sheet column.
            if (sortColumn >= 0)
            {
                autoFilter.SortState.Columns.Add(new AutoFilterColumn2()
                {
                    IsValueFilter = sortFlag,
                    Range = new CellRange4(filterRange.Row, sortColumn, filterRange.RowCount, 1)
                });
            }

            foreach (var item in autoFilter.Cells)
            {
                // Visibility keys are absolute column indexes as text, while ColumnId counts from
                // the start of the filter range: a filter starting at column 2 looks up ColumnId 1
                // under column 3's key. A hidden button sets IsInverted, and a column with no key
                // keeps its current flag.
                int columnIndex = filterRange.Column + item.ColumnId;
                object value = null;
                if (buttonVisibility.TryGetValue(columnIndex.ToString(InvariantFormats.e), out value) == true)
                {
                    var isVisible = Convert.ToBoolean(value);
                    item.IsInverted = !isVisible;
                }
            }
            // The options object read from "dialogVisibleInfo" replaces the filter's options as a
            // whole, even when none of its flags were present.
            autoFilter.Options = options;
            // Criteria are applied last, attaching to the FilterColumn entries already in
            // autoFilter.Cells.
            ApplyFilterColumns(sheet, autoFilter, conditionGroups);
        }

        /// <summary>
        /// Walks the autofilter object's properties and stores what it finds in the caller's
        /// collections and ref values, without touching the model. It ends at the EndObject
        /// matching the entry depth. Property names with no case are logged at debug level.
        /// </summary>
        private static void ReadAutoFilterBody(Newtonsoft.Json.JsonTextReader reader, ref bool sortFlag, ref int sortColumn, List<int> filteredColumns, List<ConditionGroup> conditionGroups, Dictionary<string, object> buttonVisibility, AutoFilterColumn.FilterOptions options, ref CellRange4? range)
        {
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth == reader.Depth)
                    break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "range":
                            reader.Read();
                            // range stays null when "range" is absent, and ApplyFilterRange then
                            // leaves the filter range as it was.
                            range = StyleWriter.ReadRangeObject(reader);
                            break;
                        case "filterItemMap":
                            reader.Read();
                            ReadConditionGroups(reader, conditionGroups);
                            break;
                        case "filteredColumns":
                            reader.Read();
                            ReadIntegerArray(reader, filteredColumns);
                            break;
                        case "sortInfo":
                            reader.Read();
                            ReadSortOrder(reader, ref sortFlag, ref sortColumn);
                            break;
                        case "showFilterButton":
                            reader.Read();
                            // Not stored in the model when opening the file.
                            break;
                        case "filterButtonVisibleInfo":
                            reader.Read();
                            StyleWriter.ReadObjectProperties(buttonVisibility, reader);
                            break;
                        case "dialogVisibleInfo":
                            reader.Read();
                            // A non-object value leaves options unchanged. Each of the five listed
                            // flags must be a JSON boolean, since ReadAsBoolean().Value throws
                            // InvalidOperationException on null. Other names are skipped, and each
                            // JSON name sets the option its branch shows, for example
                            // "sortByValue" sets ShowFilterOptions.
                            if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                            {
                                while (reader.Read())
                                {
                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject)
                                        break;
                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                                    {
                                        var propertyName = reader.Value as string;
                                        if (propertyName == "sortByValue")
                                        {
                                            options.ShowFilterOptions = reader.ReadAsBoolean().Value;
                                        }
                                        else if (propertyName == "sortByColor")
                                        {
                                            options.ShowSearchBox = reader.ReadAsBoolean().Value;
                                        }
                                        else if (propertyName == "filterByColor")
                                        {
                                            options.ShowDropdown = reader.ReadAsBoolean().Value;
                                        }
                                        else if (propertyName == "filterByValue")
                                        {
                                            options.ShowSortOptions = reader.ReadAsBoolean().Value;
                                        }
                                        else if (propertyName == "listFilterArea")
                                        {
                                            options.ShowSelectAll = reader.ReadAsBoolean().Value;
                                        }
                                    }

                                }
                            }
                            break;
                        default:
                            logger.LogDebug("Unknow node: " + reader.Value?.ToString());
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Stores the JSON range as the filter range widened by one row upward for the header: data
        /// at row 5 with 10 rows becomes row 4 with 11 rows. Data starting at row 0 gives row -1,
        /// which sets autoFilter.Parent before IntersectWith is applied with the 1048576 by 16384
        /// sheet area. Nothing changes when range is null or HasFilterState() is true.
        /// </summary>
        void ApplyFilterRange(AutoFilterColumn autoFilter, CellRange4? range)
        {
            if (range == null || HasFilterState())
                return;

            var filterRange = range.Value;
            filterRange = new CellRange4(filterRange.Row - 1, filterRange.Column, filterRange.RowCount + 1, filterRange.ColumnCount);
            if (filterRange.Row == -1)
            {
                autoFilter.Parent = true;
            }

            var sheetBounds = new CellRange4(0, 0, 1048576, 16384);
            filterRange.IntersectWith(sheetBounds);

            autoFilter.Range = filterRange;
        }

        /// <summary>
        /// Applies each condition group to the filter cell whose ColumnId equals the group's Index.
        /// When ValidateConditionTypes returns true for the group's conditions,
        /// ApplyValidationFlags handles them all at once. Otherwise each condition is dispatched on
        /// its "conType" value, converted with Convert.ToInt32, and conditions without "conType" or
        /// with a value no case lists are skipped.
        /// </summary>
        public static void ApplyFilterColumns(Worksheet4 sheet, AutoFilterColumn autoFilter, List<ConditionGroup> groups)
        {
            foreach (var group in groups)
            {
                FilterColumn column = autoFilter.Cells.FirstOrDefault(it =>
                {
                    // Each group attaches to the first filter cell of the group's column. Groups
                    // with no match are skipped without error.
                    return it.ColumnId == group.Index;
                });
                if (column != null)
                {
                    if (ValidateConditionTypes(group.Conditions))
                    {
                        ApplyValidationFlags(column, group.Conditions);
                    }
                    else
                    {
                        foreach (var condition in group.Conditions)
                        {
                            object conditionType = -1;
                            if (condition.TryGetValue("conType", out conditionType))
                            {
                                var type = Convert.ToInt32(conditionType);
                                // Type 0 adds a two-item custom criterion; 1, 2, 5 and 11 append
                                // to an Or criteria; 3 sets a color filter, 8 a top-N filter, and
                                // 6 and 10 a dynamic filter. A later color, top-N or dynamic
                                // condition on the same column replaces any Criteria set before
                                // it, while custom and Or conditions add to a CriteriaFilter that
                                // is already there.
                                switch (type)
                                {
                                    case 0:
                                        ApplyCustomFilters(column, condition);
                                        break;
                                    case 1:
                                    case 2:
                                    case 5:
                                    case 11:
                                        ApplyOrFilter(column, condition);
                                        break;
                                    case 3:
                                        ApplyColorFilter(sheet, column, condition);
                                        break;
                                    case 8:
                                        ApplyTop10Filter(column, condition);
                                        break;
                                    case 6:
                                    case 10:
                                        ApplyDynamicFilter(column, condition);
                                        break;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds or extends a CriteriaFilter from a condition that holds "compareType", "item1"
        /// and "item2"; a missing key throws KeyNotFoundException. The operator is chosen only when
        /// the column has no criteria yet: compareType 1 gives And and any other value gives Or.
        /// Both items are then appended through AddCustomFilterCondition, item1 first.
        /// </summary>
        internal static void ApplyCustomFilters(FilterColumn column, Dictionary<string, object> condition)
        {
            int compareType = Convert.ToInt32(condition["compareType"]);
            if (column.Criteria == null)
            {
                if (compareType == 1)
                    column.Criteria = new CriteriaFilter(AutoFilterOperator.And);
                else
                    column.Criteria = new CriteriaFilter(AutoFilterOperator.Or);
            }

            var criteria = column.Criteria as CriteriaFilter;
            AddCustomFilterCondition(criteria, condition["item1"] as Dictionary<string, object>);
            AddCustomFilterCondition(criteria, condition["item2"] as Dictionary<string, object>);
        }

        /// <summary>
        /// Replaces the column's criteria with a DynamicFilterCriteria and derives its type from
        /// "type", "expected" and "expectTypeId". The expected lookup runs after every entry rather
        /// than once at the end, so entry order matters. With entries type 0, expectTypeId 0,
        /// expected 4, the type becomes AboveAverage and then ThisMonth once expected is read.
        /// expectTypeId 2 with expected 1 gives Q2, expectTypeId 3 with expected 0 gives M1, and
        /// expectTypeId 6 gives YearToDate whatever expected is.
        /// </summary>
        internal static void ApplyDynamicFilter(FilterColumn column, Dictionary<string, object> condition)
        {
            column.Criteria = new DynamicFilterCriteria(DynamicFilterType.None);
            var criteria = column.Criteria as DynamicFilterCriteria;
            int expected = -1;
            int expectTypeId = 0;
            foreach (var entry in condition)
            {
                switch (entry.Key)
                {
                    case "type":
                        int type = Convert.ToInt32(entry.Value);
                        // type 0 gives AboveAverage and every other value BelowAverage. Once
                        // "expected" is known, the lookup below runs again after this entry and
                        // can replace the result.
                        criteria.DynamicType = type == 0 ? DynamicFilterType.AboveAverage : DynamicFilterType.BelowAverage;
                        break;
                    case "expected":
                        expected = Convert.ToInt32(entry.Value);
                        break;
                    case "expectTypeId":
                        expectTypeId = Convert.ToInt32(entry.Value);
                        break;
                }
                if (expected != -1)
                {
                    if (expectTypeId == 0)
                    {
                        // For expectTypeId 0, an expected value of 3 or above 15 has no case and
                        // keeps the type set earlier.
                        switch (expected)
                        {
                            case 0:
                                criteria.DynamicType = DynamicFilterType.Today;
                                break;
                            case 1:
                                criteria.DynamicType = DynamicFilterType.Yesterday;
                                break;
                            case 2:
                                criteria.DynamicType = DynamicFilterType.Tomorrow;
                                break;
                            case 4:
                                criteria.DynamicType = DynamicFilterType.ThisMonth;
                                break;
                            case 5:
                                criteria.DynamicType = DynamicFilterType.LastMonth;
                                break;
                            case 6:
                                criteria.DynamicType = DynamicFilterType.NextMonth;
                                break;
                            case 7:
                                criteria.DynamicType = DynamicFilterType.ThisWeek;
                                break;
                            case 8:
                                criteria.DynamicType = DynamicFilterType.LastWeek;
                                break;
                            case 9:
                                criteria.DynamicType = DynamicFilterType.NextWeek;
                                break;
                            case 10:
                                criteria.DynamicType = DynamicFilterType.NextQuarter;
                                break;
                            case 11:
                                criteria.DynamicType = DynamicFilterType.ThisQuarter;
                                break;
                            case 12:
                                criteria.DynamicType = DynamicFilterType.LastQuarter;
                                break;
                            case 13:
                                criteria.DynamicType = DynamicFilterType.NextYear;
                                break;
                            case 14:
                                criteria.DynamicType = DynamicFilterType.ThisYear;
                                break;
                            case 15:
                                criteria.DynamicType = DynamicFilterType.LastYear;
                                break;
                        }
                    }
                    else if (expectTypeId == 2)
                    {
                        switch (expected)
                        {
                            case 0:
                                criteria.DynamicType = DynamicFilterType.Q1;
                                break;
                            case 1:
                                criteria.DynamicType = DynamicFilterType.Q2;
                                break;
                            case 2:
                                criteria.DynamicType = DynamicFilterType.Q3;
                                break;
                            case 3:
                                criteria.DynamicType = DynamicFilterType.Q4;
                                break;
                        }
                    }
                    else if (expectTypeId == 3)
                    {
                        switch (expected)
                        {
                            case 0:
                                criteria.DynamicType = DynamicFilterType.M1;
                                break;
                            case 1:
                                criteria.DynamicType = DynamicFilterType.M2;
                                break;
                            case 2:
                                criteria.DynamicType = DynamicFilterType.M3;
                                break;
                            case 3:
                                criteria.DynamicType = DynamicFilterType.M4;
                                break;
                            case 4:
                                criteria.DynamicType = DynamicFilterType.M5;
                                break;
                            case 5:
                                criteria.DynamicType = DynamicFilterType.M6;
                                break;
                            case 6:
                                criteria.DynamicType = DynamicFilterType.M7;
                                break;
                            case 7:
                                criteria.DynamicType = DynamicFilterType.M8;
                                break;
                            case 8:
                                criteria.DynamicType = DynamicFilterType.M9;
                                break;
                            case 9:
                                criteria.DynamicType = DynamicFilterType.M10;
                                break;
                            case 10:
                                criteria.DynamicType = DynamicFilterType.M11;
                                break;
                            case 11:
                                criteria.DynamicType = DynamicFilterType.M12;
                                break;
                        }
                    }
                    else if (expectTypeId == 6)
                    {
                        criteria.DynamicType = DynamicFilterType.YearToDate;
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the criteria with a Top10FilterCriteria filled from "type", "isPercent" and
        /// "expected". type 0 means top and any other value bottom, and a missing "isPercent" means
        /// a count rather than a percentage. "expected" is converted to text first and then to an
        /// integer, so text that is not a whole number throws FormatException. A missing "type" or
        /// "expected" throws KeyNotFoundException.
        /// </summary>
        internal static void ApplyTop10Filter(FilterColumn column, Dictionary<string, object> condition)
        {
            column.Criteria = new Top10FilterCriteria(-1, false, true);

            var criteria = column.Criteria as Top10FilterCriteria;

            criteria.isTop = Convert.ToInt32(condition["type"]) == 0;

            object isPercent;
            if (condition.TryGetValue("isPercent", out isPercent))
            {
                criteria.isPercent = Convert.ToBoolean(isPercent);
            }
            else
            {
                criteria.isPercent = false;
            }

            criteria.itemCount = Convert.ToInt32(Convert.ToString(condition["expected"], InvariantFormats.e));
        }

        /// <summary>
        /// Sets a color criterion from "compareType" and "expected". Without a usable "expected"
        /// the criteria becomes a ColorFilter with a null color and operator None. Otherwise the
        /// color text is parsed by StyleWriter.ParseColorInfo: compareType 0 wraps it as the
        /// foreground of a solid PatternFillStyle and filters by cell color, while any other value
        /// filters by font color. The new filter then resolves its format against the sheet cast as
        /// CalcContext3.
        /// </summary>
        internal static void ApplyColorFilter(Worksheet4 sheet, FilterColumn column, Dictionary<string, object> condition)
        {
            int compareType = Convert.ToInt32(condition["compareType"]);
            object expected;
            if (!condition.TryGetValue("expected", out expected) || expected == null)
            {
                column.Criteria = new ColorFilter(null, GrapeCity.Documents.Excel.AutoFilterOperator.None);
                return;
            }

            ExcelColor color = StyleWriter.ParseColorInfo(expected.ToString());

            if (compareType == 0)
            {
                var fill = new PatternFillStyle();
                fill.PatternType = FillPattern.Solid;
                fill.Foreground = color;
                // Only the foreground and the pattern type are flagged as set on the fill, so its
                // other parts count as unset.
                fill.Flags = FillParts.Foreground | FillParts.PatterType;
                column.Criteria = new ColorFilter(fill, GrapeCity.Documents.Excel.AutoFilterOperator.CellColor);
            }
            else
            {
                column.Criteria = new ColorFilter(color, GrapeCity.Documents.Excel.AutoFilterOperator.FontColor);
            }

            (column.Criteria as ColorFilter).ResolveFormat(sheet as CalcContext3);
        }

        /// <summary>
        /// Appends one condition to the column's criteria, creating an Or CriteriaFilter only when
        /// none exists, so consecutive Or-type conditions on one column join the same criteria.
        /// </summary>
        internal static void ApplyOrFilter(FilterColumn column, Dictionary<string, object> condition)
        {
            if (column.Criteria == null)
                column.Criteria = new CriteriaFilter(AutoFilterOperator.Or);
            AddCustomFilterCondition(column.Criteria as CriteriaFilter, condition);
        }

        /// <summary>
        /// Appends one criterion built from "expected" and "compareType". Text containing "OADate"
        /// goes through StyleWriter.ParseOADate: a result other than -1 replaces both the value and
        /// its text, and -1 keeps the original text. A value that parses as a double takes its
        /// comparison from MapComparisonOperator, or from MapReverseComparisonOperator when
        /// "conType" is 5. Other text goes to ResolveWildcardOperator, which receives text by ref
        /// and may rewrite it before ParseCriteria sees it.
        /// </summary>
        private static void AddCustomFilterCondition(CriteriaFilter criteria, Dictionary<string, object> condition)
        {
            var expected = condition["expected"];
            string text = Convert.ToString(expected, InvariantFormats.e);

            if (text.Contains("OADate"))
            {
                double date = StyleWriter.ParseOADate(text);
                if (date != -1)
                {
                    expected = date;
                    text = Convert.ToString(expected, InvariantFormats.e);
                }
            }

            int compareType = Convert.ToInt32(condition["compareType"]);
            FilterComparison comparison = FilterComparison.Equal;
            // NumberStyles.Float allows a sign, a decimal point and an exponent, so "1e3" counts
            // as numeric. Thousands separators are not allowed, so "1,000" takes the text path.
            if (double.TryParse(Convert.ToString(expected, InvariantFormats.e), NumberStyles.Float, InvariantFormats.e, out double number))
            {
                bool isReversed = false;
                object conditionType;
                if (condition.TryGetValue("conType", out conditionType))
                {
                    // Only conType 5 selects the reversed mapping. A missing conType, or any other
                    // value, uses the direct one.
                    isReversed = (Convert.ToInt32(conditionType) == 5);
                }
                comparison = isReversed ? MapReverseComparisonOperator(compareType) : MapComparisonOperator(compareType);
            }
            else
            {
                comparison = ResolveWildcardOperator(ref text, compareType);
            }
            criteria.ParseCriteria(text);
            // ParseCriteria is expected to append a criterion, and its comparison is then
            // overwritten on the last entry. A NotEqual comparison also sets IsLiteral.
            criteria.Criteria[criteria.Criteria.Count - 1].Operator = comparison;
            criteria.Criteria[criteria.Criteria.Count - 1].IsLiteral = comparison == FilterComparison.NotEqual;
        }
    }
}
