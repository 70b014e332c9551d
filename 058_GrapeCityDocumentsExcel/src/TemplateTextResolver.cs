/*
 * Produces a cell's formula text. It starts from the binding's Name. When the binding has an
 * Evaluator and at least one existing parent is not a List region, it copies the evaluator for the
 * sheet and remaps its named ranges to the areas BuildRangeMap finds for this cell, then returns
 * the remapped text. BuildRangeMap looks up each name in CellsByName, finds the matching cells
 * under the cell's parents and merges their areas into regions.
 */
using GrapeCity.Documents.Excel;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    internal static class TemplateTextResolver
    {
        public static string ResolveText(GrapeCity.Documents.Excel.TemplateCell cell, GrapeCity.Documents.Excel.Worksheet4 sheet)
        {
            if (cell.Binding == null)
            {
                return null;
            }

            string text = cell.Binding.Name;
            bool remap = cell.Binding.Evaluator != null;
            // Example: a List left parent with a non-List right parent still remaps. Two List
            // parents, a single List parent, or no parents keep the plain Name.
            if (remap)
            {
                GrapeCity.Documents.Excel.TemplateCell left = cell.LeftParent;
                GrapeCity.Documents.Excel.TemplateCell right = cell.RightParent;
                if (left == null)
                {
                    if (right == null)
                    {
                        remap = false;
                    }
                    else if (right.Alignment == GrapeCity.Documents.Excel.DataRegionType.List)
                    {
                        remap = false;
                    }
                }
                else if (right == null)
                {
                    if (left.Alignment == GrapeCity.Documents.Excel.DataRegionType.List)
                    {
                        remap = false;
                    }
                }
                else if (left.Alignment == GrapeCity.Documents.Excel.DataRegionType.List && right.Alignment == GrapeCity.Documents.Excel.DataRegionType.List)
                {
                    remap = false;
                }
            }

            if (remap)
            {
                Dictionary<string, List<CellRange4>> ranges = TemplateTextResolver.BuildRangeMap(cell);
                GrapeCity.Documents.Excel.IWorksheet3 worksheet = (GrapeCity.Documents.Excel.IWorksheet3)sheet.CellData;
                // The remap is done on the copy and uses this cell's ItemIndex, SeriesIndex, Row
                // and Column.
                ITableSpec spec = cell.Binding.Evaluator.CopyFor(worksheet, worksheet);
                spec.RemapRanges(ranges, cell.ItemIndex, cell.SeriesIndex, cell.Row, cell.Column);
                text = spec.FormulaTextValue;
            }
            return text;
        }

        private static Dictionary<string, List<CellRange4>> BuildRangeMap(GrapeCity.Documents.Excel.TemplateCell cell)
        {
            if (cell.Binding == null || cell.Binding.CellsByName == null || cell.Binding.CellsByName.Count == 0)
            {
                return null;
            }
            Dictionary<string, List<CellRange4>> result = new Dictionary<string, List<CellRange4>>();
            List<GrapeCity.Documents.Excel.TemplateCell> parents = new List<GrapeCity.Documents.Excel.TemplateCell>();
            // Only non-Root parents are used, with the left one first when both qualify.
            if (cell.LeftParent == null || cell.LeftParent.TemplateKind == GrapeCity.Documents.Excel.ExpressionKind.Root)
            {
                if (cell.RightParent != null && cell.RightParent.TemplateKind != GrapeCity.Documents.Excel.ExpressionKind.Root)
                {
                    parents.Add(cell.RightParent);
                }
            }
            else if (cell.RightParent == null || cell.RightParent.TemplateKind == GrapeCity.Documents.Excel.ExpressionKind.Root)
            {
                parents.Add(cell.LeftParent);
            }
            else
            {
                parents.Add(cell.LeftParent);
                parents.Add(cell.RightParent);
            }
            foreach (KeyValuePair<string, GrapeCity.Documents.Excel.TemplateCell> entry in cell.Binding.CellsByName)
            {
                GrapeCity.Documents.Excel.TemplateCell source = entry.Value;
                List<GrapeCity.Documents.Excel.TemplateCell> matches = new List<GrapeCity.Documents.Excel.TemplateCell>();
                // With no usable parent, each named cell maps to itself and all its Subnodes.
                if (parents.Count == 0)
                {
                    matches.Add(source);
                    RangeDependencies.CollectAllDependents(source, matches);
                }
                else
                {
                    // Otherwise the first parent's Dependents are searched breadth-first for cells
                    // with the named cell's ItemIndex and SeriesIndex. The search does not descend
                    // below a match.
                    List<GrapeCity.Documents.Excel.TemplateCell> pending = new List<GrapeCity.Documents.Excel.TemplateCell>();
                    if (parents[0].Dependents != null)
                    {
                        pending.AddRange(parents[0].Dependents);
                    }
                    for (int index = 0; index < pending.Count; index++)
                    {
                        GrapeCity.Documents.Excel.TemplateCell candidate = pending[index];
                        if (candidate.ItemIndex == source.ItemIndex && candidate.SeriesIndex == source.SeriesIndex)
                        {
                            matches.Add(candidate);
                        }
                        else if (candidate.Dependents != null)
                        {
                            pending.AddRange(candidate.Dependents);
                        }
                    }
                    // With two parents, matches that do not descend from the second parent are
                    // dropped; the walk runs backward so RemoveAt keeps the remaining indexes
                    // valid.
                    if (parents.Count > 1)
                    {
                        for (int position = matches.Count - 1; position >= 0; position--)
                        {
                            if (!RangeDependencies.IsDependentOf(matches[position], parents[1]))
                            {
                                matches.RemoveAt(position);
                            }
                        }
                    }
                }
                // A name with no matching cell is left out of the map rather than mapped to an
                // empty list.
                if (matches.Count == 0)
                {
                    continue;
                }
                GrapeCity.Documents.Excel.IntervalList regions = new GrapeCity.Documents.Excel.IntervalList();
                foreach (GrapeCity.Documents.Excel.TemplateCell match in matches)
                {
                    // A match counts as one row unless Width differs from RowSpan, and as one
                    // column unless Height differs from ColumnSpan. Example: Width 3 with RowSpan
                    // 3 gives one row, while Width 3 with RowSpan 1 gives three rows.
                    int rowExtent = 1;
                    int columnExtent = 1;
                    if (match.Width != match.RowSpan)
                    {
                        rowExtent = match.Width;
                    }
                    if (match.Height != match.ColumnSpan)
                    {
                        columnExtent = match.Height;
                    }
                    regions.AddRegion(new CellRange4(match.Row, match.Column, rowExtent, columnExtent));
                }
                // Keys come from a dictionary, so Add never meets a duplicate.
                result.Add(entry.Key, new List<CellRange4>(regions.EnumerateRegions()));
            }
            return result;
        }
    }
}
