/*
 * Builds the paged layout of a table report item by wrapping the table as a root group and, for
 * each group, combining its header, its child groups or detail rows, and its footer into a
 * vertical column of grid rows. Detail, header and footer rows become cell grids that follow
 * column and row spans and skip hidden columns and rows. The public BuildLayout turns the group
 * tree into grid cells, collapses auto-merged repeating cells and applies the table's page-break
 * setting. With repeat-to-fill, blank rows cloned from a template row pad the leftover page space,
 * and each blank row gets a data scope built by stepping the row number up from a base scope. The
 * template rows and the per-ordinal data scopes are cached on the instance and shared by the
 * recursive calls.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table;
using GrapeCity.QuaveRen.Layout;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;

using Length = GrapeCity.QuaveRen.PageReportModel.Length;
using MergePolicy = GrapeCity.QuaveRen.PageReportModel.MergePolicy;
using Table = GrapeCity.QuaveRen.Rendering.Components.Table.Table;
using TextBox = GrapeCity.QuaveRen.Rendering.Components.TextBox;


namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    using SectionLayout = PageRemainder<GridElement<PageRemainder<LayoutItem>>>;
    using FunctionalExtensions = GrapeCity.Enterprise.Data.DataEngine.Extensions.FunctionalExtensions;
    using RowsLayout = GridElement<PageRemainder<LayoutItem>>;
    using CellItemLayout = PageRemainder<PageRemainder<LayoutItem>>;

    internal sealed class TableLayoutBuilder
    {
        readonly RenderContext3 context;
        readonly ITable table;
        readonly bool repeatToFill;
        /// <summary>
        /// Predicate that this class only ever calls with 0; it decides whether the footer is
        /// printed in place of fill rows, and it is passed on to the group and fill-space
        /// combinators.
        /// </summary>
        readonly Func<int, bool> isLastChunk;

        /// <summary>
        /// Root adapter that presents the table itself as a group, so the recursive
        /// BuildLayout(ITableGroup) can start from the table and go down into its groups.
        /// </summary>
        private readonly ITableGroup detailsGroup;
        /// <summary>
        /// Cache of derived data scopes by row ordinal, filled by CalculateDataScope so that each
        /// ordinal's scope is built only once.
        /// </summary>
        readonly IDictionary<int, IDataScopeInternal> rowsDataScopes = new Dictionary<int, IDataScopeInternal>();
        /// <summary>
        /// Template row found for each group by GetGroupRow; a null result is stored as well, so a
        /// group with no full-width row is not searched again.
        /// </summary>
        private readonly IDictionary<ITableGroup, ITableRow> groupHeaderRows = new Dictionary<ITableGroup, ITableRow>();
        /// <summary>
        /// For each detail cell whose auto-merge mode is not the default, maps the invariant
        /// upper-cased name of its first report item to whether that mode is Restricted. Two such
        /// cells whose first items share a name make ToDictionary throw.
        /// </summary>
        private readonly Dictionary<string, bool> autoCellsList;
        /// <summary>
        /// Base scope for ordinal -1, taken from the first expression item of the template row; it
        /// is resolved lazily by AssociateRows.
        /// </summary>
        IDataScopeInternal tableDataScope = null;

        public TableLayoutBuilder(RenderContext3 context, ITable table, Func<int, bool> isLastChunk)
        {
            this.context = context;
            this.table = table;
            detailsGroup = new TableGroupAdapter(table);
            this.isLastChunk = isLastChunk;
            // Repeat-to-fill is on only when the context reports IsFpl, the table asks for it, and
            // the context is not in galley mode.
            this.repeatToFill = context.IsFpl && table.RepeatToFill && !context.GalleyMode;
            var tbl = table as Table;
            autoCellsList = tbl == null || tbl.Definition.Details == null
                ? new Dictionary<string, bool>()
                : tbl.Definition.Details.TableRows.SelectMany(r => r.TableCells).Where(c => c.AutoMergeMode != default(MergePolicy))
                    .ToDictionary(c => c.ReportItems.FirstOrDefault().Name.ToUpperInvariant(), c => c.AutoMergeMode == MergePolicy.Restricted);
        }

        public CellItemLayout BuildLayout()
        {
            // Widths of visible columns only, in layout units, so they line up with the widths
            // that GetCellWidth computes for the cells.
            var allColumnWidths = VisibilityFilters.VisibilityFilter(table.Columns, false).Select(column => ReportItemExtensions2.ToLayoutUnits(column.Width)).ToArray();
            // Filler for grid positions that have no cell: a zero-size box that wraps the item.
            Func<object, PageRemainder<LayoutItem>> emptyCell = item => LayoutCombinators.Empty<SizedBox>(SizedBox.New(new ReportItemWrapper(item as IReportItem), 0, 0, Arrangement2.None));
            var layout = BuildLayout(detailsGroup);
            // A null layout means the table has no header, content or footer, so a zero-size empty
            // box standing for the table is returned.
            if (layout == null)
                return LayoutCombinators.Empty<PageRemainder<SizedBox>>(LayoutCombinators.Empty<SizedBox>(SizedBox.New(new ReportItemWrapper(table), 0, 0, Arrangement2.None)));
            var options = CanvasLayoutExtensions.GridCellsOptions.New<LayoutItem>(context, emptyCell);

            // Row sections are collected from the same grid rows and carried along, because
            // GridLayout2 needs both.
            var withSections = LayoutCombinators.Select(layout, gridRows => new { gridRows, reportSections = GridLayoutHelper.CollectionRowSections(gridRows) });
            // Each layout result is placed into grid cells over the visible column widths.
            // CollapseRepeatingCells builds the final GridLayout2 from the row count, row heights
            // and sections, and uses autoCellsList to decide which repeating cells are merged.
            var result = LayoutCombinators.Select(withSections, r => CanvasLayoutExtensions.GridCells<LayoutItem, LayoutItem>(
                GridLayoutHelper.FillColumnData<LayoutItem>(r.gridRows, allColumnWidths, false),
                options,
                CanvasLayoutExtensions.CollapseRepeatingCells<LayoutItem, LayoutItem>(
                    (width, list) => new GridLayout2(table, width, r.gridRows.Size, list, GridLayoutHelper.CollectRowHeights(r.gridRows), r.reportSections),
                    autoCellsList)));
            return LayoutCombinators.SuppressPageBreaks(result, table.PageBreakAtStart);
        }

        /// <summary>
        /// Stacks section layouts vertically into one column. The optional item is attached to the
        /// column; callers pass the table, or a group or detail that starts a new section.
        /// </summary>
        static SectionLayout MakeCol(LazyList<SectionLayout> items, object item = null)
        {
            return LayoutCombinators.Stack<RowsLayout, RowsLayout>(items, (size, list) => GridLayoutHelper.MakeCol<PageRemainder<LayoutItem>>(size, list, item));
        }

        SectionLayout BuildLayout(ITableGroup tg)
        {
            var elementName = tg.DataElementName ?? "";
            // The degree is 8 when the data element name contains the marker text and 0 otherwise;
            // it only goes into GroupOptions.
            var parallelismDegree = elementName.Contains("_para_") ? 8 : 0;
            var noSubGroups = tg.SubGroups.Count == 0;
            // This local shadows the field: it is true only for the root adapter, so fill rows are
            // added once at table level and never inside nested groups.
            var repeatToFill = this.repeatToFill && tg is TableGroupAdapter;
            // A leaf group lays out its details; any other group recurses into its visible
            // subgroups and drops those that return null.
            var groupFragments = noSubGroups
                ? BuildDetailsLayout(tg.Details)
                : LazyListExtensions.ToLazyList(VisibilityFilters.VisibilityFilter(tg.SubGroups, context.IncludeCollapsibleRows)
                    .Select(subgroup => new { subgroup, group = BuildLayout(subgroup) })
                    .Where(b => b.group != null)
                    .Select(b => b.group));
            var headerFragment = BuildSectionLayout(tg.Header);
            var footerFragment = BuildSectionLayout(tg.Footer);
            var groupFragment = LazyListExtensions.IsEmpty(groupFragments) ? null : MakeCol(groupFragments);
            // A group with no header, content or footer returns null, and callers filter it out.
            if (null == headerFragment && null == groupFragment && null == footerFragment)
                return null;

            // PrintFooterAtBottom requires the IsFpl context and a footer that HasAnyFragment
            // finds marked for the bottom.
            var options = new GroupOptions
            {
                RepeatHeader = FunctionalExtensions.IfNotNull(tg.Header, x => x.RepeatOnNewPage),
                RepeatFooter = FunctionalExtensions.IfNotNull(tg.Footer, x => x.RepeatOnNewPage),
                PreventOrphanedFooter = tg.PreventOrphanedFooter,
                ParallelismDegree = parallelismDegree,
                PreventOrphanStepback = 5,
                PrintFooterAtBottom = context.IsFpl && HasAnyFragment(tg)
            };

            // The combiner stacks header, body and footer and skips any that are null. Under
            // repeat-to-fill it attaches a RepeatMarker that keeps the three parts, so the fill
            // step can put fill rows between body and footer.
            var result = LayoutCombinators.Group<RowsLayout>(
                headerFragment, groupFragment, footerFragment,
                BuildFillFragment(tg),
                options,
                (sz, hr, br, fr) => GridLayoutHelper.MakeCol<PageRemainder<LayoutItem>>(sz, LazyListExtensions.ConsOrNil(hr)
                    | LazyListExtensions.ConsOrNil(br)
                    | LazyListExtensions.ConsOrNil(fr), repeatToFill ? new RepeatMarker(hr, br, fr) : null),
                () => isLastChunk(0));
            // Fill rows are added only under repeat-to-fill, and not when the footer is printed at
            // the bottom.
            if (repeatToFill && !options.PrintFooterAtBottom)
            {
                // Blank rows cloned from the group's template row; each copy carries its own
                // index.
                var fill = BuildFillFragment(tg);
                var rowsFill = fill;
                // On continuation pages that repeat the header or footer, the fill rows are framed
                // by those repeated parts.
                if (options.RepeatHeader || options.RepeatFooter)
                {
                    rowsFill = LayoutCombinators.Group<RowsLayout>(
                        options.RepeatHeader ? headerFragment : null, fill, options.RepeatFooter ? footerFragment : null, null,
                        new GroupOptions { RepeatHeader = options.RepeatHeader, RepeatFooter = options.RepeatFooter },
                        (size, h, b, f) => GridLayoutHelper.MakeCol<PageRemainder<LayoutItem>>(size,
                            LazyListExtensions.ConsOrNil<RowsLayout>(FunctionalExtensions.IfNotNull(h, x => x.Body))
                            | LazyListExtensions.ConsOrNil<RowsLayout>(FunctionalExtensions.IfNotNull(b, x => x.Body))
                            | LazyListExtensions.ConsOrNil<RowsLayout>(FunctionalExtensions.IfNotNull(f, x => x.Body)), null),
                        null);
                }
                // The last chunk must end with the footer: rowsFill already has it when the footer
                // repeats, and otherwise a variant is built with the footer forced in.
                var lastFill = options.RepeatFooter
                    ? rowsFill
                    : LayoutCombinators.Group<RowsLayout>(
                        options.RepeatHeader ? headerFragment : null, fill, footerFragment, null,
                        new GroupOptions { RepeatHeader = options.RepeatHeader, RepeatFooter = true },
                        (size, h, b, f) => GridLayoutHelper.MakeCol<PageRemainder<LayoutItem>>(size,
                            LazyListExtensions.ConsOrNil<RowsLayout>(FunctionalExtensions.IfNotNull(h, x => x.Body))
                            | LazyListExtensions.ConsOrNil<RowsLayout>(FunctionalExtensions.IfNotNull(b, x => x.Body))
                            | LazyListExtensions.ConsOrNil<RowsLayout>(FunctionalExtensions.IfNotNull(f, x => x.Body)), null),
                        null);

                // FillSpace pads the group's layout with the fill variants; the combiner below
                // sets the order of the rows on each page.
                result = LayoutCombinators.FillSpace<RowsLayout, RowsLayout, RowsLayout>(
                    result, 0, isLastChunk,
                    fill, rowsFill, lastFill,
                    (size, rowsFragment, fillFragments) =>
                    {
                        var markers = rowsFragment != null ? rowsFragment.Item as RepeatMarker : null;
                        // When the footer doesn't repeat, isn't on the last chunk and exists, it
                        // is replaced by fill rows of the footer's size, so blank rows take the
                        // footer's place on that page.
                        var trailingFooter = options.RepeatFooter
                            ? null
                            : (isLastChunk(0) || markers == null || markers.Footer == null
                                ? null
                                : fill.Invoke(markers.Footer.Size));
                        // Without a marker, fill rows follow the content. With one, the order is
                        // header, body, fill rows, then the footer or the fill rows that replace
                        // it.
                        var fillings = markers == null
                            ? LazyListExtensions.ConsOrNil<RowsLayout>(rowsFragment) | LazyListExtensions.ConsOrNil<RowsLayout>(fillFragments)
                            : LazyListExtensions.ConsOrNil<RowsLayout>(markers.Header) | LazyListExtensions.ConsOrNil<RowsLayout>(markers.Body) | LazyListExtensions.ConsOrNil<RowsLayout>(fillFragments) | (trailingFooter != null ? LazyListExtensions.ConsOrNil<RowsLayout>(trailingFooter.Body) : LazyListExtensions.ConsOrNil<RowsLayout>(markers.Footer));
                        return GridLayoutHelper.MakeCol<PageRemainder<LayoutItem>>(size, fillings, null);
                    });
            }

            // The root's section item is the table; a nested group is one only when it starts a
            // new section.
            var tableGroup = tg as TableGroupAdapter;
            object sectionItem;
            if (tableGroup != null)
                sectionItem = tableGroup.Table;
            else
                sectionItem = tg.NewSection ? tg : null;
            if (sectionItem != null)
                result = MakeCol(LazyListExtensions.Cons(result), sectionItem);
            // Only real groups get a document-map bookmark; the cast throws for a group that does
            // not implement IDocumentMapItem.
            if (tableGroup == null)
                context.RegisterBookmark((IDocumentMapItem)tg);
            return RetainPage(tg, result, repeatToFill);
        }

        /// <summary>
        /// Replicate calls BuildGroupHeaderFooterRow with each copy's index, and the index selects
        /// that row's data scope. Here repeatToFill is the field, and it decides whether the copies
        /// keep the template's style.
        /// </summary>
        SectionLayout BuildFillFragment(ITableGroup tg)
        {
            return LayoutCombinators.Replicate<RowsLayout, RowsLayout>(idx => BuildGroupHeaderFooterRow(tg, idx, repeatToFill), (size, list) => GridLayoutHelper.MakeCol<PageRemainder<LayoutItem>>(size, list, null));
        }

        /// <summary>
        /// True when the root table has any group footer marked to print at the bottom, or this
        /// rendered group's footer is. Otherwise it follows only the first subgroup, and only while
        /// orphaned-footer prevention is set.
        /// </summary>
        static bool HasAnyFragment(ITableGroup tg)
        {
            var detail = tg as TableGroupAdapter;
            var table = detail?.Table as Table;
            if (table != null && table.Definition.TableGroups.Any(g => g.Footer.PrintAtBottom))
                return true;
            var t = tg as RenderedTableGroup;
            if (t != null && t.Definition.Footer.PrintAtBottom) return true;
            if (!tg.PreventOrphanedFooter || tg.SubGroups.Count <= 0) return false;
            return HasAnyFragment(tg.SubGroups.FirstOrDefault());
        }

        LazyList<SectionLayout> BuildDetailsLayout(IEnumerable<ITableDetail> details)
        {
            return LazyListExtensions.ToLazyList(VisibilityFilters.VisibilityFilter(details, context.IncludeCollapsibleRows)
                    .Select(d => new { d, rows = BuildDetailLayout(d) })
                    .Where(b => b.rows != null)
                    .Select(b => b.rows));
        }

        /// <summary>
        /// Returns null when the table has no columns, the detail has no rows, or none of its rows
        /// produce output.
        /// </summary>
        SectionLayout BuildDetailLayout(ITableDetail detail)
        {
            var columnCount = table.Columns.Count;
            if (columnCount == 0) return null;
            if (!detail.Rows.Any()) return null;
            var result = BuildRowsLayout(detail.Rows);
            if (LazyListExtensions.IsEmpty(result)) return null;
            var tailEmpty = result.Tail == null;
            var detailItem = detail.NewSection ? detail : null;
            // A single stripe that starts no new section is used as it is; otherwise the stripes
            // are wrapped in a column that carries the detail.
            var layout = tailEmpty && detailItem == null
                ? result.Head
                : MakeCol(result, detailItem);
            if (detail.PageBreakAtStart) layout = LayoutCombinators.PageBreakBefore(layout);
            if (detail.PageBreakAtEnd) layout = LayoutCombinators.PageBreakAfter(layout);
            if (detail.KeepTogether) layout = RetainPage(layout);
            if (detail.Rows.Count > 0)
                context.RegisterBookmark((IDocumentMapItem)detail.Rows.First());
            return layout;
        }

        /// <summary>
        /// Under repeat-to-fill, the group's page-break and keep-together settings only raise trace
        /// warnings and are not applied.
        /// </summary>
        SectionLayout RetainPage(ITableGroup tg, SectionLayout layout, bool repeatToFill)
        {
            if (repeatToFill)
            {
                if (tg.PageBreakAtStart || tg.PageBreakAtEnd)
                {
                    Trace.TraceWarning("PageBreak settings are not supported with RepeatToFill");
                }
                if (tg.KeepTogether)
                {
                    Trace.TraceWarning("KeepTogether setting is not supported with RepeatToFill");
                }
            }
            else
            {
                if (tg.PageBreakAtStart) layout = LayoutCombinators.PageBreakBefore(layout);
                if (tg.PageBreakAtEnd) layout = LayoutCombinators.PageBreakAfter(layout);
                if (tg.KeepTogether) layout = RetainPage(layout);
            }
            return layout;
        }

        /// <summary>
        /// Builds header and footer rows and keeps them together on one page, except in galley
        /// mode.
        /// </summary>
        SectionLayout BuildSectionLayout(IEnumerable<ITableRow> section)
        {
            var rows = BuildRowsLayout(ItemCollectionExtensions.ToItemCollection(section));
            if (!LazyListExtensions.IsEmpty(rows))
                return RetainPage(MakeCol(rows));
            return null;
        }

        private SectionLayout RetainPage(SectionLayout section)
        {
            if (context.GalleyMode) return section;
            // Keeps the section within one page of SectionHeight, measured on each result's Body.
            return LayoutCombinators.KeepTogether<RowsLayout, RowsLayout>(section, context.SectionHeight, lr => lr.Body);
        }

        /// <summary>
        /// Finds the template row: the full-width row of the last group chain, or else the last
        /// full-width detail row of the table definition. Its first expression item's scope becomes
        /// the base scope; if there is none, the base stays null and the search runs again on the
        /// next ordinal -1 request.
        /// </summary>
        void AssociateRows()
        {
            var row = GetGroupRow(detailsGroup);
            if (row == null)
            {
                row = GetLastRow(table);
            }
            var textItem = row?.Cells.SelectMany(cell => cell.ReportItems).OfType<ExpressionItem>().FirstOrDefault();
            if (textItem != null)
                tableDataScope = textItem.DataScope;
        }

        /// <summary>
        /// Scopes are built step by step from ordinal -1. For example, with an empty cache ordinal
        /// 2 recurses 2, 1, 0, -1, takes the base scope, then raises the row number three times,
        /// caching 0, 1 and 2. If no base scope is found, -1 recurses to -2 and the range check
        /// throws.
        /// </summary>
        IDataScopeInternal CalculateDataScope(int ordinal)
        {
            if (ordinal < -1)
                throw new ArgumentException("Row index beyond reasonable boundaries");
            if (ordinal > 100000)
                throw new ArgumentException("Row index beyond reasonable boundaries");
            if (ordinal == -1)
            {
                if (tableDataScope == null) AssociateRows();
                if (tableDataScope != null)
                    return tableDataScope;
            }
            if (rowsDataScopes.TryGetValue(ordinal, out var scope))
                return scope;
            scope = DataScope2.IncreaseRowNumber(CalculateDataScope(ordinal - 1));

            rowsDataScopes[ordinal] = scope;
            return scope;
        }

        SectionLayout BuildLayoutRow(ITableRow row)
        {
            return BuildLayoutRow(row, item => item);
        }

        /// <summary>
        /// wrapItem lets fill rows put proxy items in place of the template's items. Rows may
        /// shrink only when this table isn't inside another cell.
        /// </summary>
        SectionLayout BuildLayoutRow(ITableRow row, Func<IReportItem, IReportItem> wrapItem)
        {
            var rowCanShrink = !context.InsideCell && row.CanShrink;
            int height = ReportItemExtensions2.ToLayoutUnits(row.Height);
            return GridLayoutHelper.GridRow2<PageRemainder<LayoutItem>>(LazyListExtensions.ToLazyList(
                from td in StartRow(row)
                let startColumn = td.Key
                let cell = td.Value
                let span = cell.ColSpan == 1
                    ? (table.Columns[startColumn].Hidden ? 0 : 1)
                    : VisibilityFilters.VisibilityFilter(table.Columns.Skip(startColumn).Take(cell.ColSpan), false).Count()
                where span > 0
                let cellImpl = cell as TableCellRenderer
                let reportItem = cellImpl != null ? cellImpl.ReportItem : cell.ReportItems.First()
                let contentLayout = ItemLayouts.ComposeLayout(context.InCell(), wrapItem(reportItem), GetCellWidth(cell, startColumn), height)
                select GridLayoutHelper.InCell<PageRemainder<LayoutItem>>(reportItem, contentLayout, span, height, BuildLayoutEmpty, false, rowCanShrink)),
                BuildLayoutEmpty, null);
        }

        /// <summary>
        /// Pairs each cell with its start column, found by adding up the ColSpan of the cells
        /// before it; spans 2, 1 give starts 0 and 2. Row spans from rows above are not taken into
        /// account here.
        /// </summary>
        IEnumerable<KeyValuePair<int, ITableCell>> StartRow(ITableRow row)
        {
            int startColumn = 0;
            foreach (var cell in row.Cells)
            {
                yield return new KeyValuePair<int, ITableCell>(startColumn, cell);
                startColumn += cell.ColSpan;
            }
        }

        /// <summary>
        /// Widths are added only over visible columns, in layout units as the grid's column widths
        /// are. Example: 1440 + hidden + 720 gives 2160.
        /// </summary>
        int GetCellWidth(ITableCell cell, int startColumn)
        {
            float result = 0;
            for (var i = startColumn; i < startColumn + cell.ColSpan; i++)
            {
                var c = table.Columns[i];
                result += c.Hidden ? 0 : ReportItemExtensions2.ToLayoutUnits(c.Width);
            }
            return (int)result;
        }

        /// <summary>
        /// Zero-size empty layout for a grid position that has no content.
        /// </summary>
        static CellItemLayout BuildLayoutEmpty(object item)
        {
            return LayoutCombinators.Empty<PageRemainder<SizedBox>>(LayoutCombinators.Empty<SizedBox>(SizedBox.New(new ReportItemWrapper(item as IReportItem), 0, 0, Arrangement2.None)));
        }

        /// <summary>
        /// Returns a one-element list holding the grid-cell layout of all rows, or null when there
        /// are no rows or every row is hidden.
        /// </summary>
        LazyList<SectionLayout> BuildRowsLayout(IItemCollection<ITableRow> rows)
        {
            if (rows == null || !rows.Any())
                return null;
            // Hidden rows get size 0, so they add no height to a row span and are left out of the
            // output.
            var rowSizes = ItemCollectionExtensions.ToItemCollection(rows.Select(r => r.Hidden ? 0 : ReportItemExtensions2.ToLayoutUnits(r.Height)));
            var out1 = BuildRows(rows, rowSizes);
            if (out1.Count == 0) return null;

            // BuildRows emits only rows with positive size, in order, so zipping with the positive
            // sizes keeps them aligned. Sizes 300, 0, 200 give two stripes, of 300 and 200.
            var data = out1.Zip(rowSizes.Where(r => r > 0), (cells, size) => new CanvasLayoutExtensions.Stripe<PageRemainder<LayoutItem>>(cells, size));
            var options = CanvasLayoutExtensions.GridCellsOptions.New<PageRemainder<LayoutItem>>(context, BuildLayoutEmpty);
            return LazyListExtensions.Cons(CanvasLayoutExtensions.GridCells<PageRemainder<LayoutItem>, RowsLayout>(LazyListExtensions.ToLazyList(data), options, BuildLayoutRows));
        }

        /// <summary>
        /// Builds a rows-by-columns matrix of cells, places each cell at the column the span
        /// tracker gives, and returns the non-empty cells of each row that has a positive size. The
        /// loop body runs once, because section is set to null at its end.
        /// </summary>
        List<List<CanvasLayoutExtensions.Cell<PageRemainder<LayoutItem>>>> BuildRows(IItemCollection<ITableRow> section, IItemCollection<int> rowSizes)
        {
            var result = new List<List<CanvasLayoutExtensions.Cell<PageRemainder<LayoutItem>>>>();
            while (section != null)
            {
                var items = new CanvasLayoutExtensions.Cell<PageRemainder<LayoutItem>>[rowSizes.Count][];
                for (int i = 0; i < rowSizes.Count; ++i)
                {
                    var rowItems = new CanvasLayoutExtensions.Cell<PageRemainder<LayoutItem>>[table.Columns.Count];
                    items[i] = rowItems;
                }
                var layoutHelper = new ColumnSpanTracker(table.Columns.Count);
                foreach (var rowWithIndex in EnumerableExtensions.AsIndexed(section)) // iterate rows
                {
                    var row = rowWithIndex.Item;
                    var index = rowWithIndex.Index;
                    int column = 0;
                    foreach (var cell in row.Cells) // iterate cells of the row
                    {
                        // The tracker moves the start past columns still covered by cells spanning
                        // down from rows above.
                        column = layoutHelper.GetColumnIndex(column, cell.RowSpan, cell.ColSpan);
                        int cellWidth = GetCellWidth(cell, column);
                        var height = GetCellHeight(rowSizes, index, cell.RowSpan);
                        var reportItem = cell is TableCellRenderer c ? c.ReportItem : cell.ReportItems.First();
                        var colSpan = cell.ColSpan == 1 ? (this.table.Columns[column].Hidden ? 0 : 1) : VisibilityFilters.VisibilityFilter(this.table.Columns.Skip(column).Take(cell.ColSpan), false).Count();
                        // The row span counts only visible rows among those spanned, just as the
                        // column span counts visible columns.
                        var rowSpan = cell.RowSpan == 1 ? (row.Hidden ? 0 : 1) : VisibilityFilters.VisibilityFilter(section.Skip(index).Take(cell.RowSpan), false).Count();
                        if (colSpan > 0 && rowSpan > 0)
                        {
                            // Example: row 1 is hidden, RowSpan is 3, and row 2 is visible;
                            // clippedRows becomes 1, so the content is placed at row 2.
                            var clippedRows = 0;
                            // exclude invisible starting rows so that this cell stay aligned with visible ones
                            if (row.Hidden && cell.RowSpan > 1)
                            {
                                for (var s = index; s < index + cell.RowSpan; s++)
                                {
                                    if (!section[s].Hidden) break;
                                    ++clippedRows;
                                }
                            }
                            var contentLayout = ItemLayouts.ComposeLayout(context.InCell(), reportItem, cellWidth, height);
                            items[index + clippedRows][column] = new CanvasLayoutExtensions.Cell<PageRemainder<LayoutItem>>(contentLayout, reportItem, colSpan, rowSpan, Arrangement.Both, Arrangement.None, false);
                            // Each later spanned row gets a cell with no content and row span 1,
                            // so those positions stay occupied.
                            for (var s = 1 + clippedRows; s < cell.RowSpan; s++)
                            {
                                items[index + s][column] = new CanvasLayoutExtensions.Cell<PageRemainder<LayoutItem>>(null, reportItem, colSpan, 1, Arrangement.Both, Arrangement.None, false);
                            }
                        }
                        column += cell.ColSpan;
                    }
                    // When a row stops short of the last column, the remaining columns' span
                    // counters are decreased, since no cell visited them.
                    if (column != table.Columns.Count)
                        layoutHelper.ReduceRowSpan(column);
                }

                for (int i = 0; i < rowSizes.Count; i++)
                {
                    var size = rowSizes[i];
                    if (size > 0)
                        result.Add(items[i].Where(cell => !cell.IsEmpty).ToList());
                }
                section = null;
            }
            return result;
        }

        /// <summary>
        /// Tracks columns covered by row-spanning cells. The arrays are allocated only when the
        /// first cell with RowSpan over 1 is seen. rowSpanLookup holds the rows still covered from
        /// a column, and colSpanLookup holds how far to jump past that cell.
        /// </summary>
        class ColumnSpanTracker
        {
            private readonly int columnCount;
            private int[] rowSpanLookup;
            private int[] colSpanLookup;

            public ColumnSpanTracker(int columnCount)
            {
                this.columnCount = columnCount;
            }

            private void Init()
            {
                rowSpanLookup = new int[columnCount]; // every item is initialized at 0
                colSpanLookup = new int[columnCount];
            }

            /// <summary>
            /// Example: row 0 has a cell at column 0 with row span 2 and column span 2, so entry 0
            /// is set to 2. For row 1's first cell at column 0, the entry 2 is above 1, so it is
            /// decreased to 1 and the index jumps to 2, which is returned.
            /// </summary>
            public int GetColumnIndex(int columnIndex, int rowSpan, int colSpan)
            {
                if (rowSpanLookup == null) // no row span encountered yet
                {
                    if (rowSpan <= 1) // nothing to memorize
                        return columnIndex;
                    Init();
                }
                while (rowSpanLookup[columnIndex] > 1) // skip columns still occupied by cells spanning from rows above
                {
                    rowSpanLookup[columnIndex]--;
                    columnIndex += colSpanLookup[columnIndex];
                }
                if (rowSpan > 1)
                {
                    colSpanLookup[columnIndex] = colSpan;
                    rowSpanLookup[columnIndex] = rowSpan;
                }
                return columnIndex;
            }

            /// <summary>
            /// Decreases the counters from the given column to the end, for columns that the
            /// current row did not visit.
            /// </summary>
            public void ReduceRowSpan(int columnIndex)
            {
                if (rowSpanLookup == null)
                    Init();
                for (int i = columnIndex; i < rowSpanLookup.Length; ++i)
                    rowSpanLookup[i]--;
            }
        }

        /// <summary>
        /// Adds up the row sizes over a span; hidden rows count 0. Sizes 300, 0, 200 with start 0
        /// and count 3 give 500.
        /// </summary>
        static int GetCellHeight(IItemCollection<int> sizes, int startIndex, int count)
        {
            int result = 0;
            for (int i = 0; i < count; ++i)
            {
                var itemHeight = sizes[i + startIndex];
                result += itemHeight;
            }
            return result;
        }

        /// <summary>
        /// The result is memoized. A group with subgroups takes the result of its last subgroup,
        /// which may be null; a leaf takes its last detail row whose cell spans add up to the
        /// column count.
        /// </summary>
        ITableRow GetGroupRow(ITableGroup group)
        {
            bool initialized = groupHeaderRows.TryGetValue(group, out var row);
            if (initialized)
                return row;

            var subGroups = group.SubGroups;

            row = subGroups.Any()
                    ? subGroups.Select(s => GetGroupRow(s)).LastOrDefault()
                    : group.Details.SelectMany(d => d.Rows.Where(r => r.Cells.Sum(c => c.ColSpan) == this.table.Columns.Count)).LastOrDefault();

            groupHeaderRows[group] = row;
            return row;
        }

        /// <summary>
        /// Only a concrete Table has a definition to search; any other ITable gives null.
        /// </summary>
        static ITableRow GetLastRow(ITable table)
        {
            if (!(table is Table nt))
                return null;
            return GetLastDetailRow(nt);
        }

        static ITableRow GetLastDetailRow(Table table)
        {
            var details = table.Definition.Details;
            if (details == null)
                return null;
            var lastDetail = details.TableRows.LastOrDefault(d => d.TableCells.Sum(c => c.ColSpan) == table.Columns.Count);
            if (lastDetail == null)
                return null;
            // The definition row is wrapped in a renderer that uses the table's data scope.
            return new TableRowRenderer(table, lastDetail, new RowRenderState(lastDetail, table.Definition), table.DataScope);
        }

        /// <summary>
        /// Gives the last full-width detail row of the table, and only for the root adapter.
        /// </summary>
        static ITableRow GetRow(ITableGroup group)
        {
            var dg = group as TableGroupAdapter;
            if (!(dg?.Table is Table nt))
                return null;
            return GetLastDetailRow(nt);
        }

        /// <summary>
        /// An expression item becomes a text box named after the id, with an empty value, the
        /// template's width and height, optional style, the scope for idx, and no background image.
        /// So fill rows keep the geometry but show no values. Any other item is wrapped together
        /// with the id.
        /// </summary>
        IReportItem WrapReportItem(IReportItem template, int id, int idx, bool withStyle = true)
        {
            if (template is ExpressionItem realTb)
            {
                var tbdataScope = CalculateDataScope(idx);
                var fakeName = string.Format("#{0}", id);
                var fakeDef = new GrapeCity.QuaveRen.PageReportModel.TextBox
                {
                    Name = fakeName,
                    Value = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.EmptyString,
                    Left = Length.Zero,
                    Top = Length.Zero,
                    Width = realTb.ReportItemDefinition.Width,
                    Height = realTb.ReportItemDefinition.Height,
                    Style = withStyle ? realTb.ReportItemDefinition.Style : new GrapeCity.QuaveRen.PageReportModel.Style()
                };
                var fakeTextBox = new TextboxProxy(new TextBox(new GrapeCity.QuaveRen.ReportsCore.Rendering.Components.TextBoxProgram(realTb.Program.RenderingContext, fakeDef, realTb.DataScope?.DataContent, withStyle ? realTb.Program.Style : null), tbdataScope), tbdataScope);
                fakeTextBox.DisableBackgroundImage();
                return fakeTextBox;
            }
            return new TextBoxWrapper(id, template);
        }

        /// <summary>
        /// Without a template row, the fill copy is a zero layout. The cells' items get ids 0, 1, 2
        /// in the order wrapItem is called, and the ids start again for each copy.
        /// </summary>
        SectionLayout BuildGroupHeaderFooterRow(ITableGroup group, int idx, bool withStyle = true)
        {
            var row = GetGroupRow(group) ?? GetRow(group);
            if (row == null)
                return LayoutCombinators.Zero<RowsLayout>();

            var newId = -1;
            return BuildLayoutRow(row, item =>
            {
                var newId1 = ++newId;
                return WrapReportItem(item, newId1, idx, withStyle);
            });
        }

        /// <summary>
        /// Assembles the stripe results into header-style rows across all table columns.
        /// </summary>
        RowsLayout BuildLayoutRows(int height, IList<CanvasLayoutExtensions.StripeLayoutResult<PageRemainder<LayoutItem>>> rs)
        {
            return GridLayoutHelper.InHeader<LayoutItem>(rs, table.Columns.Count);
        }

        /// <summary>
        /// Exposes the table as a group: subgroups, header, footer, details, element name,
        /// new-section and orphaned-footer prevention come from the table. Page breaks,
        /// keep-together and hidden are false and the labels are empty, so RetainPage applies no
        /// group-level breaks to the root.
        /// </summary>
        private sealed class TableGroupAdapter : ITableGroup, IToggleReceiver, IDocumentMapItem, ISectionRegion
        {
            private readonly ITable table;

            public TableGroupAdapter(ITable table)
            {
                this.table = table;
            }

            public string ToggleItem => string.Empty;

            public bool Hidden => false;

            public ITable Table => table;

            public IItemCollection<ITableGroup> SubGroups => table.TableGroups;

            public ITableHeaderFooterRows Header => table.Header;

            public ITableHeaderFooterRows Footer => table.Footer;

            public IItemCollection<ITableDetail> Details => table.Details;

            public string DataCollectionName => string.Empty;

            public string DataElementName => table.DataElementName;

            public bool PageBreakAtStart => false;

            public bool PageBreakAtEnd => false;

            public string Label => string.Empty;

            public DataElementOutput DetailDataElementOutput => DataElementOutput.Output;

            public string DetailDataCollectionName => string.Empty;

            public string DetailDataElementName => string.Empty;

            public bool KeepTogether => false;

            public bool NewSection => table.NewSection;

            public bool PreventOrphanedFooter => table.PreventOrphanedFooter;
        }
    }
}
