using System;
using System.Collections.Generic;
using System.Drawing;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// This class maps a pivot table's layout onto table-style elements. It then turns those
    /// elements into cell formats, number format codes and border lines. All state is read through
    /// the wrapped pivot table on every access, so results reflect its current values.
    /// </summary>
    internal class TableStyleRenderer
    {
        private readonly PivotTable2 pivotTable;

        public Worksheet4 Owner
        {
            get { return pivotTable.Sheet; }
        }

        /// <summary>
        /// Setting this writes straight into the pivot table's RowLabelWidth.
        /// </summary>
        public int ColumnOffset
        {
            get { return pivotTable.RowLabelWidth; }
            set { pivotTable.RowLabelWidth = value; }
        }

        /// <summary>
        /// Setting this writes straight into the pivot table's ColLabelHeight.
        /// </summary>
        public int RowOffset
        {
            get { return pivotTable.ColLabelHeight; }
            set { pivotTable.ColLabelHeight = value; }
        }

        public bool ShowRowHeaders
        {
            get { return pivotTable.PrintTitles; }
        }

        public List<PivotField2> Items
        {
            get { return pivotTable.PivotFields; }
        }

        public List<DataFieldModel> Subtotals
        {
            get { return pivotTable.DataFields; }
        }

        public List<CellLabel> PageFields
        {
            get { return pivotTable.PageFilters; }
        }

        public List<int> ColumnFieldIds
        {
            get { return pivotTable.ColAxisFields; }
        }

        public List<int> RowFieldIds
        {
            get { return pivotTable.RowAxisFields; }
        }

        public List<int> RowOffsets
        {
            get { return pivotTable.RowItemIndexes; }
        }

        public CellRange4 DataRange
        {
            get { return pivotTable.Bounds; }
        }

        public RangeList Ranges
        {
            get { return pivotTable.Areas; }
        }

        public CellRange4 PageFieldRange
        {
            get { return pivotTable.FilterRange; }
        }

        public CellRange4 HeaderArea
        {
            get { return pivotTable.DataBodyRange; }
        }

        public string StyleName
        {
            get { return pivotTable.FilterLabel; }
        }

        public IStyleCollection2 TableStyles
        {
            get { return pivotTable.Workbook; }
        }

        public bool IsHidden
        {
            get { return pivotTable.DefaultExpand; }
        }

        public bool ShowLabels
        {
            get { return pivotTable.MergeLabels; }
        }

        public bool ShowFirstColumn
        {
            get { return pivotTable.HasCustomSort; }
        }

        public bool ShowHeaderRow
        {
            get { return pivotTable.IsHiddenLayout; }
        }

        /// <summary>
        /// Never returns null. A missing list becomes a new empty list on each call, so additions
        /// to it are not kept.
        /// </summary>
        public List<PivotFieldSettings> ColumnItems
        {
            get
            {
                if (pivotTable.RowItems == null)
                {
                    return new List<PivotFieldSettings>();
                }
                else
                {
                    return pivotTable.RowItems;
                }
            }
        }

        /// <summary>
        /// Never returns null. A missing list becomes a new empty list on each call.
        /// </summary>
        public List<PivotFieldSettings> RowItems
        {
            get
            {
                if (pivotTable.ColItems == null)
                {
                    return new List<PivotFieldSettings>();
                }
                else
                {
                    return pivotTable.ColItems;
                }
            }
        }

        public bool ShowRowStripes
        {
            get { return pivotTable.KeepAlive; }
        }

        public bool ShowColumnStripes
        {
            get { return pivotTable.IsCompactLayout; }
        }

        public bool ShowColumnGrandTotals
        {
            get { return pivotTable.ShowPageBreaks; }
        }

        public TableStyleRenderer(PivotTable2 pivotTable)
        {
            this.pivotTable = pivotTable;
        }

        /// <summary>
        /// Builds the cell regions for each style element. An element that ends up empty is left
        /// out of the dictionary, except the page-field entries, which are added whenever page
        /// fields exist. WholeTable is always present.
        /// </summary>
        public Dictionary<TableStyleElementType, IntervalList> BuildElementRanges()
        {
            Dictionary<TableStyleElementType, IntervalList> dictionary = new Dictionary<TableStyleElementType, IntervalList>();
            IntervalList wholeTable = Ranges.ToSet();
            dictionary.Add(TableStyleElementType.WholeTable, wholeTable);
            // The page-field elements are laid out along the first area in Ranges.
            if (PageFields.Count > 0)
            {
                IntervalList pageLabels = new IntervalList();
                dictionary.Add(TableStyleElementType.PageFieldLabels, pageLabels);
                IntervalList pageValues = new IntervalList();
                dictionary.Add(TableStyleElementType.PageFieldValues, pageValues);
                CellRange4 pageRange = Ranges[0];
                for (int index = 0; index < pageRange.ColumnCount; index++)
                {
                    // Page-field columns run in groups of three. In each group, offset 0 is a
                    // label, offset 1 is a value, and offset 2 gets no element. For example, index
                    // 0 is a label, index 1 is a value and index 2 is skipped.
                    if (index % 3 != 2)
                    {
                        // For the columns that pass the modulo-3 test, an even index marks a label
                        // and an odd index marks a value.
                        bool isLabel = index % 2 == 0;
                        CellRange4 cell = new CellRange4(pageRange.Row, pageRange.Column + index, pageRange.RowCount, 1);
                        if (isLabel)
                        {
                            pageLabels.AddRegion(cell);
                        }
                        else
                        {
                            pageValues.AddRegion(cell);
                        }
                    }
                }
            }
            int columnFieldCount = ColumnFieldIds.Count;
            int rowFieldCount = RowFieldIds.Count;
            RangeSet firstColSizes = Owner.HiddenColumns;
            RangeSet firstRowSizes = Owner.HiddenRows;
            int firstColumnStripeSize = 1;
            int secondColumnStripeSize = 1;
            int firstRowStripeSize = 1;
            int secondRowStripeSize = 1;
            // If the style name is missing, or the style is not found, each stripe is one row or
            // column wide.
            if (!string.IsNullOrEmpty(StyleName))
            {
                TableStyleDefinition info = TableStyles.FindStyle(StyleName);
                if (info != null)
                {
                    firstColumnStripeSize = info.GetSize(TableStyleElementType.FirstColumnStripe);
                    secondColumnStripeSize = info.GetSize(TableStyleElementType.SecondColumnStripe);
                    firstRowStripeSize = info.GetSize(TableStyleElementType.FirstRowStripe);
                    secondRowStripeSize = info.GetSize(TableStyleElementType.SecondRowStripe);
                }
            }
            IntervalList firstColumnStripe = new IntervalList();
            IntervalList secondColumnStripe = new IntervalList();
            IntervalList firstSubtotalColumn = new IntervalList();
            IntervalList secondSubtotalColumn = new IntervalList();
            IntervalList thirdSubtotalColumn = new IntervalList();
            IntervalList firstColumnSubheading = new IntervalList();
            IntervalList secondColumnSubheading = new IntervalList();
            IntervalList thirdColumnSubheading = new IntervalList();
            IntervalList grandTotalColumn = new IntervalList();
            // Stripes alternate in a cycle whose length is the sum of both stripe sizes. With
            // sizes 1 and 2, the cycle is 3. Counter values 0, 3, 6 go to the first stripe, and 1,
            // 2, 4, 5 go to the second.
            int stripeCycle = firstColumnStripeSize + secondColumnStripeSize;
            int stripeIndex = 0;
            List<PivotFieldSettings> columnItems = ColumnItems;
            for (int itemIndex = 0; itemIndex < RowItems.Count; itemIndex++)
            {
                PivotFieldSettings item = RowItems[itemIndex];
                int position = DataRange.Column + RowOffset + itemIndex;
                // Columns found in the sheet's jw set are skipped before the stripe counter
                // advances. The stripe pattern therefore continues unbroken across them.
                if (firstColSizes.Contains(position))
                {
                    continue;
                }
                if (ShowColumnStripes)
                {
                    // A column stripe starts below the ColumnOffset header rows and is as tall as
                    // the number of column items.
                    CellRange4 stripe = new CellRange4(DataRange.Row + ColumnOffset, position, columnItems.Count, 1);
                    if (stripeIndex % stripeCycle < firstColumnStripeSize)
                    {
                        firstColumnStripe.AddRegion(stripe);
                    }
                    else
                    {
                        secondColumnStripe.AddRegion(stripe);
                    }
                    stripeIndex++;
                }
                bool isSubtotal = IsSubtotal(item.Placement);
                if (isSubtotal)
                {
                    // A subtotal column starts Position + 1 rows below the top of the table and
                    // runs to the bottom. For example, with Position 1 and 10 rows, it covers rows
                    // 2 to 9 relative to the top.
                    CellRange4 subtotal = new CellRange4(DataRange.Row + item.Position + 1, position, DataRange.RowCount - (item.Position + 1), 1);
                    // Position 0 and 1 map to the first and second subtotal element. Every deeper
                    // position shares the third.
                    if (item.Position == 0)
                    {
                        firstSubtotalColumn.AddRegion(subtotal);
                    }
                    else if (item.Position == 1)
                    {
                        secondSubtotalColumn.AddRegion(subtotal);
                    }
                    else
                    {
                        thirdSubtotalColumn.AddRegion(subtotal);
                    }
                }
                if (item.Placement == PivotSubtotalType.Grand && ShowColumnGrandTotals && pivotTable.ShowAxisData)
                {
                    // When row fields exist, the grand total column leaves out the first row of
                    // the table. Without row fields, it covers the full height.
                    int grandRow = rowFieldCount > 0 ? DataRange.FirstRow + 1 : DataRange.FirstRow;
                    int grandRowCount = rowFieldCount > 0 ? DataRange.RowCount - 1 : DataRange.RowCount;
                    grandTotalColumn.AddRegion(new CellRange4(grandRow, position, grandRowCount, 1));
                }
                // The heading logic below needs at least one row field. Grand total columns get no
                // subheading.
                if (rowFieldCount <= 0 || item.Placement == PivotSubtotalType.Grand)
                {
                    continue;
                }
                CellRange4 heading = new CellRange4(DataRange.Row + 1, position, 1, 1);
                // A single row field with id -2 moves the heading up one row, but only when
                // ShowRowHeaders is set.
                if (RowFieldIds.Count == 1 && RowFieldIds[0] == -2 && ShowRowHeaders)
                {
                    heading.Row--;
                }
                if (isSubtotal)
                {
                    // A subtotal heading reaches down to just above the data rows, minus its own
                    // depth. With ColumnOffset 4 and Position 0, it is 3 rows tall.
                    heading.RowCount = ColumnOffset - 1 - item.Position;
                    if (item.Position == 0)
                    {
                        firstColumnSubheading.AddRegion(heading);
                        continue;
                    }
                    // At depth 1, the first level gets a one-row heading. The next column gets a
                    // heading of ColumnOffset - 2 rows.
                    if (item.Position == 1)
                    {
                        heading.RowCount = 1;
                        firstColumnSubheading.AddRegion(heading);
                        CellRange4 level2Heading = heading;
                        level2Heading.Offset(0, 1);
                        level2Heading.RowCount = ColumnOffset - 2;
                        secondColumnSubheading.AddRegion(level2Heading);
                        continue;
                    }
                    // At depth 2 or more, three adjacent columns are used. The third column's
                    // height is ColumnOffset - 3.
                    heading.RowCount = 1;
                    firstColumnSubheading.AddRegion(heading);
                    CellRange4 secondHeading = heading;
                    secondHeading.Offset(0, 1);
                    secondColumnSubheading.AddRegion(secondHeading);
                    CellRange4 thirdHeading = heading;
                    thirdHeading.Offset(0, 2);
                    thirdHeading.RowCount = ColumnOffset - 3;
                    thirdColumnSubheading.AddRegion(thirdHeading);
                }
                else if (item.Placement == PivotSubtotalType.Index)
                {
                    // For index items, one heading cell is placed for each row field, each in the
                    // next column to the right, up to the counts handled here.
                    if (rowFieldCount == 1)
                    {
                        firstColumnSubheading.AddRegion(heading);
                        continue;
                    }
                    if (rowFieldCount == 2)
                    {
                        firstColumnSubheading.AddRegion(heading);
                        CellRange4 secondOfTwo = heading;
                        secondOfTwo.Offset(0, 1);
                        secondColumnSubheading.AddRegion(secondOfTwo);
                        continue;
                    }
                    if (rowFieldCount == 3)
                    {
                        firstColumnSubheading.AddRegion(heading);
                        CellRange4 secondOfThree = heading;
                        secondOfThree.Offset(0, 1);
                        secondColumnSubheading.AddRegion(secondOfThree);
                        CellRange4 thirdOfThree = heading;
                        thirdOfThree.Offset(0, 2);
                        thirdColumnSubheading.AddRegion(thirdOfThree);
                        continue;
                    }
                    firstColumnSubheading.AddRegion(heading);
                    CellRange4 secondHeading = heading;
                    secondHeading.Offset(0, 1);
                    secondColumnSubheading.AddRegion(secondHeading);
                    CellRange4 thirdHeading = heading;
                    thirdHeading.Offset(0, 2);
                    thirdColumnSubheading.AddRegion(thirdHeading);
                    CellRange4 fourthHeading = heading;
                    fourthHeading.Offset(0, 3);
                    secondColumnSubheading.AddRegion(fourthHeading);
                }
            }
            if (!firstColumnStripe.IsEmpty)
            {
                dictionary.Add(TableStyleElementType.FirstColumnStripe, firstColumnStripe);
            }
            if (!secondColumnStripe.IsEmpty)
            {
                dictionary.Add(TableStyleElementType.SecondColumnStripe, secondColumnStripe);
            }
            if (!firstSubtotalColumn.IsEmpty)
            {
                dictionary.Add(TableStyleElementType.FirstSubtotalColumn, firstSubtotalColumn);
            }
            if (!secondSubtotalColumn.IsEmpty)
            {
                dictionary.Add(TableStyleElementType.SecondSubtotalColumn, secondSubtotalColumn);
            }
            if (!thirdSubtotalColumn.IsEmpty)
            {
                dictionary.Add(TableStyleElementType.ThirdSubtotalColumn, thirdSubtotalColumn);
            }
            if (!firstColumnSubheading.IsEmpty)
            {
                dictionary.Add(TableStyleElementType.FirstColumnSubheading, firstColumnSubheading);
            }
            if (!secondColumnSubheading.IsEmpty)
            {
                dictionary.Add(TableStyleElementType.SecondColumnSubheading, secondColumnSubheading);
            }
            if (!thirdColumnSubheading.IsEmpty)
            {
                dictionary.Add(TableStyleElementType.ThirdColumnSubheading, thirdColumnSubheading);
            }
            // A table with no row fields gets its grand total column added here, because the loop
            // above skips the heading logic in that case.
            if (rowFieldCount == 0 && ShowColumnGrandTotals && pivotTable.ShowAxisData)
            {
                grandTotalColumn.AddRegion(new CellRange4(DataRange.FirstRow, DataRange.EndColumn - 1, DataRange.RowCount, 1));
            }
            if (!grandTotalColumn.IsEmpty)
            {
                dictionary.Add(TableStyleElementType.GrandTotalColumn, grandTotalColumn);
            }
            IntervalList firstRowStripe = new IntervalList();
            IntervalList secondRowStripe = new IntervalList();
            IntervalList firstSubtotalRow = new IntervalList();
            IntervalList secondSubtotalRow = new IntervalList();
            IntervalList thirdSubtotalRow = new IntervalList();
            IntervalList blankRow = new IntervalList();
            IntervalList firstRowSubheading = new IntervalList();
            IntervalList secondRowSubheading = new IntervalList();
            IntervalList thirdRowSubheading = new IntervalList();
            IntervalList grandTotalRow = new IntervalList();
            stripeCycle = firstRowStripeSize + secondRowStripeSize;
            stripeIndex = 0;
            for (int itemIndex = 0; itemIndex < columnItems.Count; itemIndex++)
            {
                PivotFieldSettings item = columnItems[itemIndex];
                // A row item starts at the column computed for its level and extends to the right
                // edge of the table. See GetLevelStart.
                int start = GetLevelStart(item.Position);
                int end = DataRange.Column + DataRange.ColumnCount;
                CellRange4 itemRange = new CellRange4(DataRange.Row + ColumnOffset + itemIndex, start, 1, end - start);
                // Rows found in the sheet's jv set are skipped before the stripe counter advances,
                // so row stripes keep their alternation.
                if (firstRowSizes.Contains(itemRange.Row))
                {
                    continue;
                }
                if (ShowRowStripes)
                {
                    CellRange4 stripe = itemRange;
                    if (stripeIndex % stripeCycle < firstRowStripeSize)
                    {
                        firstRowStripe.AddRegion(stripe);
                    }
                    else
                    {
                        secondRowStripe.AddRegion(stripe);
                    }
                    stripeIndex++;
                }
                if (IsSubtotal(item.Placement))
                {
                    CellRange4 subtotal = itemRange;
                    if (item.Position == 0)
                    {
                        firstSubtotalRow.AddRegion(subtotal);
                    }
                    else if (item.Position == 1)
                    {
                        secondSubtotalRow.AddRegion(subtotal);
                    }
                    else
                    {
                        thirdSubtotalRow.AddRegion(subtotal);
                    }
                }
                if (item.Placement == PivotSubtotalType.Blank)
                {
                    CellRange4 blank = itemRange;
                    blankRow.AddRegion(blank);
                }
                // Row subheadings are only built when there is more than one column field.
                if (item.Placement == PivotSubtotalType.Index && ColumnFieldIds.Count > 1)
                {
                    bool reachedEnd = false;
                    bool allShown = true;
                    for (int levelOffset = 0; levelOffset < item.ItemIndexes.Count; levelOffset++)
                    {
                        // The flag is captured before this level updates it. As a result, a hidden
                        // item at one level changes how the following levels are classified, not
                        // the level itself.
                        bool wasAllShown = allShown;
                        int level = item.Position + levelOffset;
                        // The last column-field level never gets a row subheading.
                        if (level == ColumnFieldIds.Count - 1)
                        {
                            break;
                        }
                        CellRange4 rect;
                        // A level that is not compact spans the rest of the row. No deeper levels
                        // are examined after it.
                        if (!IsCompactLevel(level))
                        {
                            int levelStart = GetLevelStart(level);
                            int length = DataRange.Column + DataRange.ColumnCount - levelStart;
                            rect = new CellRange4(itemRange.Row, levelStart, 1, length);
                            reachedEnd = true;
                        }
                        else
                        {
                            // A compact level runs down as a single column until the next item
                            // whose Position is at or above this level, or until the item list
                            // ends. For example, if the item is at index 2 and the next such item
                            // is at index 5, the region is 3 rows tall.
                            int endRow = itemRange.Row + columnItems.Count - itemIndex;
                            for (int next = itemIndex + 1; next < columnItems.Count; next++)
                            {
                                if (columnItems[next].Position <= level)
                                {
                                    endRow = itemRange.Row + next - itemIndex;
                                    break;
                                }
                            }
                            // The column for a compact level comes from RowOffsets at that level,
                            // measured from the table's left edge.
                            int levelColumn = DataRange.Column + RowOffsets[level];
                            rect = new CellRange4(itemRange.Row, levelColumn, endRow - itemRange.Row, 1);
                            int fieldIndex = ColumnFieldIds[level];
                            // The item counts as shown unless the field's item collection holds
                            // this index and its s flag is false. Field ids below zero never
                            // change the flag.
                            if (allShown && fieldIndex >= 0 && Items[fieldIndex].ItemCollection.Count > item.ItemIndexes[levelOffset] && !Items[fieldIndex].ItemCollection[item.ItemIndexes[levelOffset]].s)
                            {
                                allShown = false;
                            }
                        }
                        if (level == 0)
                        {
                            firstRowSubheading.AddRegion(rect);
                        }
                        else if (level == 1)
                        {
                            // Once a hidden item has been seen, a real field at level 1 takes the
                            // first subheading style instead of the second.
                            if (!wasAllShown && ColumnFieldIds[level] >= 0)
                            {
                                firstRowSubheading.AddRegion(rect);
                            }
                            else
                            {
                                secondRowSubheading.AddRegion(rect);
                            }
                        }
                        else if (level == 2)
                        {
                            if (!wasAllShown && ColumnFieldIds[level] >= 0)
                            {
                                // At level 2, after a hidden item, the style depends on where id
                                // -2 sits among the column fields. If it is at level 0 or 1, the
                                // second style applies. Otherwise, the first applies.
                                int dataLevel = ColumnFieldIds.IndexOf(-2);
                                if (dataLevel >= 0 && dataLevel < 2)
                                {
                                    secondRowSubheading.AddRegion(rect);
                                }
                                else
                                {
                                    firstRowSubheading.AddRegion(rect);
                                }
                            }
                            else
                            {
                                thirdRowSubheading.AddRegion(rect);
                            }
                        }
                        // A non-compact level already covers the remaining width, so deeper levels
                        // add nothing.
                        if (reachedEnd)
                        {
                            break;
                        }
                    }
                }
                // Grand total rows are only marked when ShowSubtotalsAtTop is set.
                if (item.Placement == PivotSubtotalType.Grand && pivotTable.ShowSubtotalsAtTop)
                {
                    grandTotalRow.AddRegion(itemRange);
                }
            }
            // With row fields but no column fields and at most one data field, the grand total row
            // is taken as the row just above the table's end row.
            if (pivotTable.ShowSubtotalsAtTop && columnFieldCount == 0 && rowFieldCount != 0 && Subtotals.Count <= 1)
            {
                grandTotalRow.AddRegion(new CellRange4(DataRange.EndRow - 1, DataRange.Column, 1, DataRange.ColumnCount));
            }
            if (!firstRowStripe.IsEmpty)
            {
                dictionary.Add(TableStyleElementType.FirstRowStripe, firstRowStripe);
            }
            if (!secondRowStripe.IsEmpty)
            {
                dictionary.Add(TableStyleElementType.SecondRowStripe, secondRowStripe);
            }
            if (!firstSubtotalRow.IsEmpty)
            {
                dictionary.Add(TableStyleElementType.FirstSubtotalRow, firstSubtotalRow);
            }
            if (!secondSubtotalRow.IsEmpty)
            {
                dictionary.Add(TableStyleElementType.SecondSubtotalRow, secondSubtotalRow);
            }
            if (!thirdSubtotalRow.IsEmpty)
            {
                dictionary.Add(TableStyleElementType.ThirdSubtotalRow, thirdSubtotalRow);
            }
            if (!blankRow.IsEmpty)
            {
                dictionary.Add(TableStyleElementType.BlankRow, blankRow);
            }
            if (!firstRowSubheading.IsEmpty)
            {
                dictionary.Add(TableStyleElementType.FirstRowSubheading, firstRowSubheading);
            }
            if (!secondRowSubheading.IsEmpty)
            {
                dictionary.Add(TableStyleElementType.SecondRowSubheading, secondRowSubheading);
            }
            if (!thirdRowSubheading.IsEmpty)
            {
                dictionary.Add(TableStyleElementType.ThirdRowSubheading, thirdRowSubheading);
            }
            if (!grandTotalRow.IsEmpty)
            {
                dictionary.Add(TableStyleElementType.GrandTotalRow, grandTotalRow);
            }
            if (ShowFirstColumn)
            {
                IntervalList firstColumn = new IntervalList();
                // The first column covers the table width minus HeaderArea's columns. For example,
                // 8 table columns with a 5-column header area give 3 columns.
                firstColumn.AddRegion(new CellRange4(DataRange.Row, DataRange.Column, DataRange.RowCount, DataRange.ColumnCount - HeaderArea.ColumnCount));
                dictionary.Add(TableStyleElementType.FirstColumn, firstColumn);
                // When column fields exist, one of the ColumnOffset header rows is not part of the
                // first header cell.
                int headerRows = ColumnOffset;
                if (ColumnFieldIds.Count > 0)
                {
                    headerRows--;
                }
                // A first header cell is only added when at least one header row remains.
                if (headerRows > 0)
                {
                    IntervalList firstHeaderCell = new IntervalList();
                    firstHeaderCell.AddRegion(new CellRange4(DataRange.Row, DataRange.Column, headerRows, 1));
                    dictionary.Add(TableStyleElementType.FirstHeaderCell, firstHeaderCell);
                }
            }
            if (ShowHeaderRow)
            {
                IntervalList headerRow = new IntervalList();
                headerRow.AddRegion(new CellRange4(DataRange.Row, DataRange.Column, ColumnOffset, DataRange.ColumnCount));
                dictionary.Add(TableStyleElementType.HeaderRow, headerRow);
            }
            return dictionary;
        }

        /// <summary>
        /// This method mirrors BuildElementRanges, but each region carries an item index instead of
        /// just membership. The border methods group by this value so that each item's block gets
        /// its own outline.
        /// </summary>
        public Dictionary<TableStyleElementType, RunList<int>> BuildElementIndexes()
        {
            Dictionary<TableStyleElementType, RunList<int>> dictionary = new Dictionary<TableStyleElementType, RunList<int>>();
            RunList<int> wholeTable = new RunList<int>();
            wholeTable.SetFromRanges(Ranges.ToSet(), 0);
            dictionary.Add(TableStyleElementType.WholeTable, wholeTable);
            if (PageFields.Count > 0)
            {
                RunList<int> pageLabels = new RunList<int>();
                dictionary.Add(TableStyleElementType.PageFieldLabels, pageLabels);
                RunList<int> pageValues = new RunList<int>();
                dictionary.Add(TableStyleElementType.PageFieldValues, pageValues);
                CellRange4 pageRange = Ranges[0];
                for (int index = 0; index < pageRange.ColumnCount; index++)
                {
                    if (index % 3 != 2)
                    {
                        bool isLabel = index % 2 == 0;
                        CellRange4 cell = new CellRange4(pageRange.Row, pageRange.Column + index, pageRange.RowCount, 1);
                        if (isLabel)
                        {
                            pageLabels.SetRegion(cell, 0);
                        }
                        else
                        {
                            pageValues.SetRegion(cell, 0);
                        }
                    }
                }
            }
            int columnFieldCount = ColumnFieldIds.Count;
            int rowFieldCount = RowFieldIds.Count;
            RangeSet firstColSizes = Owner.HiddenColumns;
            RangeSet firstRowSizes = Owner.HiddenRows;
            int firstColumnStripeSize = 1;
            int secondColumnStripeSize = 1;
            int firstRowStripeSize = 1;
            int secondRowStripeSize = 1;
            if (!string.IsNullOrEmpty(StyleName))
            {
                TableStyleDefinition info = TableStyles.FindStyle(StyleName);
                if (info != null)
                {
                    firstColumnStripeSize = info.GetSize(TableStyleElementType.FirstColumnStripe);
                    secondColumnStripeSize = info.GetSize(TableStyleElementType.SecondColumnStripe);
                    firstRowStripeSize = info.GetSize(TableStyleElementType.FirstRowStripe);
                    secondRowStripeSize = info.GetSize(TableStyleElementType.SecondRowStripe);
                }
            }
            RunList<int> firstColumnStripe = new RunList<int>();
            RunList<int> secondColumnStripe = new RunList<int>();
            RunList<int> firstSubtotalColumn = new RunList<int>();
            RunList<int> secondSubtotalColumn = new RunList<int>();
            RunList<int> thirdSubtotalColumn = new RunList<int>();
            RunList<int> firstColumnSubheading = new RunList<int>();
            RunList<int> secondColumnSubheading = new RunList<int>();
            RunList<int> thirdColumnSubheading = new RunList<int>();
            RunList<int> grandTotalColumn = new RunList<int>();
            int stripeCycle = firstColumnStripeSize + secondColumnStripeSize;
            int stripeIndex = 0;
            List<PivotFieldSettings> columnItems = ColumnItems;
            // This array holds the most recent item index seen at each row-field level. Items that
            // do not repeat their upper levels still carry the value their parent set.
            int[] rowLevelItems = new int[RowFieldIds.Count];
            for (int itemIndex = 0; itemIndex < RowItems.Count; itemIndex++)
            {
                for (int levelOffset = 0; levelOffset < RowItems[itemIndex].ItemIndexes.Count; levelOffset++)
                {
                    int level = RowItems[itemIndex].Position + levelOffset;
                    int fieldId = -1;
                    // A level beyond the configured row fields keeps field id -1, so it is not
                    // recorded.
                    if (RowFieldIds.Count > RowItems[itemIndex].Position + levelOffset)
                    {
                        fieldId = RowFieldIds[RowItems[itemIndex].Position + levelOffset];
                    }
                    int itemStyle = RowItems[itemIndex].ItemIndexes[levelOffset];
                    // Entries equal to this marker value, or tied to a negative field id, leave
                    // the remembered item unchanged.
                    if (itemStyle != 1048832 && fieldId >= 0)
                    {
                        rowLevelItems[level] = itemStyle;
                    }
                }
                PivotFieldSettings item = RowItems[itemIndex];
                int position = DataRange.Column + RowOffset + itemIndex;
                if (firstColSizes.Contains(position))
                {
                    continue;
                }
                if (ShowColumnStripes)
                {
                    CellRange4 stripe = new CellRange4(DataRange.Row + ColumnOffset, position, columnItems.Count, 1);
                    if (stripeIndex % stripeCycle < firstColumnStripeSize)
                    {
                        firstColumnStripe.SetRegion(stripe, 0);
                    }
                    else
                    {
                        secondColumnStripe.SetRegion(stripe, 0);
                    }
                    stripeIndex++;
                }
                bool isSubtotal = IsSubtotal(item.Placement);
                if (isSubtotal)
                {
                    CellRange4 subtotal = new CellRange4(DataRange.Row + item.Position + 1, position, DataRange.RowCount - (item.Position + 1), 1);
                    // A subtotal with no item indexes is left out, since its run value is taken
                    // from the first index.
                    if (item.ItemIndexes != null && item.ItemIndexes.Count != 0)
                    {
                        if (item.Position == 0)
                        {
                            firstSubtotalColumn.SetRegion(subtotal, item.ItemIndexes[0]);
                        }
                        else if (item.Position == 1)
                        {
                            secondSubtotalColumn.SetRegion(subtotal, item.ItemIndexes[0]);
                        }
                        else
                        {
                            thirdSubtotalColumn.SetRegion(subtotal, item.ItemIndexes[0]);
                        }
                    }
                }
                if (item.Placement == PivotSubtotalType.Grand && ShowColumnGrandTotals && pivotTable.ShowAxisData)
                {
                    int grandRow = rowFieldCount > 0 ? DataRange.FirstRow + 1 : DataRange.FirstRow;
                    int grandRowCount = rowFieldCount > 0 ? DataRange.RowCount - 1 : DataRange.RowCount;
                    grandTotalColumn.SetRegion(new CellRange4(grandRow, position, grandRowCount, 1), 0);
                }
                if (rowFieldCount <= 0 || item.Placement == PivotSubtotalType.Grand)
                {
                    continue;
                }
                CellRange4 heading = new CellRange4(DataRange.Row + 1, position, 1, 1);
                if (RowFieldIds.Count == 1 && RowFieldIds[0] == -2 && ShowRowHeaders)
                {
                    heading.Row--;
                }
                if (isSubtotal)
                {
                    heading.RowCount = ColumnOffset - 1 - item.Position;
                    if (item.Position == 0)
                    {
                        // A subtotal at depth 0 carries its own first index. Deeper headings use
                        // the items remembered for each level.
                        firstColumnSubheading.SetRegion(heading, item.ItemIndexes[0]);
                        continue;
                    }
                    if (item.Position == 1)
                    {
                        heading.RowCount = 1;
                        firstColumnSubheading.SetRegion(heading, rowLevelItems[0]);
                        CellRange4 level2Heading = heading;
                        level2Heading.Offset(0, 1);
                        level2Heading.RowCount = ColumnOffset - 2;
                        secondColumnSubheading.SetRegion(level2Heading, rowLevelItems[1]);
                        continue;
                    }
                    heading.RowCount = 1;
                    firstColumnSubheading.SetRegion(heading, rowLevelItems[0]);
                    CellRange4 secondHeading = heading;
                    secondHeading.Offset(0, 1);
                    secondColumnSubheading.SetRegion(secondHeading, rowLevelItems[1]);
                    CellRange4 thirdHeading = heading;
                    thirdHeading.Offset(0, 2);
                    thirdHeading.RowCount = ColumnOffset - 3;
                    thirdColumnSubheading.SetRegion(thirdHeading, rowLevelItems[2]);
                }
                else if (item.Placement == PivotSubtotalType.Index)
                {
                    if (rowFieldCount == 1)
                    {
                        firstColumnSubheading.SetRegion(heading, rowLevelItems[0]);
                        continue;
                    }
                    if (rowFieldCount == 2)
                    {
                        firstColumnSubheading.SetRegion(heading, rowLevelItems[0]);
                        CellRange4 secondOfTwo = heading;
                        secondOfTwo.Offset(0, 1);
                        secondColumnSubheading.SetRegion(secondOfTwo, rowLevelItems[1]);
                        continue;
                    }
                    if (rowFieldCount == 3)
                    {
                        firstColumnSubheading.SetRegion(heading, rowLevelItems[0]);
                        CellRange4 secondOfThree = heading;
                        secondOfThree.Offset(0, 1);
                        secondColumnSubheading.SetRegion(secondOfThree, rowLevelItems[1]);
                        CellRange4 thirdOfThree = heading;
                        thirdOfThree.Offset(0, 2);
                        thirdColumnSubheading.SetRegion(thirdOfThree, rowLevelItems[2]);
                        continue;
                    }
                    firstColumnSubheading.SetRegion(heading, rowLevelItems[0]);
                    CellRange4 secondHeading = heading;
                    secondHeading.Offset(0, 1);
                    secondColumnSubheading.SetRegion(secondHeading, rowLevelItems[1]);
                    CellRange4 thirdHeading = heading;
                    thirdHeading.Offset(0, 2);
                    thirdColumnSubheading.SetRegion(thirdHeading, rowLevelItems[2]);
                    CellRange4 fourthHeading = heading;
                    fourthHeading.Offset(0, 3);
                    // The fourth heading cell is stored with the level-1 item value.
                    secondColumnSubheading.SetRegion(fourthHeading, rowLevelItems[1]);
                }
            }
            if (!firstColumnStripe.IsEmpty)
            {
                dictionary.Add(TableStyleElementType.FirstColumnStripe, firstColumnStripe);
            }
            if (!secondColumnStripe.IsEmpty)
            {
                dictionary.Add(TableStyleElementType.SecondColumnStripe, secondColumnStripe);
            }
            if (!firstSubtotalColumn.IsEmpty)
            {
                dictionary.Add(TableStyleElementType.FirstSubtotalColumn, firstSubtotalColumn);
            }
            if (!secondSubtotalColumn.IsEmpty)
            {
                dictionary.Add(TableStyleElementType.SecondSubtotalColumn, secondSubtotalColumn);
            }
            if (!thirdSubtotalColumn.IsEmpty)
            {
                dictionary.Add(TableStyleElementType.ThirdSubtotalColumn, thirdSubtotalColumn);
            }
            if (!firstColumnSubheading.IsEmpty)
            {
                dictionary.Add(TableStyleElementType.FirstColumnSubheading, firstColumnSubheading);
            }
            if (!secondColumnSubheading.IsEmpty)
            {
                dictionary.Add(TableStyleElementType.SecondColumnSubheading, secondColumnSubheading);
            }
            if (!thirdColumnSubheading.IsEmpty)
            {
                dictionary.Add(TableStyleElementType.ThirdColumnSubheading, thirdColumnSubheading);
            }
            if (rowFieldCount == 0 && ShowColumnGrandTotals && pivotTable.ShowAxisData)
            {
                grandTotalColumn.SetRegion(new CellRange4(DataRange.FirstRow, DataRange.EndColumn - 1, DataRange.RowCount, 1), 0);
            }
            if (!grandTotalColumn.IsEmpty)
            {
                dictionary.Add(TableStyleElementType.GrandTotalColumn, grandTotalColumn);
            }
            RunList<int> firstRowStripe = new RunList<int>();
            RunList<int> secondRowStripe = new RunList<int>();
            RunList<int> firstSubtotalRow = new RunList<int>();
            RunList<int> secondSubtotalRow = new RunList<int>();
            RunList<int> thirdSubtotalRow = new RunList<int>();
            RunList<int> blankRow = new RunList<int>();
            RunList<int> firstRowSubheading = new RunList<int>();
            RunList<int> secondRowSubheading = new RunList<int>();
            RunList<int> thirdRowSubheading = new RunList<int>();
            RunList<int> grandTotalRow = new RunList<int>();
            stripeCycle = firstRowStripeSize + secondRowStripeSize;
            stripeIndex = 0;
            // For column items, the remembered value is only updated where the level maps to a
            // real field id of zero or more.
            int[] columnLevelItems = new int[ColumnFieldIds.Count];
            for (int itemIndex = 0; itemIndex < columnItems.Count; itemIndex++)
            {
                PivotFieldSettings item = columnItems[itemIndex];
                for (int levelOffset = 0; levelOffset < item.ItemIndexes.Count; levelOffset++)
                {
                    int level = item.Position + levelOffset;
                    if (ColumnFieldIds.Count > level && ColumnFieldIds[level] >= 0)
                    {
                        columnLevelItems[level] = item.ItemIndexes[levelOffset];
                    }
                }
                int start = GetLevelStart(item.Position);
                int end = DataRange.Column + DataRange.ColumnCount;
                CellRange4 itemRange = new CellRange4(DataRange.Row + ColumnOffset + itemIndex, start, 1, end - start);
                if (firstRowSizes.Contains(itemRange.Row))
                {
                    continue;
                }
                if (ShowRowStripes)
                {
                    CellRange4 stripe = itemRange;
                    // Here the row stripe is widened to start at the table's left edge, so it also
                    // covers the label columns left of the item's start.
                    int stripeStart = stripe.Column;
                    stripe.Column = DataRange.Column;
                    stripe.ColumnCount += stripeStart - DataRange.Column;
                    if (stripeIndex % stripeCycle < firstRowStripeSize)
                    {
                        firstRowStripe.SetRegion(stripe, 0);
                    }
                    else
                    {
                        secondRowStripe.SetRegion(stripe, 0);
                    }
                    stripeIndex++;
                }
                // Subtotal rows without item indexes are skipped, because the run value is the
                // first index.
                if (IsSubtotal(item.Placement) && item.ItemIndexes.Count > 0)
                {
                    CellRange4 subtotal = itemRange;
                    if (item.Position == 0)
                    {
                        firstSubtotalRow.SetRegion(subtotal, item.ItemIndexes[0]);
                    }
                    else if (item.Position == 1)
                    {
                        secondSubtotalRow.SetRegion(subtotal, item.ItemIndexes[0]);
                    }
                    else
                    {
                        thirdSubtotalRow.SetRegion(subtotal, item.ItemIndexes[0]);
                    }
                }
                if (item.Placement == PivotSubtotalType.Blank)
                {
                    CellRange4 blank = itemRange;
                    blankRow.SetRegion(blank, 0);
                }
                if (item.Placement == PivotSubtotalType.Index && ColumnFieldIds.Count > 1)
                {
                    bool reachedEnd = false;
                    bool allShown = true;
                    for (int levelOffset = 0; levelOffset < item.ItemIndexes.Count; levelOffset++)
                    {
                        bool wasAllShown = allShown;
                        int level = item.Position + levelOffset;
                        if (level == ColumnFieldIds.Count - 1)
                        {
                            break;
                        }
                        CellRange4 rect;
                        if (!IsCompactLevel(level))
                        {
                            int levelStart = GetLevelStart(level);
                            int length = DataRange.Column + DataRange.ColumnCount - levelStart;
                            rect = new CellRange4(itemRange.Row, levelStart, 1, length);
                            reachedEnd = true;
                        }
                        else
                        {
                            int endRow = itemRange.Row + columnItems.Count - itemIndex;
                            for (int next = itemIndex + 1; next < columnItems.Count; next++)
                            {
                                if (columnItems[next].Position <= level)
                                {
                                    endRow = itemRange.Row + next - itemIndex;
                                    break;
                                }
                            }
                            int levelColumn = DataRange.Column + RowOffsets[level];
                            rect = new CellRange4(itemRange.Row, levelColumn, endRow - itemRange.Row, 1);
                            int fieldIndex = ColumnFieldIds[level];
                            if (allShown && fieldIndex >= 0 && Items[fieldIndex].ItemCollection.Count > item.ItemIndexes[levelOffset] && !Items[fieldIndex].ItemCollection[item.ItemIndexes[levelOffset]].s)
                            {
                                allShown = false;
                            }
                        }
                        if (level == 0)
                        {
                            // At level 0, the run value is the item's own first index rather than
                            // a remembered value.
                            firstRowSubheading.SetRegion(rect, item.ItemIndexes[0]);
                        }
                        else if (level == 1)
                        {
                            if (!wasAllShown && ColumnFieldIds[level] >= 0)
                            {
                                firstRowSubheading.SetRegion(rect, columnLevelItems[0]);
                            }
                            else
                            {
                                secondRowSubheading.SetRegion(rect, columnLevelItems[1]);
                            }
                        }
                        else if (level == 2)
                        {
                            if (!wasAllShown && ColumnFieldIds[level] >= 0)
                            {
                                int dataLevel = ColumnFieldIds.IndexOf(-2);
                                if (dataLevel >= 0 && dataLevel < 2)
                                {
                                    secondRowSubheading.SetRegion(rect, columnLevelItems[1]);
                                }
                                else
                                {
                                    firstRowSubheading.SetRegion(rect, columnLevelItems[0]);
                                }
                            }
                            else
                            {
                                thirdRowSubheading.SetRegion(rect, columnLevelItems[2]);
                            }
                        }
                        if (reachedEnd)
                        {
                            break;
                        }
                    }
                }
                if (item.Placement == PivotSubtotalType.Grand && pivotTable.ShowSubtotalsAtTop)
                {
                    grandTotalRow.SetRegion(itemRange, 0);
                }
            }
            if (pivotTable.ShowSubtotalsAtTop && columnFieldCount == 0 && rowFieldCount != 0 && Subtotals.Count <= 1)
            {
                grandTotalRow.SetRegion(new CellRange4(DataRange.EndRow - 1, DataRange.Column, 1, DataRange.ColumnCount), 0);
            }
            if (!firstRowStripe.IsEmpty)
            {
                dictionary.Add(TableStyleElementType.FirstRowStripe, firstRowStripe);
            }
            if (!secondRowStripe.IsEmpty)
            {
                dictionary.Add(TableStyleElementType.SecondRowStripe, secondRowStripe);
            }
            if (!firstSubtotalRow.IsEmpty)
            {
                dictionary.Add(TableStyleElementType.FirstSubtotalRow, firstSubtotalRow);
            }
            if (!secondSubtotalRow.IsEmpty)
            {
                dictionary.Add(TableStyleElementType.SecondSubtotalRow, secondSubtotalRow);
            }
            if (!thirdSubtotalRow.IsEmpty)
            {
                dictionary.Add(TableStyleElementType.ThirdSubtotalRow, thirdSubtotalRow);
            }
            if (!blankRow.IsEmpty)
            {
                dictionary.Add(TableStyleElementType.BlankRow, blankRow);
            }
            if (!firstRowSubheading.IsEmpty)
            {
                dictionary.Add(TableStyleElementType.FirstRowSubheading, firstRowSubheading);
            }
            if (!secondRowSubheading.IsEmpty)
            {
                dictionary.Add(TableStyleElementType.SecondRowSubheading, secondRowSubheading);
            }
            if (!thirdRowSubheading.IsEmpty)
            {
                dictionary.Add(TableStyleElementType.ThirdRowSubheading, thirdRowSubheading);
            }
            if (!grandTotalRow.IsEmpty)
            {
                dictionary.Add(TableStyleElementType.GrandTotalRow, grandTotalRow);
            }
            if (ShowFirstColumn)
            {
                RunList<int> firstColumn = new RunList<int>();
                firstColumn.SetRegion(new CellRange4(DataRange.Row, DataRange.Column, DataRange.RowCount, DataRange.ColumnCount - HeaderArea.ColumnCount), 0);
                dictionary.Add(TableStyleElementType.FirstColumn, firstColumn);
                int headerRows = ColumnOffset;
                if (ColumnFieldIds.Count > 0)
                {
                    headerRows--;
                }
                if (headerRows > 0)
                {
                    RunList<int> firstHeaderCell = new RunList<int>();
                    firstHeaderCell.SetRegion(new CellRange4(DataRange.Row, DataRange.Column, headerRows, 1), 0);
                    dictionary.Add(TableStyleElementType.FirstHeaderCell, firstHeaderCell);
                }
            }
            if (ShowHeaderRow)
            {
                RunList<int> headerRow = new RunList<int>();
                headerRow.SetRegion(new CellRange4(DataRange.Row, DataRange.Column, ColumnOffset, DataRange.ColumnCount), 0);
                dictionary.Add(TableStyleElementType.HeaderRow, headerRow);
            }
            return dictionary;
        }

        /// <summary>
        /// A level counts as compact when it holds id -2 and ShowLabels is false, or when it holds
        /// a real field whose ColumnTotalsEnabled is false.
        /// </summary>
        private bool IsCompactLevel(int level)
        {
            int fieldId = ColumnFieldIds[level];
            if ((fieldId == -2 && !ShowLabels) || (fieldId >= 0 && !Items[fieldId].ColumnTotalsEnabled))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// A level starts one column past the nearest earlier compact level. If no earlier level is
        /// compact, it starts at the table's left edge. For example, with DataRange.Column 1 and
        /// RowOffsets 2 at that earlier level, the start is column 4.
        /// </summary>
        private int GetLevelStart(int level)
        {
            for (int previous = level - 1; previous >= 0; previous--)
            {
                if ((ColumnFieldIds[previous] == -2 && !ShowLabels) || (ColumnFieldIds[previous] != -2 && !Items[ColumnFieldIds[previous]].ColumnTotalsEnabled))
                {
                    return DataRange.Column + RowOffsets[previous] + 1;
                }
            }
            return DataRange.Column;
        }

        /// <summary>
        /// Every placement other than Index, Grand, Data and Blank is treated as a subtotal.
        /// </summary>
        private bool IsSubtotal(PivotSubtotalType placement)
        {
            if (placement != PivotSubtotalType.Index && placement != PivotSubtotalType.Grand && placement != PivotSubtotalType.Data)
            {
                return placement != PivotSubtotalType.Blank;
            }
            return false;
        }

        /// <summary>
        /// Returns the merged style formats for the table cells within the given range. The result
        /// is empty when no style applies or when the range misses the table.
        /// </summary>
        internal RangeMap3<CellFormat3> GetCellFormats(CellRange4 range)
        {
            RangeMap3<CellFormat3> result = new RangeMap3<CellFormat3>();
            // No style name, or the name PivotStyleLight0, yields no formats.
            if (string.IsNullOrEmpty(StyleName) || string.Equals(StyleName, "PivotStyleLight0"))
            {
                return result;
            }
            // If the requested range does not touch the table areas, nothing is computed.
            IntervalList area = Ranges.ToSet();
            area.KeepOnly(range);
            if (area.IsEmpty)
            {
                return result;
            }
            Dictionary<TableStyleElementType, IntervalList> elementRanges = BuildElementRanges();
            TableStyleDefinition style = TableStyles.FindStyle(StyleName);
            IntervalList ranges = null;
            // Elements are visited in the order of TableStyleElements.ElementOrder. Each pass is merged
            // over the result so far with MergeFormats, so later elements combine with earlier
            // ones.
            foreach (TableStyleElementType elementType in TableStyleElements.ElementOrder)
            {
                if (!elementRanges.TryGetValue(elementType, out ranges))
                {
                    continue;
                }
                IntervalList clipped = ranges.Clone();
                clipped.KeepOnly(range);
                if (!clipped.IsEmpty)
                {
                    // Each element is built in a separate map first so the merge function can
                    // combine it with the earlier formats cell by cell.
                    RangeMap3<CellFormat3> pass = new RangeMap3<CellFormat3>();
                    TableStyleElementType type = elementType;
                    // Grand total columns and rows take their formats from the style's LastColumn
                    // and TotalRow entries.
                    if (type == TableStyleElementType.GrandTotalColumn)
                    {
                        type = TableStyleElementType.LastColumn;
                    }
                    else if (type == TableStyleElementType.GrandTotalRow)
                    {
                        type = TableStyleElementType.TotalRow;
                    }
                    ApplyFormatToRanges(clipped, style.GetFormat(type), pass);
                    result.MergeWith(pass, new Func<CellFormat3, CellFormat3, CellFormat3>(MergeFormats));
                }
            }
            result.RemoveRegion(range);
            // The fill fix runs after all merging, so it sees the combined fill.
            foreach (CellFormat3 format in result.Values)
            {
                FixSolidFill(format);
            }
            return result;
        }

        /// <summary>
        /// This method works like GetCellFormats, but it collects only number format codes. A later
        /// element overwrites an earlier one where their regions overlap, instead of merging.
        /// </summary>
        public RunList<string> GetCellStyleNames(CellRange4 range)
        {
            RunList<string> result = new RunList<string>();
            if (string.IsNullOrEmpty(StyleName))
            {
                return result;
            }
            IntervalList area = Ranges.ToSet();
            area.KeepOnly(range);
            if (area.IsEmpty)
            {
                return result;
            }
            Dictionary<TableStyleElementType, IntervalList> elementRanges = BuildElementRanges();
            TableStyleDefinition style = TableStyles.FindStyle(StyleName);
            IntervalList ranges = null;
            foreach (TableStyleElementType elementType in TableStyleElements.ElementOrder)
            {
                if (!elementRanges.TryGetValue(elementType, out ranges))
                {
                    continue;
                }
                IntervalList clipped = ranges.Clone();
                clipped.KeepOnly(range);
                if (!clipped.IsEmpty)
                {
                    TableStyleElementType type = elementType;
                    if (type == TableStyleElementType.GrandTotalColumn)
                    {
                        type = TableStyleElementType.LastColumn;
                    }
                    else if (type == TableStyleElementType.GrandTotalRow)
                    {
                        type = TableStyleElementType.TotalRow;
                    }
                    ApplyFormatCodeToRanges(clipped, style.GetFormat(type), result);
                }
            }
            result.RemoveRegion(range);
            return result;
        }

        private void ApplyFormat(CellRange4 range, CellFormat3 format, RangeMap3<CellFormat3> target)
        {
            if (!range.IsEmpty && format != null)
            {
                // Borders are split off from the other style parts. They are laid out per edge
                // part of the range, so the outer and inner lines land on the right cells.
                if (format.AppliedFlags.HasFlag(StyleParts.Border))
                {
                    CellFormat3 withoutBorder = format.Clone();
                    CellBorders borders = withoutBorder.Border;
                    withoutBorder.AppliedFlags &= ~StyleParts.Border;
                    withoutBorder.Border = null;
                    // When the format holds nothing but borders, no base format is written and
                    // only the border parts are added.
                    if (withoutBorder.AppliedFlags != 0)
                    {
                        target.SetRegion(range, withoutBorder);
                    }
                    ApplyBorders(range, borders, target);
                }
                else
                {
                    target.SetRegion(range, format);
                }
            }
        }

        /// <summary>
        /// A null region list or a null format adds nothing.
        /// </summary>
        private void ApplyFormatToRanges(IntervalList ranges, CellFormat3 format, RangeMap3<CellFormat3> target)
        {
            if (ranges == null || format == null)
            {
                return;
            }
            foreach (CellRange4 range in ranges.EnumerateRegions())
            {
                ApplyFormat(range, format, target);
            }
        }

        /// <summary>
        /// Nothing is written unless the format carries a format code.
        /// </summary>
        private void ApplyFormatCodeToRanges(IntervalList ranges, CellFormat3 format, RunList<string> target)
        {
            if (!ranges.IsEmpty && format != null && format.FormatCode != null)
            {
                target.SetFromRanges(ranges, format.FormatCode);
            }
        }

        /// <summary>
        /// If the earlier format is null, a clone of the newer one is returned. Otherwise the
        /// earlier format is cloned and the newer one is merged into it. Neither input is modified.
        /// </summary>
        private CellFormat3 MergeFormats(CellFormat3 first, CellFormat3 second)
        {
            if (first == null)
            {
                if (second == null)
                {
                    return null;
                }
                return second.Clone();
            }
            CellFormat3 merged = first.Clone();
            merged.Merge(second, true);
            return merged;
        }

        private static void FixSolidFill(CellFormat3 format)
        {
            if (format != null && format.AppliedFlags.HasFlag(StyleParts.Fill))
            {
                PatternFillStyle fill = format.Fill as PatternFillStyle;
                // A fill that has no explicit pattern type, reports NoFill and has a nonzero
                // background value is turned into a solid fill. It is then marked as carrying a
                // pattern type.
                if (fill != null && (fill.Flags & FillParts.PatterType) != FillParts.PatterType && fill.PatternType == FillPattern.None && fill.Background.Kind != 0)
                {
                    fill.PatternType = FillPattern.Solid;
                    fill.Flags |= FillParts.PatterType;
                }
            }
        }

        /// <summary>
        /// Returns vertical border lines: cleared lines inside the page-field and table areas, plus
        /// the lines from each style element's borders. The cleared lines are set even when no
        /// style name is set.
        /// </summary>
        public RangeMap3<BorderLine2> GetColumnBorders(CellRange4 range)
        {
            RangeMap3<BorderLine2> result = new RangeMap3<BorderLine2>();
            // Every vertical line inside the page-field and table areas starts as "no line", which
            // clears the sheet's gridlines there. Each area's leftmost line is left alone.
            BorderLine2 noLine = new BorderLine2((Color2)Color.Empty, BorderLineStyle3.None);
            if (PageFieldRange.RowCount > 0)
            {
                if (PageFieldRange.ColumnCount > 0)
                {
                    result.SetRegion(new CellRange4(PageFieldRange.Row, PageFieldRange.Column + 1, PageFieldRange.RowCount, PageFieldRange.ColumnCount - 1), noLine);
                }
            }
            // The table range gets the same treatment as the page fields: every column after the
            // first has its left line cleared.
            result.SetRegion(new CellRange4(DataRange.Row, DataRange.Column + 1, DataRange.RowCount, DataRange.ColumnCount - 1), noLine);
            if (string.IsNullOrEmpty(StyleName))
            {
                return result;
            }
            IntervalList area = Ranges.ToSet();
            area.KeepOnly(range);
            if (area.IsEmpty)
            {
                return result;
            }
            Dictionary<TableStyleElementType, RunList<int>> elementIndexes = BuildElementIndexes();
            TableStyleDefinition style = TableStyles.FindStyle(StyleName);
            RunList<int> indexes = null;
            foreach (TableStyleElementType elementType in TableStyleElements.ElementOrder)
            {
                if (!elementIndexes.TryGetValue(elementType, out indexes))
                {
                    continue;
                }
                RunList<int> clipped = indexes.Clone();
                // The clone is only used to test whether anything is left after the requested
                // range is removed. The border groups below come from the full run list.
                clipped.RemoveRegion(range);
                if (clipped.IsEmpty)
                {
                    continue;
                }
                TableStyleElementType type = elementType;
                if (type == TableStyleElementType.GrandTotalColumn)
                {
                    type = TableStyleElementType.LastColumn;
                }
                else if (type == TableStyleElementType.GrandTotalRow)
                {
                    type = TableStyleElementType.TotalRow;
                }
                // Regions are grouped by their stored item index. Each group is outlined as its
                // own block, so adjacent items get separate edges.
                foreach (IntervalList ranges in indexes.GroupByValue().Values)
                {
                    foreach (CellRange4 part in ranges.EnumerateRegions())
                    {
                        CellFormat3 format = style.GetFormat(type);
                        if (format != null && format.AppliedFlags.HasFlag(StyleParts.Border))
                        {
                            AddColumnBorders(part, format.Border, result);
                        }
                    }
                }
            }
            result.RemoveRegion(range);
            return result;
        }

        /// <summary>
        /// Returns horizontal border lines, using the same scheme as GetColumnBorders but for rows.
        /// </summary>
        public RangeMap3<BorderLine2> GetRowBorders(CellRange4 range)
        {
            RangeMap3<BorderLine2> result = new RangeMap3<BorderLine2>();
            BorderLine2 noLine = new BorderLine2((Color2)Color.Empty, BorderLineStyle3.None);
            if (PageFieldRange.RowCount > 0)
            {
                if (PageFieldRange.ColumnCount > 0)
                {
                    // For row lines, every row after the first in each area is cleared. Each
                    // area's top line is left alone.
                    result.SetRegion(new CellRange4(PageFieldRange.Row + 1, PageFieldRange.Column, PageFieldRange.RowCount - 1, PageFieldRange.ColumnCount), noLine);
                }
            }
            result.SetRegion(new CellRange4(DataRange.Row + 1, DataRange.Column, DataRange.RowCount - 1, DataRange.ColumnCount), noLine);
            if (string.IsNullOrEmpty(StyleName))
            {
                return result;
            }
            IntervalList area = Ranges.ToSet();
            area.KeepOnly(range);
            if (area.IsEmpty)
            {
                return result;
            }
            Dictionary<TableStyleElementType, RunList<int>> elementIndexes = BuildElementIndexes();
            TableStyleDefinition style = TableStyles.FindStyle(StyleName);
            RunList<int> indexes = null;
            foreach (TableStyleElementType elementType in TableStyleElements.ElementOrder)
            {
                if (!elementIndexes.TryGetValue(elementType, out indexes))
                {
                    continue;
                }
                RunList<int> clipped = indexes.Clone();
                clipped.RemoveRegion(range);
                if (clipped.IsEmpty)
                {
                    continue;
                }
                TableStyleElementType type = elementType;
                if (type == TableStyleElementType.GrandTotalColumn)
                {
                    type = TableStyleElementType.LastColumn;
                }
                else if (type == TableStyleElementType.GrandTotalRow)
                {
                    type = TableStyleElementType.TotalRow;
                }
                foreach (IntervalList ranges in indexes.GroupByValue().Values)
                {
                    foreach (CellRange4 part in ranges.EnumerateRegions())
                    {
                        CellFormat3 format = style.GetFormat(type);
                        if (format != null && format.AppliedFlags.HasFlag(StyleParts.Border))
                        {
                            AddRowBorders(part, format.Border, result);
                        }
                    }
                }
            }
            result.RemoveRegion(range);
            return result;
        }

        /// <summary>
        /// Vertical line positions are keyed by column. The left edge sits at FirstColumn and the
        /// right edge at EndColumn, which is exclusive. For columns 2 to 4 (count 3, EndColumn 5),
        /// the left line is at 2, the right line at 5, and the inner lines at 3 and 4.
        /// </summary>
        private void AddColumnBorders(CellRange4 range, CellBorders borders, RangeMap3<BorderLine2> target)
        {
            if ((borders.EdgeFlags & BorderEdges.Left) != 0)
            {
                target.SetRegion(new CellRange4(range.FirstRow, range.FirstColumn, range.RowCount, 1), GetBorderLine(borders.LeftBorder));
            }
            if ((borders.EdgeFlags & BorderEdges.Right) != 0)
            {
                target.SetRegion(new CellRange4(range.FirstRow, range.EndColumn, range.RowCount, 1), GetBorderLine(borders.RightBorder));
            }
            // Inner vertical lines exist only when the range is at least two columns wide.
            if (range.ColumnCount > 1 && (borders.EdgeFlags & BorderEdges.Vertical) != 0)
            {
                target.SetRegion(new CellRange4(range.FirstRow, range.FirstColumn + 1, range.RowCount, range.ColumnCount - 1), GetBorderLine(borders.VerticalBorder));
            }
        }

        /// <summary>
        /// Horizontal line positions are keyed by row. The top line sits at FirstRow, the bottom
        /// line at the exclusive EndRow, and the inner lines fill the rows between.
        /// </summary>
        private void AddRowBorders(CellRange4 range, CellBorders borders, RangeMap3<BorderLine2> target)
        {
            if ((borders.EdgeFlags & BorderEdges.Top) != 0)
            {
                target.SetRegion(new CellRange4(range.FirstRow, range.FirstColumn, 1, range.ColumnCount), GetBorderLine(borders.TopBorder));
            }
            if ((borders.EdgeFlags & BorderEdges.Bottom) != 0)
            {
                target.SetRegion(new CellRange4(range.EndRow, range.FirstColumn, 1, range.ColumnCount), GetBorderLine(borders.BottomBorder));
            }
            if (range.RowCount > 1 && (borders.EdgeFlags & BorderEdges.Horizontal) != 0)
            {
                target.SetRegion(new CellRange4(range.FirstRow + 1, range.FirstColumn, range.RowCount - 1, range.ColumnCount), GetBorderLine(borders.HorizontalBorder));
            }
        }

        /// <summary>
        /// The border edge is turned into a line descriptor through the sheet's cell values.
        /// </summary>
        private BorderLine2 GetBorderLine(BorderEdge edge)
        {
            return ((IWorksheetRange)Owner.CellValues).GetRangeDescriptor(edge, true);
        }

        private void ApplyBorders(CellRange4 range, CellBorders borders, RangeMap3<CellFormat3> target)
        {
            // A range of int.MaxValue rows has no bottom part to place, so its horizontal line
            // also serves as top and bottom. The passed borders object is changed in place.
            if (range.RowCount == int.MaxValue && borders.EdgeFlags.HasFlag(BorderEdges.Horizontal))
            {
                borders.BottomBorder = borders.HorizontalBorder;
                borders.TopBorder = borders.HorizontalBorder;
                borders.EdgeFlags |= (BorderEdges.Top | BorderEdges.Bottom);
            }
            // Likewise, a range of int.MaxValue columns takes its vertical line as the right edge.
            if (range.ColumnCount == int.MaxValue && borders.EdgeFlags.HasFlag(BorderEdges.Vertical))
            {
                borders.RightBorder = borders.VerticalBorder;
                borders.EdgeFlags |= BorderEdges.Right;
            }
            // The range is split into up to nine parts: corners, edges and the interior. Each part
            // receives the outer edges it touches and the inner lines between cells. A single cell
            // receives all edges at once.
            if (range.RowCount == 1)
            {
                if (range.ColumnCount == 1)
                {
                    ApplyBorderPart(range, AnchorPosition.AllOutSide, borders, target);
                }
                else if (range.ColumnCount == 2)
                {
                    ApplyBorderPart(range, AnchorPosition.Left, borders, target);
                    ApplyBorderPart(range, AnchorPosition.Right, borders, target);
                }
                else
                {
                    ApplyBorderPart(range, AnchorPosition.Left, borders, target);
                    ApplyBorderPart(range, AnchorPosition.Center, borders, target);
                    ApplyBorderPart(range, AnchorPosition.Right, borders, target);
                }
            }
            else if (range.RowCount == 2)
            {
                if (range.ColumnCount == 1)
                {
                    ApplyBorderPart(range, AnchorPosition.Top, borders, target);
                    ApplyBorderPart(range, AnchorPosition.Bottom, borders, target);
                    return;
                }
                if (range.ColumnCount == 2)
                {
                    ApplyBorderPart(range, AnchorPosition.LeftTop, borders, target);
                    ApplyBorderPart(range, AnchorPosition.RightTop, borders, target);
                    ApplyBorderPart(range, AnchorPosition.LeftBottom, borders, target);
                    ApplyBorderPart(range, AnchorPosition.RightBottom, borders, target);
                    return;
                }
                ApplyBorderPart(range, AnchorPosition.LeftTop, borders, target);
                ApplyBorderPart(range, AnchorPosition.CenterTop, borders, target);
                ApplyBorderPart(range, AnchorPosition.RightTop, borders, target);
                ApplyBorderPart(range, AnchorPosition.LeftBottom, borders, target);
                ApplyBorderPart(range, AnchorPosition.CenterBottom, borders, target);
                ApplyBorderPart(range, AnchorPosition.RightBottom, borders, target);
            }
            else if (range.ColumnCount == 1)
            {
                ApplyBorderPart(range, AnchorPosition.Top, borders, target);
                ApplyBorderPart(range, AnchorPosition.Middle, borders, target);
                ApplyBorderPart(range, AnchorPosition.Bottom, borders, target);
            }
            else if (range.ColumnCount == 2)
            {
                ApplyBorderPart(range, AnchorPosition.LeftTop, borders, target);
                ApplyBorderPart(range, AnchorPosition.RightTop, borders, target);
                ApplyBorderPart(range, AnchorPosition.LeftMiddle, borders, target);
                ApplyBorderPart(range, AnchorPosition.RightMiddle, borders, target);
                ApplyBorderPart(range, AnchorPosition.LeftBottom, borders, target);
                ApplyBorderPart(range, AnchorPosition.RightBottom, borders, target);
            }
            else
            {
                ApplyBorderPart(range, AnchorPosition.LeftTop, borders, target);
                ApplyBorderPart(range, AnchorPosition.CenterTop, borders, target);
                ApplyBorderPart(range, AnchorPosition.RightTop, borders, target);
                ApplyBorderPart(range, AnchorPosition.LeftMiddle, borders, target);
                ApplyBorderPart(range, AnchorPosition.CenterMiddel, borders, target);
                ApplyBorderPart(range, AnchorPosition.RightMiddle, borders, target);
                ApplyBorderPart(range, AnchorPosition.LeftBottom, borders, target);
                ApplyBorderPart(range, AnchorPosition.CenterBottom, borders, target);
                ApplyBorderPart(range, AnchorPosition.RightBottom, borders, target);
            }
        }

        /// <summary>
        /// Places one part of a range's borders into the target by merging, so borders already set
        /// there from other parts are combined rather than replaced.
        /// </summary>
        private void ApplyBorderPart(CellRange4 range, AnchorPosition position, CellBorders borders, RangeMap3<CellFormat3> target)
        {
            CellBorders part = GetBorderPart(borders, position);
            // A part with no edges writes nothing, including neighbour marks.
            if (part.EdgeFlags != 0)
            {
                CellRange4 partRange = GetPartRange(range, position);
                // A fresh format holds only the border part, then ResetDefaults is applied before
                // it is merged into the target.
                CellFormat3 format = new CellFormat3();
                format.Border = part;
                format.ResetDefaults();
                RangeMap3<CellFormat3> pass = new RangeMap3<CellFormat3>();
                pass.SetRegion(partRange, format);
                target.MergeWith(pass, new Func<CellFormat3, CellFormat3, CellFormat3>(MergeFormats));
                // This call receives the whole range and all the borders, not just the part. Cells
                // outside the range that touch a drawn outer edge are marked on their facing edge.
                AddNeighborBorders(range, borders, target);
            }
        }

        /// <summary>
        /// Builds the border set for one part of a range. Outer edges of the range stay as they
        /// are. Edges between cells inside the range take the vertical or horizontal inner line.
        /// </summary>
        private CellBorders GetBorderPart(CellBorders borders, AnchorPosition position)
        {
            CellBorders part = new CellBorders();
            // Diagonal lines are copied to every part unchanged.
            if (borders.EdgeFlags.HasFlag(BorderEdges.Diagonal))
            {
                part.DiagonalBorder = borders.DiagonalBorder;
                part.EdgeFlags |= BorderEdges.Diagonal;
            }
            if (borders.EdgeFlags.HasFlag(BorderEdges.DiagonalDown))
            {
                part.DiagonalDown = borders.DiagonalDown;
                part.EdgeFlags |= BorderEdges.DiagonalDown;
            }
            if (borders.EdgeFlags.HasFlag(BorderEdges.DiagonalUp))
            {
                part.DiagonalUp = borders.DiagonalUp;
                part.EdgeFlags |= BorderEdges.DiagonalUp;
            }
            switch (position)
            {
                case AnchorPosition.LeftTop:
                    if (borders.EdgeFlags.HasFlag(BorderEdges.Left))
                    {
                        part.LeftBorder = borders.LeftBorder;
                        part.EdgeFlags |= BorderEdges.Left;
                    }
                    if (borders.EdgeFlags.HasFlag(BorderEdges.Top))
                    {
                        part.TopBorder = borders.TopBorder;
                        part.EdgeFlags |= BorderEdges.Top;
                    }
                    // Inside the range, the right side of the left column shows the vertical line,
                    // and the bottom shows the horizontal line.
                    if (borders.EdgeFlags.HasFlag(BorderEdges.Vertical))
                    {
                        part.RightBorder = borders.VerticalBorder;
                        part.EdgeFlags |= BorderEdges.Right;
                    }
                    if (borders.EdgeFlags.HasFlag(BorderEdges.Horizontal))
                    {
                        part.BottomBorder = borders.HorizontalBorder;
                        part.EdgeFlags |= BorderEdges.Bottom;
                    }
                    break;
                case AnchorPosition.LeftMiddle:
                    if (borders.EdgeFlags.HasFlag(BorderEdges.Left))
                    {
                        part.LeftBorder = borders.LeftBorder;
                        part.EdgeFlags |= BorderEdges.Left;
                    }
                    if (borders.EdgeFlags.HasFlag(BorderEdges.Horizontal))
                    {
                        part.TopBorder = borders.HorizontalBorder;
                        part.BottomBorder = borders.HorizontalBorder;
                        part.EdgeFlags |= (BorderEdges.Top | BorderEdges.Bottom);
                    }
                    if (borders.EdgeFlags.HasFlag(BorderEdges.Vertical))
                    {
                        part.RightBorder = borders.VerticalBorder;
                        part.EdgeFlags |= BorderEdges.Right;
                    }
                    break;
                case AnchorPosition.LeftBottom:
                    if (borders.EdgeFlags.HasFlag(BorderEdges.Left))
                    {
                        part.LeftBorder = borders.LeftBorder;
                        part.EdgeFlags |= BorderEdges.Left;
                    }
                    if (borders.EdgeFlags.HasFlag(BorderEdges.Bottom))
                    {
                        part.BottomBorder = borders.BottomBorder;
                        part.EdgeFlags |= BorderEdges.Bottom;
                    }
                    if (borders.EdgeFlags.HasFlag(BorderEdges.Vertical))
                    {
                        part.RightBorder = borders.VerticalBorder;
                        part.EdgeFlags |= BorderEdges.Right;
                    }
                    if (borders.EdgeFlags.HasFlag(BorderEdges.Horizontal))
                    {
                        part.TopBorder = borders.HorizontalBorder;
                        part.EdgeFlags |= BorderEdges.Top;
                    }
                    break;
                case AnchorPosition.CenterTop:
                    if (borders.EdgeFlags.HasFlag(BorderEdges.Top))
                    {
                        part.TopBorder = borders.TopBorder;
                        part.EdgeFlags |= BorderEdges.Top;
                    }
                    if (borders.EdgeFlags.HasFlag(BorderEdges.Vertical))
                    {
                        part.LeftBorder = borders.VerticalBorder;
                        part.RightBorder = borders.VerticalBorder;
                        part.EdgeFlags |= (BorderEdges.Left | BorderEdges.Right);
                    }
                    if (borders.EdgeFlags.HasFlag(BorderEdges.Horizontal))
                    {
                        part.BottomBorder = borders.HorizontalBorder;
                        part.EdgeFlags |= BorderEdges.Bottom;
                    }
                    break;
                case AnchorPosition.CenterMiddel:
                    if (borders.EdgeFlags.HasFlag(BorderEdges.Vertical))
                    {
                        part.LeftBorder = borders.VerticalBorder;
                        part.RightBorder = borders.VerticalBorder;
                        part.EdgeFlags |= (BorderEdges.Left | BorderEdges.Right);
                    }
                    if (borders.EdgeFlags.HasFlag(BorderEdges.Horizontal))
                    {
                        part.TopBorder = borders.HorizontalBorder;
                        part.BottomBorder = borders.HorizontalBorder;
                        part.EdgeFlags |= (BorderEdges.Top | BorderEdges.Bottom);
                    }
                    break;
                case AnchorPosition.CenterBottom:
                    if (borders.EdgeFlags.HasFlag(BorderEdges.Bottom))
                    {
                        part.BottomBorder = borders.BottomBorder;
                        part.EdgeFlags |= BorderEdges.Bottom;
                    }
                    if (borders.EdgeFlags.HasFlag(BorderEdges.Vertical))
                    {
                        part.LeftBorder = borders.VerticalBorder;
                        part.RightBorder = borders.VerticalBorder;
                        part.EdgeFlags |= (BorderEdges.Left | BorderEdges.Right);
                    }
                    if (borders.EdgeFlags.HasFlag(BorderEdges.Horizontal))
                    {
                        part.TopBorder = borders.HorizontalBorder;
                        part.EdgeFlags |= BorderEdges.Top;
                    }
                    break;
                case AnchorPosition.RightTop:
                    if (borders.EdgeFlags.HasFlag(BorderEdges.Right))
                    {
                        part.RightBorder = borders.RightBorder;
                        part.EdgeFlags |= BorderEdges.Right;
                    }
                    if (borders.EdgeFlags.HasFlag(BorderEdges.Top))
                    {
                        part.TopBorder = borders.TopBorder;
                        part.EdgeFlags |= BorderEdges.Top;
                    }
                    if (borders.EdgeFlags.HasFlag(BorderEdges.Vertical))
                    {
                        part.LeftBorder = borders.VerticalBorder;
                        part.EdgeFlags |= BorderEdges.Left;
                    }
                    if (borders.EdgeFlags.HasFlag(BorderEdges.Horizontal))
                    {
                        part.BottomBorder = borders.HorizontalBorder;
                        part.EdgeFlags |= BorderEdges.Bottom;
                    }
                    break;
                case AnchorPosition.RightMiddle:
                    if (borders.EdgeFlags.HasFlag(BorderEdges.Right))
                    {
                        part.RightBorder = borders.RightBorder;
                        part.EdgeFlags |= BorderEdges.Right;
                    }
                    if (borders.EdgeFlags.HasFlag(BorderEdges.Horizontal))
                    {
                        part.TopBorder = borders.HorizontalBorder;
                        part.BottomBorder = borders.HorizontalBorder;
                        part.EdgeFlags |= (BorderEdges.Top | BorderEdges.Bottom);
                    }
                    if (borders.EdgeFlags.HasFlag(BorderEdges.Vertical))
                    {
                        part.LeftBorder = borders.VerticalBorder;
                        part.EdgeFlags |= BorderEdges.Left;
                    }
                    break;
                case AnchorPosition.RightBottom:
                    if (borders.EdgeFlags.HasFlag(BorderEdges.Right))
                    {
                        part.RightBorder = borders.RightBorder;
                        part.EdgeFlags |= BorderEdges.Right;
                    }
                    if (borders.EdgeFlags.HasFlag(BorderEdges.Bottom))
                    {
                        part.BottomBorder = borders.BottomBorder;
                        part.EdgeFlags |= BorderEdges.Bottom;
                    }
                    if (borders.EdgeFlags.HasFlag(BorderEdges.Vertical))
                    {
                        part.LeftBorder = borders.VerticalBorder;
                        part.EdgeFlags |= BorderEdges.Left;
                    }
                    if (borders.EdgeFlags.HasFlag(BorderEdges.Horizontal))
                    {
                        part.TopBorder = borders.HorizontalBorder;
                        part.EdgeFlags |= BorderEdges.Top;
                    }
                    break;
                case AnchorPosition.Left:
                    if (borders.EdgeFlags.HasFlag(BorderEdges.Left))
                    {
                        part.LeftBorder = borders.LeftBorder;
                        part.EdgeFlags |= BorderEdges.Left;
                    }
                    if (borders.EdgeFlags.HasFlag(BorderEdges.Top))
                    {
                        part.TopBorder = borders.TopBorder;
                        part.EdgeFlags |= BorderEdges.Top;
                    }
                    if (borders.EdgeFlags.HasFlag(BorderEdges.Bottom))
                    {
                        part.BottomBorder = borders.BottomBorder;
                        part.EdgeFlags |= BorderEdges.Bottom;
                    }
                    if (borders.EdgeFlags.HasFlag(BorderEdges.Vertical))
                    {
                        part.RightBorder = borders.VerticalBorder;
                        part.EdgeFlags |= BorderEdges.Right;
                    }
                    break;
                case AnchorPosition.Center:
                    if (borders.EdgeFlags.HasFlag(BorderEdges.Top))
                    {
                        part.TopBorder = borders.TopBorder;
                        part.EdgeFlags |= BorderEdges.Top;
                    }
                    if (borders.EdgeFlags.HasFlag(BorderEdges.Bottom))
                    {
                        part.BottomBorder = borders.BottomBorder;
                        part.EdgeFlags |= BorderEdges.Bottom;
                    }
                    if (borders.EdgeFlags.HasFlag(BorderEdges.Vertical))
                    {
                        part.LeftBorder = borders.VerticalBorder;
                        part.RightBorder = borders.VerticalBorder;
                        part.EdgeFlags |= (BorderEdges.Left | BorderEdges.Right);
                    }
                    break;
                case AnchorPosition.Right:
                    if (borders.EdgeFlags.HasFlag(BorderEdges.Right))
                    {
                        part.RightBorder = borders.RightBorder;
                        part.EdgeFlags |= BorderEdges.Right;
                    }
                    if (borders.EdgeFlags.HasFlag(BorderEdges.Top))
                    {
                        part.TopBorder = borders.TopBorder;
                        part.EdgeFlags |= BorderEdges.Top;
                    }
                    if (borders.EdgeFlags.HasFlag(BorderEdges.Bottom))
                    {
                        part.BottomBorder = borders.BottomBorder;
                        part.EdgeFlags |= BorderEdges.Bottom;
                    }
                    if (borders.EdgeFlags.HasFlag(BorderEdges.Vertical))
                    {
                        part.LeftBorder = borders.VerticalBorder;
                        part.EdgeFlags |= BorderEdges.Left;
                    }
                    break;
                case AnchorPosition.Top:
                    if (borders.EdgeFlags.HasFlag(BorderEdges.Top))
                    {
                        part.TopBorder = borders.TopBorder;
                        part.EdgeFlags |= BorderEdges.Top;
                    }
                    if (borders.EdgeFlags.HasFlag(BorderEdges.Left))
                    {
                        part.LeftBorder = borders.LeftBorder;
                        part.EdgeFlags |= BorderEdges.Left;
                    }
                    if (borders.EdgeFlags.HasFlag(BorderEdges.Right))
                    {
                        part.RightBorder = borders.RightBorder;
                        part.EdgeFlags |= BorderEdges.Right;
                    }
                    if (borders.EdgeFlags.HasFlag(BorderEdges.Horizontal))
                    {
                        part.BottomBorder = borders.HorizontalBorder;
                        part.EdgeFlags |= BorderEdges.Bottom;
                    }
                    break;
                case AnchorPosition.Middle:
                    if (borders.EdgeFlags.HasFlag(BorderEdges.Left))
                    {
                        part.LeftBorder = borders.LeftBorder;
                        part.EdgeFlags |= BorderEdges.Left;
                    }
                    if (borders.EdgeFlags.HasFlag(BorderEdges.Right))
                    {
                        part.RightBorder = borders.RightBorder;
                        part.EdgeFlags |= BorderEdges.Right;
                    }
                    if (borders.EdgeFlags.HasFlag(BorderEdges.Horizontal))
                    {
                        part.TopBorder = borders.HorizontalBorder;
                        part.BottomBorder = borders.HorizontalBorder;
                        part.EdgeFlags |= (BorderEdges.Top | BorderEdges.Bottom);
                    }
                    break;
                case AnchorPosition.Bottom:
                    if (borders.EdgeFlags.HasFlag(BorderEdges.Bottom))
                    {
                        part.BottomBorder = borders.BottomBorder;
                        part.EdgeFlags |= BorderEdges.Bottom;
                    }
                    if (borders.EdgeFlags.HasFlag(BorderEdges.Left))
                    {
                        part.LeftBorder = borders.LeftBorder;
                        part.EdgeFlags |= BorderEdges.Left;
                    }
                    if (borders.EdgeFlags.HasFlag(BorderEdges.Right))
                    {
                        part.RightBorder = borders.RightBorder;
                        part.EdgeFlags |= BorderEdges.Right;
                    }
                    if (borders.EdgeFlags.HasFlag(BorderEdges.Horizontal))
                    {
                        part.TopBorder = borders.HorizontalBorder;
                        part.EdgeFlags |= BorderEdges.Top;
                    }
                    break;
                // LeftRight and TopBottom copy the outer edges, then overwrite them with the inner
                // line where one exists. GetPartRange gives them the whole range.
                case AnchorPosition.LeftRight:
                    if (borders.EdgeFlags.HasFlag(BorderEdges.Bottom))
                    {
                        part.BottomBorder = borders.BottomBorder;
                        part.EdgeFlags |= BorderEdges.Bottom;
                    }
                    if (borders.EdgeFlags.HasFlag(BorderEdges.Top))
                    {
                        part.TopBorder = borders.TopBorder;
                        part.EdgeFlags |= BorderEdges.Top;
                    }
                    if (borders.EdgeFlags.HasFlag(BorderEdges.Left))
                    {
                        part.LeftBorder = borders.LeftBorder;
                        part.EdgeFlags |= BorderEdges.Left;
                    }
                    if (borders.EdgeFlags.HasFlag(BorderEdges.Right))
                    {
                        part.RightBorder = borders.RightBorder;
                        part.EdgeFlags |= BorderEdges.Right;
                    }
                    if (borders.EdgeFlags.HasFlag(BorderEdges.Vertical))
                    {
                        part.LeftBorder = borders.VerticalBorder;
                        part.RightBorder = borders.VerticalBorder;
                        part.EdgeFlags |= (BorderEdges.Left | BorderEdges.Right);
                    }
                    break;
                case AnchorPosition.TopBottom:
                    if (borders.EdgeFlags.HasFlag(BorderEdges.Top))
                    {
                        part.TopBorder = borders.TopBorder;
                        part.EdgeFlags |= BorderEdges.Top;
                    }
                    if (borders.EdgeFlags.HasFlag(BorderEdges.Bottom))
                    {
                        part.BottomBorder = borders.BottomBorder;
                        part.EdgeFlags |= BorderEdges.Bottom;
                    }
                    if (borders.EdgeFlags.HasFlag(BorderEdges.Left))
                    {
                        part.LeftBorder = borders.LeftBorder;
                        part.EdgeFlags |= BorderEdges.Left;
                    }
                    if (borders.EdgeFlags.HasFlag(BorderEdges.Right))
                    {
                        part.RightBorder = borders.RightBorder;
                        part.EdgeFlags |= BorderEdges.Right;
                    }
                    if (borders.EdgeFlags.HasFlag(BorderEdges.Horizontal))
                    {
                        part.TopBorder = borders.HorizontalBorder;
                        part.BottomBorder = borders.HorizontalBorder;
                        part.EdgeFlags |= (BorderEdges.Left | BorderEdges.Right);
                    }
                    break;
                case AnchorPosition.AllInside:
                    if (borders.EdgeFlags.HasFlag(BorderEdges.Horizontal))
                    {
                        part.TopBorder = borders.HorizontalBorder;
                        part.BottomBorder = borders.HorizontalBorder;
                        part.EdgeFlags |= (BorderEdges.Top | BorderEdges.Bottom);
                    }
                    if (borders.EdgeFlags.HasFlag(BorderEdges.Vertical))
                    {
                        part.LeftBorder = borders.VerticalBorder;
                        part.RightBorder = borders.VerticalBorder;
                        part.EdgeFlags |= (BorderEdges.Left | BorderEdges.Right);
                    }
                    break;
                // A single-cell part takes every edge of the style.
                case AnchorPosition.AllOutSide:
                    part = borders.Clone();
                    break;
            }
            return part;
        }

        /// <summary>
        /// Given a range and a part position, this returns the cells that part covers. End values
        /// are exclusive, so the last row is EndRow - 1. The middle parts are two shorter than the
        /// range. For example, 5 rows give a middle of 3 rows starting at Row + 1.
        /// </summary>
        private CellRange4 GetPartRange(CellRange4 range, AnchorPosition position)
        {
            // Positions not listed in the switch return an empty default range.
            CellRange4 result = default(CellRange4);
            switch (position)
            {
                case AnchorPosition.LeftTop:
                    result.Row = range.Row;
                    result.Column = range.Column;
                    result.RowCount = 1;
                    result.ColumnCount = 1;
                    break;
                case AnchorPosition.LeftMiddle:
                    result.Row = range.Row + 1;
                    result.Column = range.Column;
                    result.RowCount = range.RowCount - 2;
                    result.ColumnCount = 1;
                    break;
                case AnchorPosition.LeftBottom:
                    result.Row = range.EndRow - 1;
                    result.Column = range.Column;
                    result.RowCount = 1;
                    result.ColumnCount = 1;
                    break;
                case AnchorPosition.CenterTop:
                    result.Row = range.Row;
                    result.Column = range.Column + 1;
                    result.RowCount = 1;
                    result.ColumnCount = range.ColumnCount - 2;
                    break;
                case AnchorPosition.CenterMiddel:
                    result.Row = range.Row + 1;
                    result.Column = range.Column + 1;
                    result.RowCount = range.RowCount - 2;
                    result.ColumnCount = range.ColumnCount - 2;
                    break;
                case AnchorPosition.CenterBottom:
                    result.Row = range.EndRow - 1;
                    result.Column = range.Column + 1;
                    result.RowCount = 1;
                    result.ColumnCount = range.ColumnCount - 2;
                    break;
                case AnchorPosition.RightTop:
                    result.Row = range.Row;
                    result.Column = range.EndColumn - 1;
                    result.RowCount = 1;
                    result.ColumnCount = 1;
                    break;
                case AnchorPosition.RightMiddle:
                    result.Row = range.Row + 1;
                    result.Column = range.EndColumn - 1;
                    result.RowCount = range.RowCount - 2;
                    result.ColumnCount = 1;
                    break;
                case AnchorPosition.RightBottom:
                    result.Row = range.EndRow - 1;
                    result.Column = range.EndColumn - 1;
                    result.RowCount = 1;
                    result.ColumnCount = 1;
                    break;
                case AnchorPosition.Left:
                    result.Row = range.Row;
                    result.Column = range.Column;
                    result.RowCount = range.RowCount;
                    result.ColumnCount = 1;
                    break;
                case AnchorPosition.Center:
                    result.Row = range.Row;
                    result.Column = range.Column + 1;
                    result.RowCount = range.RowCount;
                    result.ColumnCount = range.ColumnCount - 2;
                    break;
                case AnchorPosition.Right:
                    result.Row = range.Row;
                    result.Column = range.EndColumn - 1;
                    result.RowCount = range.RowCount;
                    result.ColumnCount = 1;
                    break;
                case AnchorPosition.Top:
                    result.Row = range.Row;
                    result.Column = range.Column;
                    result.RowCount = 1;
                    result.ColumnCount = range.ColumnCount;
                    break;
                case AnchorPosition.Middle:
                    result.Row = range.Row + 1;
                    result.Column = range.Column;
                    result.RowCount = range.RowCount - 2;
                    result.ColumnCount = range.ColumnCount;
                    break;
                case AnchorPosition.Bottom:
                    result.Row = range.EndRow - 1;
                    result.Column = range.Column;
                    result.RowCount = 1;
                    result.ColumnCount = range.ColumnCount;
                    break;
                case AnchorPosition.LeftRight:
                case AnchorPosition.TopBottom:
                case AnchorPosition.AllInside:
                case AnchorPosition.AllOutSide:
                    result = range;
                    break;
            }
            return result;
        }

        private void AddNeighborBorders(CellRange4 range, CellBorders borders, RangeMap3<CellFormat3> target)
        {
            // The column 0 check prevents a neighbour from being built left of the first column.
            if (borders.EdgeFlags.HasFlag(BorderEdges.Left) && range.Column > 0)
            {
                CellRange4 leftNeighbor = default(CellRange4);
                leftNeighbor.Row = range.Row;
                leftNeighbor.RowCount = range.RowCount;
                leftNeighbor.Column = range.Column - 1;
                leftNeighbor.ColumnCount = 1;
                CellFormat3 leftFormat = new CellFormat3();
                leftFormat.Border = new CellBorders();
                // The neighbour cell gets only the edge facing the range, with all of that edge's
                // features marked as set. It is merged so that any other parts it already has are
                // kept.
                leftFormat.AppliedFlags = StyleParts.Border;
                leftFormat.Border.EdgeFlags = BorderEdges.Right;
                leftFormat.Border.RightBorder.SetAllFeatures();
                RangeMap3<CellFormat3> leftPass = new RangeMap3<CellFormat3>();
                leftPass.SetRegion(leftNeighbor, leftFormat);
                target.MergeWith(leftPass, new Func<CellFormat3, CellFormat3, CellFormat3>(MergeFormats));
            }
            // A range that reaches int.MaxValue has no right neighbour.
            if (borders.EdgeFlags.HasFlag(BorderEdges.Right) && range.Column >= 0 && range.EndColumn < int.MaxValue)
            {
                CellRange4 rightNeighbor = default(CellRange4);
                rightNeighbor.Row = range.Row;
                rightNeighbor.RowCount = range.RowCount;
                rightNeighbor.Column = range.EndColumn;
                rightNeighbor.ColumnCount = 1;
                CellFormat3 rightFormat = new CellFormat3();
                rightFormat.Border = new CellBorders();
                rightFormat.AppliedFlags = StyleParts.Border;
                rightFormat.Border.EdgeFlags = BorderEdges.Left;
                rightFormat.Border.LeftBorder.SetAllFeatures();
                RangeMap3<CellFormat3> rightPass = new RangeMap3<CellFormat3>();
                rightPass.SetRegion(rightNeighbor, rightFormat);
                target.MergeWith(rightPass, new Func<CellFormat3, CellFormat3, CellFormat3>(MergeFormats));
            }
            // Row 0 has no neighbour above it.
            if (borders.EdgeFlags.HasFlag(BorderEdges.Top) && range.Row > 0)
            {
                CellRange4 topNeighbor = default(CellRange4);
                topNeighbor.Column = range.Column;
                topNeighbor.ColumnCount = range.ColumnCount;
                topNeighbor.Row = range.Row - 1;
                topNeighbor.RowCount = 1;
                CellFormat3 topFormat = new CellFormat3();
                topFormat.Border = new CellBorders();
                topFormat.AppliedFlags = StyleParts.Border;
                topFormat.Border.EdgeFlags = BorderEdges.Bottom;
                topFormat.Border.BottomBorder.SetAllFeatures();
                RangeMap3<CellFormat3> topPass = new RangeMap3<CellFormat3>();
                topPass.SetRegion(topNeighbor, topFormat);
                target.MergeWith(topPass, new Func<CellFormat3, CellFormat3, CellFormat3>(MergeFormats));
            }
            // A range whose end row reaches int.MaxValue has no neighbour below it.
            if (borders.EdgeFlags.HasFlag(BorderEdges.Bottom) && range.Row >= 0 && range.EndRow < int.MaxValue)
            {
                CellRange4 bottomNeighbor = default(CellRange4);
                bottomNeighbor.Column = range.Column;
                bottomNeighbor.ColumnCount = range.ColumnCount;
                bottomNeighbor.Row = range.EndRow;
                bottomNeighbor.RowCount = 1;
                CellFormat3 bottomFormat = new CellFormat3();
                bottomFormat.Border = new CellBorders();
                bottomFormat.AppliedFlags = StyleParts.Border;
                bottomFormat.Border.EdgeFlags = BorderEdges.Top;
                bottomFormat.Border.TopBorder.SetAllFeatures();
                RangeMap3<CellFormat3> bottomPass = new RangeMap3<CellFormat3>();
                bottomPass.SetRegion(bottomNeighbor, bottomFormat);
                target.MergeWith(bottomPass, new Func<CellFormat3, CellFormat3, CellFormat3>(MergeFormats));
            }
        }
    }
}
