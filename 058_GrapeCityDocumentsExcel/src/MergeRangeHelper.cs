/*
 * Resolves template cells on a sheet by address, and splits a cell reference into rectangular
 * regions that cover a cell, its dependents and the reference's own extent. It also reads template
 * options that are stored as workbook names. FindCell and FindCells look cells up in a per-sheet
 * dictionary keyed by the address string from AddressHelper. The GetRegions and Split methods
 * gather dependents through RangeDependencies and add each one as a CellRange4 to an IntervalList,
 * and ToReferences turns those regions back into CellReference values. TemplateOptionsReader maps
 * the named values onto a TemplateOptions object, and ExtractOptions deletes those names, so it
 * must run after ReadOptions if the options are still needed.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// The methods keep no state; the caller owns the sheet dictionaries and the cell lists passed
    /// in.
    /// </summary>
    internal static class MergeRangeHelper
    {
        /// <summary>
        /// Returns the cell at the reference's top-left position, using only Row and Column and not
        /// the reference's size. It returns null when the reference has no sheet name, the sheet is
        /// absent, its dictionary is null or empty, or no cell sits at that address.
        /// </summary>
        public static TemplateCell FindCell(CellReference reference, Dictionary<string, Dictionary<string, TemplateCell>> cellsBySheet)
        {
            Dictionary<string, TemplateCell> dictionary = null;
            if (reference.SheetName != null)
            {
                if (cellsBySheet.TryGetValue(reference.SheetName, out dictionary) && dictionary != null && dictionary.Count > 0)
                {
                    string key = AddressHelper.ToAddress(reference.Row, reference.Column);
                    TemplateCell result = null;
                    if (dictionary.TryGetValue(key, out result))
                    {
                        return result;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Scans every position of the reference's RowCount by ColumnCount rectangle, row by row,
        /// and returns the cells found, skipping empty addresses; a 2 by 3 reference at row 4,
        /// column 1 checks rows 4 to 5 and columns 1 to 3. It returns null, not an empty list, when
        /// the sheet cannot be resolved, and an empty list when the sheet exists but no address
        /// matches.
        /// </summary>
        public static List<TemplateCell> FindCells(CellReference reference, Dictionary<string, Dictionary<string, TemplateCell>> cellsBySheet)
        {
            List<TemplateCell> list = null;
            Dictionary<string, TemplateCell> dictionary = null;
            if (reference.SheetName != null && cellsBySheet.TryGetValue(reference.SheetName, out dictionary) && dictionary != null && dictionary.Count > 0)
            {
                list = new List<TemplateCell>();
                int rowCount = reference.RowCount;
                int columnCount = reference.ColumnCount;
                for (int i = 0; i < rowCount; i++)
                {
                    int row = reference.Row + i;
                    for (int j = 0; j < columnCount; j++)
                    {
                        int column = reference.Column + j;
                        string key = AddressHelper.ToAddress(row, column);
                        TemplateCell value = null;
                        if (dictionary.TryGetValue(key, out value))
                        {
                            list.Add(value);
                        }
                    }
                }
            }
            return list;
        }
        /// <summary>
        /// Builds the regions for one cell: when a filter is given and yields matching dependents,
        /// only those are used; otherwise the cell itself plus all its dependents. Because the
        /// fallback runs whenever the filtered list stays empty, a filter with no matches behaves
        /// like no filter.
        /// </summary>
        private static IntervalList GetRegionsForCell(CellReference reference, TemplateCell cell, TemplateCell filter = null)
        {
            List<TemplateCell> list = new List<TemplateCell>();
            if (filter != null)
            {
                RangeDependencies.CollectMatchingDependents(cell, filter, list);
            }
            if (list.Count == 0)
            {
                list.Add(cell);
                RangeDependencies.CollectAllDependents(cell, list);
            }
            IntervalList regions = new IntervalList();
            foreach (TemplateCell current in list)
            {
                // For the source cell, a region with the reference's own row and column counts is
                // anchored at the cell's position, so the original extent moves with the cell; the
                // cell's own rectangle is still added on the next line.
                if (current == cell)
                {
                    CellRange4 range = new CellRange4(reference.Row, reference.Column, reference.RowCount, reference.ColumnCount);
                    range.Row = cell.Row;
                    range.Column = cell.Column;
                    regions.AddRegion(range);
                }
                regions.AddRegion(new CellRange4(current.Row, current.Column, current.Width, current.Height));
            }
            return regions;
        }
        /// <summary>
        /// Same as GetRegionsForCell but for several cells: only the first cell receives the
        /// reference-sized region, and the filter is applied to a cell only when IsDependentOf
        /// reports that it depends on filter. IsDependentOf is called even when filter is null. An
        /// empty cells list gives an empty IntervalList.
        /// </summary>
        public static IntervalList GetRegionsForCells(CellReference reference, List<TemplateCell> cells, TemplateCell filter = null)
        {
            IntervalList regions = new IntervalList();
            for (int i = 0; i < cells.Count; i++)
            {
                TemplateCell cell = cells[i];
                if (i == 0)
                {
                    CellRange4 range = new CellRange4(reference.Row, reference.Column, reference.RowCount, reference.ColumnCount);
                    range.Row = cell.Row;
                    range.Column = cell.Column;
                    regions.AddRegion(range);
                }
                List<TemplateCell> list = new List<TemplateCell>();
                bool isDependent = RangeDependencies.IsDependentOf(cell, filter);
                if (filter != null && isDependent)
                {
                    RangeDependencies.CollectMatchingDependents(cell, filter, list);
                }
                if (list.Count == 0)
                {
                    list.Add(cell);
                    RangeDependencies.CollectAllDependents(cell, list);
                }
                foreach (TemplateCell current in list)
                {
                    regions.AddRegion(new CellRange4(current.Row, current.Column, current.Width, current.Height));
                }
            }
            return regions;
        }
        /// <summary>
        /// Same shape as GetRegionsForCells, but each cell's dependents are narrowed by
        /// IntersectDependents against others rather than by a single filter; a cell with no such
        /// intersection falls back to itself plus all its dependents.
        /// </summary>
        public static IntervalList GetRegionsExcluding(CellReference reference, List<TemplateCell> cells, List<TemplateCell> others)
        {
            IntervalList regions = new IntervalList();
            for (int i = 0; i < cells.Count; i++)
            {
                TemplateCell cell = cells[i];
                if (i == 0)
                {
                    CellRange4 range = new CellRange4(reference.Row, reference.Column, reference.RowCount, reference.ColumnCount);
                    range.Row = cell.Row;
                    range.Column = cell.Column;
                    regions.AddRegion(range);
                }
                List<TemplateCell> list = new List<TemplateCell>();
                RangeDependencies.IntersectDependents(cell, others, list);
                if (list.Count == 0)
                {
                    list.Add(cell);
                    RangeDependencies.CollectAllDependents(cell, list);
                }
                foreach (TemplateCell current in list)
                {
                    regions.AddRegion(new CellRange4(current.Row, current.Column, current.Width, current.Height));
                }
            }
            return regions;
        }
        /// <summary>
        /// Variant of GetRegionsExcluding without a reference, so no reference-sized region is
        /// added; only the rectangles of the cells and of their chosen dependents go into the list.
        /// </summary>
        public static IntervalList GetRegionsFromLists(List<TemplateCell> cells, List<TemplateCell> others)
        {
            IntervalList regions = new IntervalList();
            for (int i = 0; i < cells.Count; i++)
            {
                TemplateCell cell = cells[i];
                List<TemplateCell> list = new List<TemplateCell>();
                RangeDependencies.IntersectDependents(cell, others, list);
                if (list.Count == 0)
                {
                    list.Add(cell);
                    RangeDependencies.CollectAllDependents(cell, list);
                }
                foreach (TemplateCell current in list)
                {
                    regions.AddRegion(new CellRange4(current.Row, current.Column, current.Width, current.Height));
                }
            }
            return regions;
        }
        /// <summary>
        /// Converts the regions of a single cell into references, in whatever order
        /// EnumerateRegions yields them.
        /// </summary>
        public static List<CellReference> SplitByCell(CellReference reference, TemplateCell cell, TemplateCell filter = null)
        {
            return MergeRangeHelper.ToReferences(MergeRangeHelper.GetRegionsForCell(reference, cell, filter), reference);
        }
        public static List<CellReference> SplitByCells(CellReference reference, List<TemplateCell> cells, TemplateCell filter = null)
        {
            return MergeRangeHelper.ToReferences(MergeRangeHelper.GetRegionsForCells(reference, cells, filter), reference);
        }
        /// <summary>
        /// Each region overwrites Row and Column on item, which is assigned from template, and
        /// ExpandTo applies the region's row and column counts, so every property other than
        /// position and size comes from template.
        /// </summary>
        private static List<CellReference> ToReferences(IntervalList regions, CellReference template)
        {
            List<CellReference> list = new List<CellReference>();
            foreach (CellRange4 range in regions.EnumerateRegions())
            {
                CellReference item = template;
                item.Row = range.Row;
                item.Column = range.Column;
                item.ExpandTo(range.RowCount, range.ColumnCount);
                list.Add(item);
            }
            return list;
        }
    }


    internal class TemplateOptionsReader
    {
        /// <summary>
        /// Names looked up in the workbook's name collection; ReadOptions reads the first five,
        /// while ExtractOptions removes all seven.
        /// </summary>
        private static readonly string KeepLineSizeKey = "TemplateOptions.KeepLineSize";
        private static readonly string InsertModeKey = "TemplateOptions.InsertMode";
        private static readonly string EmbedFontForFormFieldsKey = "TemplateOptions.EmbedFontForFormFields";
        private static readonly string DebugModeKey = "TemplateOptions.DebugMode";
        private static readonly string PaginationModeKey = "TemplateOptions.PaginationMode";
        private static readonly string ClassicModeKey = "TemplateOptions.ClassicMode";
        private static readonly string PaginateByPaperSizeKey = "TemplateOptions.PaginateByPaperSize";

        /// <summary>
        /// Starts from the TemplateOptions defaults and changes a setting only when its name exists
        /// and its text equals the one accepted value, compared ordinally and ignoring case. Any
        /// other text keeps the default; for example, KeepLineSize text "yes" leaves it false.
        /// </summary>
        public static TemplateOptions ReadOptions(INameCollection names)
        {
            TemplateOptions options = new TemplateOptions();
            if (names.TryGetName(TemplateOptionsReader.KeepLineSizeKey, out var value))
            {
                string keepLineSize = value.Text;
                if ("True".Equals(keepLineSize, StringComparison.OrdinalIgnoreCase))
                {
                    options.KeepLineSize = true;
                }
            }
            if (names.TryGetName(TemplateOptionsReader.InsertModeKey, out var value2))
            {
                string insertMode = value2.Text;
                // The insert mode texts include their surrounding double quotes, so the name's
                // text must be the quoted string literal, such as "None" with the quotes.
                if ("\"EntireRowColumn\"".Equals(insertMode, StringComparison.OrdinalIgnoreCase))
                {
                    options.InsertMode = SelectionTarget.EntireRowColumn;
                }
                else if ("\"None\"".Equals(insertMode, StringComparison.OrdinalIgnoreCase))
                {
                    options.InsertMode = SelectionTarget.None;
                }
            }
            if (names.TryGetName(TemplateOptionsReader.EmbedFontForFormFieldsKey, out var value3))
            {
                string embedFont = value3.Text;
                // Only False is acted on, because this option defaults to true.
                if ("False".Equals(embedFont, StringComparison.OrdinalIgnoreCase))
                {
                    options.EmbedFontForFormFields = false;
                }
            }
            if (names.TryGetName(TemplateOptionsReader.DebugModeKey, out var value4))
            {
                string debugMode = value4.Text;
                if ("True".Equals(debugMode, StringComparison.OrdinalIgnoreCase))
                {
                    options.DebugMode = true;
                }
            }
            if (names.TryGetName(TemplateOptionsReader.PaginationModeKey, out var value5))
            {
                string paginationMode = value5.Text;
                if ("True".Equals(paginationMode, StringComparison.OrdinalIgnoreCase))
                {
                    options.PaginationMode = true;
                }
            }
            return options;
        }

        /// <summary>
        /// Looks up all seven option names first and then removes each item found from names; names
        /// that are absent are skipped.
        /// </summary>
        public static void ExtractOptions(INameCollection names)
        {   List<string> list = new List<string>();
            list.Add(TemplateOptionsReader.KeepLineSizeKey);
            list.Add(TemplateOptionsReader.InsertModeKey);
            list.Add(TemplateOptionsReader.EmbedFontForFormFieldsKey);
            list.Add(TemplateOptionsReader.DebugModeKey);
            list.Add(TemplateOptionsReader.PaginationModeKey);
            list.Add(TemplateOptionsReader.ClassicModeKey);
            list.Add(TemplateOptionsReader.PaginateByPaperSizeKey);
            List<ViewState2> list2 = new List<ViewState2>();
            foreach (string key in list)
            {
                if (names.TryGetName(key, out var item))
                {
                    list2.Add(item);
                }
            }
            foreach (ViewState2 item2 in list2)
            {
                names.RemoveItem(item2);
            }
        }
    }


    /// <summary>
    /// Holds the settings ReadOptions produces; every field except embedFontForFormFields starts at
    /// its type default.
    /// </summary>
    internal class TemplateOptions
    {
        private bool keepLineSize;
        private SelectionTarget insertMode;
        /// <summary>
        /// Defaults to true, matching the reader, which can only switch it off.
        /// </summary>
        private bool embedFontForFormFields = true;
        private bool debugMode;
        private bool paginationMode;
        public bool KeepLineSize
        {
            get
            {
                return this.keepLineSize;
            }
            set
            {
                this.keepLineSize = value;
            }
        }
        public SelectionTarget InsertMode
        {
            get
            {
                return this.insertMode;
            }
            set
            {
                this.insertMode = value;
            }
        }
        public bool EmbedFontForFormFields
        {
            get
            {
                return this.embedFontForFormFields;
            }
            set
            {
                this.embedFontForFormFields = value;
            }
        }
        public bool DebugMode
        {
            get
            {
                return this.debugMode;
            }
            set
            {
                this.debugMode = value;
            }
        }
        public bool PaginationMode
        {
            get
            {
                return this.paginationMode;
            }
            set
            {
                this.paginationMode = value;
            }
        }
    }
}
