/*
 * Expands worksheet tables to follow template cells that grew. CreateRegions pairs each table with
 * the template cells inside it. ProcessRegions then gives each table an anchor, a parent cell
 * enclosing the whole table, and grows each table to cover its expanded cells. For an anchored
 * table it also adds a renamed, shifted copy for every repeat of the anchor. Growth fills column
 * formulas and totals over the new data body, and the ids of all resulting tables go to the sheet
 * at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Documents.Excel;
using GrapeCity.Documents.Excel.Core;
using GrapeCity.Documents.Excel.Core.Table;

namespace GrapeCity.Documents.Excel
{
    internal static class TableBinder
    {
        /// <summary>
        /// Returns null without a sheet, anchors or tables. Otherwise the first address that parses
        /// creates one region per table in table order, so the list is either empty or indexed like
        /// the tables; each region collects the cells whose address falls in its table range.
        /// </summary>
        public static List<TableRegion> CreateRegions(
            Worksheet4 p,
            Dictionary<string, TemplateCell> anchorList)
        {
            if (p == null || anchorList == null || anchorList.Count == 0)
                return null;

            ISheetTables cmtList = (ISheetTables)p.Tables;
            if (cmtList.Tables.Count > 0)
            {
                List<TableRegion> stack = new List<TableRegion>();

                foreach (KeyValuePair<string, TemplateCell> item in anchorList)
                {
                    int side, up;
                    if (AddressHelper.TryParseAddress(item.Key,
                        out side, out up))
                    {
                        for (int i = 0; i < cmtList.Tables.Count; i++)
                        {
                            TableModel cmt = cmtList.Tables[i];
                            TableRegion t = null;
                            if (stack.Count > i)
                                t = stack[i];
                            else
                            {
                                t = new TableRegion(cmt, new List<TemplateCell>());
                                stack.Add(t);
                            }

                            if (cmt.Range.ContainsCell(up, side))
                                t.Cells.Add(item.Value);
                        }
                    }
                }

                return stack;
            }

            return null;
        }

        private static List<TableModel> ProcessListObjectToDelegate(
            List<TableRegion> commentStack,
            Worksheet4 p)
        {
            if (commentStack == null || commentStack.Count == 0)
                return null;

            List<TableModel> res = new List<TableModel>();

            foreach (TableRegion entity in commentStack)
            {
                if (entity.Anchor != null)
                {
                    // dX and dY are how far the anchor moved in rows and columns from its
                    // ItemIndex/SeriesIndex to its current Row/Column.
                    int dX = entity.Anchor.Row - entity.Anchor.ItemIndex;
                    int dY = entity.Anchor.Column - entity.Anchor.SeriesIndex;
                    entity.Table.ShiftRows(entity.Table.Range.FirstRow - 1, dX, false);
                    entity.Table.InsertColumns(entity.Table.Range.FirstColumn - 1, dY);
                }

                ProcessAnchor(entity, p);

                res.Add(entity.Table);

                // Each dependent of the anchor gets its own table: a clone with name and id
                // cleared, added to the sheet's tables and registered. This must come before the
                // column formulas are renamed from the source table's name to the clone's name.
                if (entity.Anchor != null)
                {
                    ISheetTables dataWb = p.Tables as ISheetTables;
                    ICalcEngine formulaParser = p.CalculationOptions as ICalcEngine;
                    List<TemplateCell> ss = new List<TemplateCell>();
                    RangeDependencies.CollectAllDependents(entity.Anchor, ss);
                    foreach (TemplateCell s in ss)
                    {
                        TableRegion c = entity.Clone();
                        c.Anchor = s;

                        c.Table.name = null;
                        c.Table.uniqueId = 0;

                        dataWb.Tables.Add(c.Table);
                        res.Add(c.Table);

                        c.Table.RegisterName();

                        foreach (TableColumn ii in c.Table.Columns)
                        {
                            if (ii.DataFormulaValue != null)
                                ii.DataFormulaValue = formulaParser.RenameTableColumn(ii.DataFormulaValue, entity.Table.Name,
                                    c.Table.Name);
                            if (ii.TotalsFormulaValue != null)
                                ii.TotalsFormulaValue = formulaParser.RenameTableColumn(ii.TotalsFormulaValue, entity.Table.Name,
                                    c.Table.Name);
                        }


                        // The clone's range moves by the copy's distance from the anchor, so a
                        // copy 6 rows below the anchor moves its table 6 rows; ProcessAnchor then
                        // sizes it from the span kept in the region.
                        int dX = s.Row - entity.Anchor.Row;
                        int dY = s.Column - entity.Anchor.Column;

                        CellRange4 r = c.Table.Range;
                        r.Offset(dY, dX);
                        c.Table.range = r;

                        ProcessAnchor(c, p);
                    }
                }
            }

            return res;
        }


        /// <summary>
        /// Compares the bounds of the named, expanded cells before expansion (ItemIndex,
        /// SeriesIndex and spans) with the bounds of their copies (all dependents, or only those
        /// matching the anchor) and grows the table by the difference. Growth is clamped at zero,
        /// so a table never shrinks; for example cells spanning 1 row that now span 5 add 4 rows.
        /// </summary>
        private static void ProcessAnchor(TableRegion entity, Worksheet4 p)
        {
            if (entity == null || entity.Cells == null || entity.Cells.Count == 0)
                return;

            IntervalList listObjRangeSet = new IntervalList();
            IntervalList anchorRangeSet = new IntervalList();
            foreach (TemplateCell item in entity.Cells)
            {
                if (item.Name != null && item.IsExpanded)
                {
                    listObjRangeSet.AddRegion(new CellRange4(item.ItemIndex, item.SeriesIndex, item.RowSpan, item.ColumnSpan));
                    List<TemplateCell> t = new List<TemplateCell>();
                    if (entity.Anchor == null)
                    {
                        t.Add(item);
                        RangeDependencies.CollectAllDependents(item, t);
                    }
                    else
                    {
                        RangeDependencies.CollectMatchingDependents(item, entity.Anchor, t);
                    }
                    foreach (TemplateCell t1 in t)
                    {
                        anchorRangeSet.AddRegion(
                            new CellRange4(t1.Row, t1.Column, t1.Width, t1.Height));
                    }
                }
            }

            CellRange4 orignRange = listObjRangeSet.Bounds;
            CellRange4 anchorRange = anchorRangeSet.Bounds;
            var dX = anchorRange.RowCount - orignRange.RowCount;
            var dY = anchorRange.ColumnCount - orignRange.ColumnCount;

            if (dX <= 0)
                dX = 0;

            if (dY <= 0)
                dY = 0;

            // The size comes from Span, the range recorded when the region was made, while the
            // position comes from the table's current range, which may already have been shifted.
            CellRange4 oldTotalRange = entity.Span;
            // New columns are clones of the last column, enough to make the column count match the
            // new width; for example 3 columns over an old width of 3 with dY 2 adds 2.
            if (dY > 0)
            {
                var tLastIndex = entity.Table.Columns.Count;
                TableColumn lastColumn = entity.Table.Columns[tLastIndex - 1];

                var totalEQ = oldTotalRange.ColumnCount + dY - tLastIndex;
                for (var l = 0; l < totalEQ; l++)
                {
                    var t1 = lastColumn.Clone();
                    t1.Position = 0;
                    entity.Table.Columns.Add(t1);
                }
            }

            entity.Table.Range = new CellRange4(
                entity.Table.Range.Row,
                entity.Table.Range.Column,
                oldTotalRange.RowCount + dX,
                oldTotalRange.ColumnCount + dY);

            // Formulas and totals are written against the data body of the resized table; lowerRow
            // holds the sheet column of column il.
            CellRange4 currentTotalRange = entity.Table.DataBodyRange;

            ColumnCollection columns = entity.Table.Columns;
            bool isShowTotalRow = entity.Table.HasTotalsRow;
            for (var il = 0; il < columns.Count; il++)
            {
                int lowerRow = currentTotalRange.Column + il;
                var subColumn = columns[il];
                if (isShowTotalRow)
                {
                    // Totals whose label holds a template tag are left as they are; others get the
                    // totals formula, and a non-null label is written on the last row of the table
                    // range.
                    if (!TemplateBinder.ContainsTemplateTag(subColumn.TotalsLabel))
                    {
                        entity.Table.WriteTotalFormula(il, subColumn.TotalsFunction);
                        if (subColumn.TotalsLabel != null)
                            p.SetText(entity.Table.Range.EndRow - 1, lowerRow, subColumn.TotalsLabel,
                                true, false);
                    }
                }

                if (subColumn.DataFormulaValue != null)
                {
                    // The column formula is formatted once for the first data row and then written
                    // into every data-body row of that column, skipping cells inside a merge.
                    var headerFormulaForCell = ((IFormulaValues)p.CalculationOptions).
                        GetFormattedObjectText(
                        subColumn.DataFormulaValue, currentTotalRange.Row, lowerRow, true,
                        FormulaFormat.General, false,
                        false, false);

                    for (int m = 0; m < currentTotalRange.RowCount; m++)
                    {
                        int columnIndex = currentTotalRange.Row + m;
                        if (!p.IsInMerge(columnIndex, lowerRow, 1, 1))
                            p.SetFormula(columnIndex, lowerRow, headerFormulaForCell, true, true, null);
                    }

                }
            }

            // The calculation engine is told the table changed only after every write above.
            entity.Table.Sheet.Workbook.CalculationEngine.InvalidateTable(entity.Table.Name);
        }

        /// <summary>
        /// Scans each region's cells in order. A cell with no parent ends the scan; otherwise a
        /// parent whose ExtentOverride contains the table's original span becomes the Anchor, with
        /// the left one tried first. Regions without such a parent stay unanchored and are only
        /// grown in place.
        /// </summary>
        private static void ApplyAnchorSetToCommentObj(List<TableRegion> cmtCandidateList)
        {
            if (cmtCandidateList == null || cmtCandidateList.Count == 0)
                return;

            foreach (TableRegion cmtCandidate in cmtCandidateList)
            {
                if (cmtCandidate.Cells == null || cmtCandidate.Cells.Count == 0)
                    continue;

                for (int i = 0; i < cmtCandidate.Cells.Count; i++)
                {
                    TemplateCell t = cmtCandidate.Cells[i];
                    if (t.LeftParent == null)
                    {
                        if (t.RightParent == null)
                        {
                            break;
                        }
                        else
                        {
                            if (!t.RightParent.ExtentOverride.Contains(cmtCandidate.Span))
                                continue;
                            else
                            {
                                cmtCandidate.Anchor = t.RightParent;
                                break;
                            }
                        }
                    }
                    else
                    {
                        if (t.RightParent == null)
                        {
                            if (!t.LeftParent.ExtentOverride.Contains(cmtCandidate.Span))
                                continue;
                            else
                            {
                                cmtCandidate.Anchor = t.LeftParent;
                                break;
                            }
                        }
                        else
                        {
                            if (t.LeftParent.ExtentOverride.Contains(cmtCandidate.Span))
                            {
                                cmtCandidate.Anchor = t.LeftParent;
                                break;
                            }
                            else
                            {
                                if (t.RightParent.ExtentOverride.Contains(cmtCandidate.Span))
                                {
                                    cmtCandidate.Anchor = t.RightParent;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Tables must be assigned anchors before expansion; the sheet then re-applies the filters
        /// of the expanded tables, given by their ids.
        /// </summary>
        public static void ProcessRegions(
            Worksheet4 p,
            List<TableRegion> cmtCandidateList)
        {
            ApplyAnchorSetToCommentObj(cmtCandidateList);

            List<TableModel> cmtCandidateList2 = ProcessListObjectToDelegate(cmtCandidateList, p);

            if (cmtCandidateList2 != null)
            {
                // Ids of all returned tables, the originals as well as their clones, are passed in
                // one call.
                List<int> anchorList = new List<int>();
                foreach (TableModel item in cmtCandidateList2)
                {
                    anchorList.Add(item.UniqueId);
                }
                p.RemoveTables(anchorList);
            }
        }
    }
}
