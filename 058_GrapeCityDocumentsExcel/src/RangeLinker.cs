/*
 * Moves and repeats sparklines so they follow template cells that expanded. BuildSpanList takes a
 * snapshot of each sparkline on a sheet, with its data reference and location. ApplySpans then
 * resolves each reference against the sparkline's cell and finds the template cells inside the
 * data. It either spreads the sparkline over the strips of expanded data or, when its own cell was
 * repeated, gives each copy of that cell its own sparkline. Clones are added to the same sparkline
 * group, and because the list is a snapshot they are not processed again; MergeRangeHelper
 * supplies cells and data regions, RangeDependencies the copies of a cell.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Documents.Excel.Core;
using GrapeCity.Documents.Excel.Core.Table;

namespace GrapeCity.Documents.Excel
{
    internal static class RangeLinker
    {
        /// <summary>
        /// Orders an expanded cell and its dependents before ApplySpans walks them, so the entry
        /// that comes first in this order receives the original sparkline and every later one a
        /// clone.
        /// </summary>
        private static readonly PositionComparer<TemplateCell> shapeComparer = new PositionComparer<TemplateCell>();

        /// <summary>
        /// Returns null when the sheet is null or the anchor map is null or empty; the map is only
        /// checked, never read. Otherwise every item of every sparkline group becomes one
        /// SpanContext holding its DataRange as Layout and its Location as Span, so ApplySpans
        /// still sees the values from before any move.
        /// </summary>
        public static List<SpanContext> BuildSpanList(
            Worksheet4 p,
            Dictionary<string, TemplateCell> anchorList)
        {
            if (p == null || anchorList == null || anchorList.Count == 0)
                return null;

            List<SpanContext> objModelList = new List<SpanContext>();

            SparklineCollection drawObj = (SparklineCollection)p.Sparklines;
            foreach (SparklineGroup2 item in drawObj.Groups)
            {
                for (int i = 0, cnt = item.Items.Count; i < cnt; i++)
                {
                    SparklineItem obj = item.Items[i];

                    SpanContext objModel = new SpanContext();
                    objModel.Sheet = p;
                    objModel.Group = item;
                    objModel.Item = obj;
                    objModel.Layout = obj.DataRange;
                    objModel.Span = obj.Location;
                    objModelList.Add(objModel);
                }
            }

            return objModelList;
        }

        /// <summary>
        /// For each captured sparkline, first turns the relative parts of its data reference into
        /// sheet positions, then either spreads it over the strips of expanded data (its own cell
        /// not repeated) or repeats it once per copy of its cell. Clones go into the sparkline's
        /// own group, and every Offset call in this file passes the column shift first and the row
        /// shift second.
        /// </summary>
        public static void ApplySpans(List<SpanContext> originShapes, Dictionary<string, Dictionary<string, TemplateCell>> cellSnameMap, Workbook2 workBook)
        {
            if (originShapes.Count == 0)
                return;

            foreach (SpanContext item in originShapes)
            {
                Dictionary<string, TemplateCell> subAnchorSet = null;
                // A sheet missing from the map leaves subAnchorSet null, so the sparkline is
                // handled only as a reader of expanded data, never as repeated itself.
                cellSnameMap.TryGetValue(item.Sheet.Name, out subAnchorSet);

                TemplateCell subAnchor = null;
                CellReference anchor = item.Layout;
                if (subAnchorSet != null)
                {
                    // The sparkline's own cell is looked up by its top-left address; it counts as
                    // repeated only when the template cell there has a left or right parent.
                    string test = AddressHelper.ToAddress(
                        item.Span.Row, item.Span.Column);

                    TemplateCell exAnchor = null;
                    if (subAnchorSet.TryGetValue(test, out exAnchor))
                    {
                        if (exAnchor.LeftParent != null || exAnchor.RightParent != null)
                        {
                            subAnchor = exAnchor;
                        }
                    }
                }

                // Adding the location's row and column turns relative parts into sheet positions;
                // for example a relative row of 2 with the sparkline at row 10 gives row 12.
                if (anchor.IsRowRelative)
                    anchor.Row += item.Span.Row;

                if (anchor.IsColumnRelative)
                    anchor.Column += item.Span.Column;

                // A range also adjusts its last row and column; a single cell inside a merged area
                // is widened to the whole merged rectangle, passing base 0,0 to SetFromRectangle.
                if (anchor.IsRange)
                {
                    if (anchor.IsLastRowRelative)
                        anchor.LastRow += item.Span.Row;

                    if (anchor.IsLastColumnRelative)
                        anchor.LastColumn += item.Span.Column;
                }
                else
                {
                    CellRange4? refDis = item.Sheet.FindMerge(anchor.Row, anchor.Column);
                    if (refDis.HasValue)
                        anchor.SetFromRectangle(refDis.Value, 0, 0);
                }

                // parentAnchors are the template cells lying inside the resolved data range; with
                // none, the non-repeated branch leaves the sparkline untouched.
                List<TemplateCell> parentAnchors = MergeRangeHelper.FindCells(anchor, cellSnameMap);
                // The sparkline's cell is not repeated: the original is moved and cloned so that
                // one sparkline covers each strip of the expanded data.
                if (subAnchor == null)
                {
                    if (parentAnchors != null && parentAnchors.Count > 0)
                    {
                        IntervalList result = MergeRangeHelper.GetRegionsForCells(anchor, parentAnchors, null);

                        // When the sparkline's column equals the data's first column, each strip
                        // is one column wide: Start..End walk columns and the first and last
                        // Formats give the row bounds.
                        if (item.Span.Column == anchor.Column)
                        {
                            foreach (TextSpan mItem in result)
                            {
                                var groupCount = mItem.Formats.Count;
                                var left = mItem.Formats[0].Start;
                                var right = mItem.Formats[groupCount - 1].End;
                                for (int i = mItem.Start; i < mItem.End; i++)
                                {
                                    CellRange4 top = new CellRange4(left, i, right - left, 1);
                                    if (i == mItem.Start)
                                    {
                                        // The first strip keeps the original sparkline and moves
                                        // it by as much as the data's bottom-right corner moved.
                                        // Example: data that ended at row 9 and whose strip now
                                        // has EndRow 15 gives dX = 15 - 1 - 9 = 5, so the
                                        // sparkline moves 5 rows down.
                                        int dX = top.EndRow - 1 - anchor.LastRow;
                                        int dY = top.EndColumn - 1 - anchor.LastColumn;

                                        CellRange4 r = item.Span;
                                        r.Offset(dY, dX);
                                        item.Item.Location = r;

                                        CellReference tAnchor = item.Layout;
                                        tAnchor.SetFromRectangle(top, item.Item.Location.Row, item.Item.Location.Column);
                                        item.Item.DataRange = tAnchor;
                                    }
                                    else
                                    {
                                        // Later strips get a clone of the already moved sparkline,
                                        // shifted by i minus its column, so the clone lands in
                                        // column i beside its strip.
                                        var newShape = item.Item.Clone(null);
                                        int dY = i - item.Item.Location.Column;
                                        CellRange4 r = newShape.Location;
                                        r.Offset(dY, 0);
                                        newShape.Location = r;

                                        CellReference tAnchor = newShape.DataRange;
                                        tAnchor.SetFromRectangle(top, newShape.Location.Row, newShape.Location.Column);
                                        newShape.DataRange = tAnchor;

                                        item.Group.Items.Add(newShape);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // After Rebuild the spans are read with Start..End as rows and the
                            // Formats as column bounds, giving one-row strips.
                            result.Rebuild();
                            foreach (TextSpan mItem in result)
                            {
                                var groupCount = mItem.Formats.Count;
                                var up = mItem.Formats[0].Start;
                                var down = mItem.Formats[groupCount - 1].End;
                                for (int i = mItem.Start; i < mItem.End; i++)
                                {
                                    CellRange4 lf = new CellRange4(i, up, 1, down - up);
                                    if (i == mItem.Start)
                                    {
                                        int dX = lf.EndRow - 1 - anchor.LastRow;
                                        int dY = lf.EndColumn - 1 - anchor.LastColumn;

                                        CellRange4 r = item.Span;
                                        r.Offset(dY, dX);
                                        item.Item.Location = r;

                                        CellReference tAnchor = item.Layout;
                                        tAnchor.SetFromRectangle(lf, item.Item.Location.Row, item.Item.Location.Column);
                                        item.Item.DataRange = tAnchor;
                                    }
                                    else
                                    {
                                        // Each further row gets a clone shifted by i minus the
                                        // moved original's row, so it lands on row i.
                                        var newShape = item.Item.Clone(null);
                                        int dX = i - item.Item.Location.Row;
                                        CellRange4 r = newShape.Location;
                                        r.Offset(0, dX);
                                        newShape.Location = r;

                                        CellReference tAnchor = newShape.DataRange;
                                        tAnchor.SetFromRectangle(lf, newShape.Location.Row, newShape.Location.Column);
                                        newShape.DataRange = tAnchor;

                                        item.Group.Items.Add(newShape);
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // The sparkline's own cell was repeated: t holds that cell and all its
                    // dependents in comparer order, and each entry gets one sparkline.
                    List<TemplateCell> t = new List<TemplateCell>();
                    t.Add(subAnchor);
                    RangeDependencies.CollectAllDependents(subAnchor, t);
                    t.Sort(shapeComparer);

                    // With template cells in the data range, each copy also takes the data strips
                    // found between its own two parents, collected in edge5.
                    if (parentAnchors != null && parentAnchors.Count > 0)
                    {
                        List<TemplateCell> edge5 = new List<TemplateCell>();
                        for (int i = 0; i < t.Count; i++)
                        {
                            TemplateCell item1 = t[i];

                            edge5.Clear();
                            edge5.Add(item1.LeftParent);
                            edge5.Add(item1.RightParent);
                            IntervalList result = null;
                            SparklineItem tempShape = null;

                            if (i == 0)
                            {
                                // The first copy moves the original by the distance between the
                                // cell's ItemIndex/SeriesIndex and its current Row/Column; for
                                // example ItemIndex 4 and Row 7 shift it 3 rows down.
                                int dY = item1.Row - item1.ItemIndex;
                                int dX = item1.Column - item1.SeriesIndex;

                                CellRange4 r = item.Span;
                                r.Offset(dX, dY);
                                item.Item.Location = r;

                                tempShape = item.Item;
                                // The first copy's regions come from the data range minus its edge
                                // cells; later copies build theirs from the parent cells and edges
                                // alone.
                                result = MergeRangeHelper.GetRegionsExcluding(anchor, parentAnchors, edge5);
                            }
                            else
                            {
                                // Later copies are cloned from the moved original and shifted by
                                // their distance from subAnchor.
                                var newShape = item.Item.Clone(null);
                                var dY = item1.Row - subAnchor.Row;
                                var dX = item1.Column - subAnchor.Column;

                                CellRange4 r = newShape.Location;
                                r.Offset(dX, dY);
                                newShape.Location = r;

                                item.Group.Items.Add(newShape);

                                tempShape = newShape;
                                result = MergeRangeHelper.GetRegionsFromLists(parentAnchors, edge5);
                            }

                            // Same strip split as the non-repeated case, but against tempShape,
                            // the sparkline of this copy: its first strip only rewrites the data
                            // reference from item.Layout, and further strips clone tempShape into
                            // column j.
                            if (item.Span.Column == anchor.Column)
                            {
                                foreach (TextSpan mItem in result)
                                {
                                    var groupCount = mItem.Formats.Count;
                                    var left = mItem.Formats[0].Start;
                                    var right = mItem.Formats[groupCount - 1].End;
                                    for (int j = mItem.Start; j < mItem.End; j++)
                                    {
                                        CellRange4 top = new CellRange4(left, j, right - left, 1);
                                        if (j == mItem.Start)
                                        {
                                            CellReference tAnchor = item.Layout;
                                            tAnchor.SetFromRectangle(top, tempShape.Location.Row, tempShape.Location.Column);
                                            tempShape.DataRange = tAnchor;
                                        }
                                        else
                                        {
                                            var newShape = tempShape.Clone(null);
                                            int diff = j - tempShape.Location.Column;
                                            CellRange4 r = newShape.Location;
                                            r.Offset(diff, 0);
                                            newShape.Location = r;

                                            CellReference tAnchor = newShape.DataRange;
                                            tAnchor.SetFromRectangle(top, newShape.Location.Row, newShape.Location.Column);
                                            newShape.DataRange = tAnchor;

                                            item.Group.Items.Add(newShape);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Row-wise split after Rebuild; further strips clone tempShape
                                // onto row j.
                                result.Rebuild();
                                foreach (TextSpan mItem in result)
                                {
                                    var groupCount = mItem.Formats.Count;
                                    var up = mItem.Formats[0].Start;
                                    var down = mItem.Formats[groupCount - 1].End;
                                    for (var j = mItem.Start; j < mItem.End; j++)
                                    {
                                        CellRange4 lf = new CellRange4(j, up, 1, down - up);
                                        if (j == mItem.Start)
                                        {
                                            CellReference tAnchor = item.Layout;
                                            tAnchor.SetFromRectangle(lf, tempShape.Location.Row, tempShape.Location.Column);
                                            tempShape.DataRange = tAnchor;
                                        }
                                        else
                                        {
                                            var newShape = tempShape.Clone(null);
                                            int diff = j - tempShape.Location.Row;
                                            CellRange4 r = newShape.Location;
                                            r.Offset(0, diff);
                                            newShape.Location = r;

                                            CellReference tAnchor = newShape.DataRange;
                                            tAnchor.SetFromRectangle(lf, newShape.Location.Row, newShape.Location.Column);
                                            newShape.DataRange = tAnchor;

                                            item.Group.Items.Add(newShape);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // No template cells in the data range: every copy keeps the same data
                        // block, shifted along with its sparkline.
                        for (int i = 0; i < t.Count; i++)
                        {
                            TemplateCell t1 = t[i];
                            if (i == 0)
                            {
                                var dY = t1.Row - t1.ItemIndex;
                                var dX = t1.Column - t1.SeriesIndex;

                                CellRange4 r = item.Span;
                                r.Offset(dX, dY);
                                item.Item.Location = r;

                                // The first copy points at the resolved data rectangle itself,
                                // with the moved location as base.
                                CellRange4 targetRange = new CellRange4(anchor.Row, anchor.Column, anchor.RowCount, anchor.ColumnCount);
                                CellReference tAnchor = item.Layout;
                                tAnchor.SetFromRectangle(targetRange, item.Item.Location.Row, item.Item.Location.Column);
                                item.Item.DataRange = tAnchor;
                            }
                            else
                            {
                                // Later copies shift location and data reference by the copy's
                                // distance from the moved original, so a copy 3 rows below reads
                                // data 3 rows lower; OffsetBy takes the row shift first, unlike
                                // Offset.
                                var newShape = item.Item.Clone(null);
                                var dY = t1.Row - item.Item.Location.Row;
                                var dX = t1.Column - item.Item.Location.Column;

                                CellRange4 r = newShape.Location;
                                r.Offset(dX, dY);
                                newShape.Location = r;

                                CellReference tAnchor = newShape.DataRange;
                                tAnchor.OffsetBy(dY, dX);
                                newShape.DataRange = tAnchor;

                                item.Group.Items.Add(newShape);
                            }
                        }
                    }
                }
            }
        }
    }
}
