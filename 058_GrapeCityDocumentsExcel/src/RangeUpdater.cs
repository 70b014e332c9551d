/*
 * For each worksheet that has entries in cellsBySheet, rebuilds conditional-format rule bounds
 * (UpdateChartRanges) and data-validation ranges (UpdateTableRanges) inside the sheet's used data
 * range. Both methods keep the part of a rule's area outside that range as it is. Each cell inside
 * it is replaced by the template cell at its address with all Subnodes, or else by the cell itself
 * or by the merge that starts there. A rule is written back only when some region was added.
 */
using GrapeCity.Documents.Excel;
using GrapeCity.Documents.Excel.Resources;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Excel
{
    internal static class RangeUpdater
    {
        public static void UpdateChartRanges(Dictionary<string, Dictionary<string, GrapeCity.Documents.Excel.TemplateCell>> cellsBySheet, GrapeCity.Documents.Excel.Workbook2 workbook)
        {
            foreach (GrapeCity.Documents.Excel.Worksheet4 sheet in workbook.Worksheets)
            {
                Dictionary<string, TemplateCell> cells = null;
                // Sheets are matched by Name; a sheet missing from the map, or with a null or
                // empty map, is left untouched.
                if (!cellsBySheet.TryGetValue(sheet.Name, out cells))
                {
                    continue;
                }
                if (cells == null || cells.Count == 0)
                {
                    continue;
                }
                GrapeCity.Documents.Excel.CellRange4 usedRange = sheet.GetUsedRange(UsedRangeType.Data, default(GrapeCity.Documents.Excel.CellRange4?), GrapeCity.Documents.Excel.UsedRangeOptions.Default);
                foreach (GrapeCity.Documents.Excel.ConditionalFormatRule2 rule in ((GrapeCity.Documents.Excel.IFormatConditions2)sheet.ConditionalFormats).Rules)
                {
                    bool changed = false;
                    // bounds starts as the rule's area minus the used data range, and inner is the
                    // part inside that range. Only inner is rebuilt cell by cell.
                    GrapeCity.Documents.Excel.IntervalList bounds = rule.Bounds.Clone();
                    bounds.TryClearRegion(usedRange);
                    GrapeCity.Documents.Excel.IntervalList inner = rule.Bounds.Clone();
                    inner.KeepOnly(usedRange);
                    // Each TextSpan is a column interval and its Formats are row intervals; both
                    // ends are exclusive, as the loops use them.
                    foreach (GrapeCity.Documents.Excel.TextSpan span in inner)
                    {
                        for (int column = span.Start; column < span.End; column++)
                        {
                            foreach (GrapeCity.Documents.Excel.IndexSpan indexSpan in span.Formats)
                            {
                                for (int row = indexSpan.Start; row < indexSpan.End; row++)
                                {
                                    // Cells are looked up by the A1 text ToAddress builds, so the
                                    // map's keys must be in that form.
                                    string address = GrapeCity.Documents.Excel.AddressHelper.ToAddress(row, column);
                                    GrapeCity.Documents.Excel.TemplateCell cell = null;
                                    if (cells.TryGetValue(address, out cell))
                                    {
                                        // A template cell adds its own area and that of every
                                        // Subnode. Width is passed as the row count and Height as
                                        // the column count, in the same order as the
                                        // CellRange4(row, column, 1, 1) call below.
                                        List<GrapeCity.Documents.Excel.TemplateCell> affected = new List<TemplateCell>();
                                        affected.Add(cell);
                                        RangeDependencies.CollectAllDependents(cell, affected);
                                        foreach (GrapeCity.Documents.Excel.TemplateCell dependent in affected)
                                        {
                                            changed = true;
                                            bounds.AddRegion(new CellRange4(dependent.Row, dependent.Column, dependent.Width, dependent.Height));
                                        }
                                        continue;
                                    }
                                    // A cell that is not in the map is kept as one cell when
                                    // GetAllMerges returns null. Otherwise only the first merge is
                                    // used, and it is added only from its top-left cell, so other
                                    // cells of that merge add nothing.
                                    CellRange4 single = new CellRange4(row, column, 1, 1);
                                    var merges = sheet.GetAllMerges(single);
                                    if (merges == null)
                                    {
                                        changed = true;
                                        bounds.AddRegion(single);
                                    }
                                    else
                                    {
                                        var merge = merges.FirstOrDefault();
                                        if (!merge.Equals(CellRange4.Empty) && merge.Row == row && merge.Column == column)
                                        {
                                            changed = true;
                                            bounds.AddRegion(merge);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // A rule is left unchanged when nothing was added, for example when inner is
                    // empty.
                    if (changed)
                    {
                        rule.Bounds = bounds;
                    }
                }
            }
        }

        public static void UpdateTableRanges(Dictionary<string, Dictionary<string, GrapeCity.Documents.Excel.TemplateCell>> cellsBySheet, GrapeCity.Documents.Excel.Workbook2 workbook)
        {
            foreach (GrapeCity.Documents.Excel.Worksheet4 sheet in workbook.Worksheets)
            {
                Dictionary<string, TemplateCell> cells = null;
                if (!cellsBySheet.TryGetValue(sheet.Name, out cells))
                {
                    continue;
                }
                if (cells == null || cells.Count == 0)
                {
                    continue;
                }
                GrapeCity.Documents.Excel.CellRange4 usedRange = sheet.GetUsedRange(UsedRangeType.Data, default(GrapeCity.Documents.Excel.CellRange4?), GrapeCity.Documents.Excel.UsedRangeOptions.Default);
                // Same procedure as UpdateChartRanges, applied to data-validation rules read
                // through Shapes2 and Range2.
                foreach (GrapeCity.Documents.Excel.DataValidation3 rule in ((GrapeCity.Documents.Excel.DataValidationCollection)sheet.Shapes2).Rules)
                {
                    bool changed = false;
                    // Range2 is turned into an interval set so the same subtract-and-rebuild steps
                    // apply.
                    GrapeCity.Documents.Excel.IntervalList bounds = rule.Range2.ToSet().Clone();
                    bounds.TryClearRegion(usedRange);
                    GrapeCity.Documents.Excel.IntervalList inner = rule.Range2.ToSet().Clone();
                    inner.KeepOnly(usedRange);
                    foreach (GrapeCity.Documents.Excel.TextSpan span in inner)
                    {
                        for (int column = span.Start; column < span.End; column++)
                        {
                            foreach (GrapeCity.Documents.Excel.IndexSpan indexSpan in span.Formats)
                            {
                                for (int row = indexSpan.Start; row < indexSpan.End; row++)
                                {
                                    string address = GrapeCity.Documents.Excel.AddressHelper.ToAddress(row, column);
                                    GrapeCity.Documents.Excel.TemplateCell cell = null;
                                    if (cells.TryGetValue(address, out cell))
                                    {
                                        List<GrapeCity.Documents.Excel.TemplateCell> affected = new List<TemplateCell>();
                                        affected.Add(cell);
                                        RangeDependencies.CollectAllDependents(cell, affected);
                                        foreach (GrapeCity.Documents.Excel.TemplateCell dependent in affected)
                                        {
                                            changed = true;
                                            bounds.AddRegion(new CellRange4(dependent.Row, dependent.Column, dependent.Width, dependent.Height));
                                        }
                                        continue;
                                    }
                                    CellRange4 single = new CellRange4(row, column, 1, 1);
                                    var merges = sheet.GetAllMerges(single);
                                    if (merges == null)
                                    {
                                        changed = true;
                                        bounds.AddRegion(single);
                                    }
                                    else
                                    {
                                        var merge = merges.FirstOrDefault();
                                        if (!merge.Equals(CellRange4.Empty) && merge.Row == row && merge.Column == column)
                                        {
                                            changed = true;
                                            bounds.AddRegion(merge);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    if (changed)
                    {
                        // The rebuilt set is written back as a RangeList of its regions.
                        rule.Range2 = new RangeList(bounds.EnumerateRegions());
                    }
                }
            }
        }
    }
}
