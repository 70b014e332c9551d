/*
 * Turns a tablix into a paged layout. BuildLayout builds the header rows from the corner and the
 * column hierarchy, and lays out the row hierarchy recursively with keep-together and page-break
 * rules. It joins the two either by stacking them or by repeating the header, then applies column
 * widths and column page breaks, and finally collapses the cells into a GridLayout2. The
 * constructor precomputes the visible column map, the column widths and the auto-merge settings
 * that these passes read. Replicated repeat-to-fill rows draw on a data scope table that
 * GetDataScope fills on first use, one row number at a time.
 */
using GrapeCity.QuaveRen.Layout;
namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    using GrapeCity.QuaveRen.PageReportModel;
    using GrapeCity.QuaveRen.Rendering;
    using GrapeCity.QuaveRen.Rendering.Components;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using IReportItem = GrapeCity.QuaveRen.Extensibility.Rendering.Components.IReportItem;
    using PageBreakLocation = GrapeCity.QuaveRen.Extensibility.Rendering.Components.PageBreakLocation;
    using FunctionalExtensions = GrapeCity.Enterprise.Data.DataEngine.Extensions.FunctionalExtensions;
    using TablixExtensions = GrapeCity.Enterprise.Data.DataEngine.DataProcessing.TablixExtensions;

    internal sealed partial class TablixLayoutBuilder
    {
        private readonly RenderContext3 context;
        private readonly GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix.ITablix tablix;
        /// <summary>
        /// Body column widths in layout units, one per visible column in the order TablixCellMap
        /// collects them; VisibleCell.Ordinal indexes into this array.
        /// </summary>
        private readonly int[] columnWidths;
        /// <summary>
        /// Keyed by the upper-case name of a cell's report item. The value is true when the cell's
        /// AutoMergeMode is Restricted and false for any other non-default mode.
        /// </summary>
        private readonly Dictionary<string, bool> autoMergeCells;
        private readonly TablixCellMap cellMap;
        /// <summary>
        /// Set only when the context reports IsFpl and the tablix asks for RepeatToFill.
        /// ReplicateRows also passes it on as the withStyle flag for replicated rows.
        /// </summary>
        private readonly bool repeatToFill;
        /// <summary>
        /// When the context supplies no predicate, one that answers true for every argument is
        /// used.
        /// </summary>
        private readonly Func<int, bool> isLastPlace;
        /// <summary>
        /// Null until GetDataScope first calls InitDataScopes. Key -1 holds the base scope, and
        /// each higher key holds the scope one row number after the key below it.
        /// </summary>
        private IDictionary<int, IDataScopeInternal> dataScopes;

        /// <summary>
        /// Same result as BreakIntoAdjacentGroups; the sequence is produced with yield, so grouping
        /// runs only as far as the caller enumerates it.
        /// </summary>
        internal static IEnumerable<MemberGroup> GroupAdjacentMembers(IEnumerable<GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix.ITablixMember> children)
        {
            return BreakIntoAdjacentGroups(children);
        }

        public TablixLayoutBuilder(RenderContext3 context, GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix.ITablix tablix)
        {
            this.context = context;
            this.tablix = tablix;
            // The cell map must exist before columnWidths is derived from it a few lines below.
            cellMap = new TablixCellMap(tablix);
            repeatToFill = context.IsFpl && tablix.RepeatToFill;
            this.isLastPlace = this.context.IsLastPlace ?? (b => true);
            // GetColumns already leaves out columns under a hidden member, so this array has one
            // width per visible column.
            columnWidths = cellMap.GetColumns().Select(c => ReportItemExtensions2.ToLayoutUnits(c.Width)).ToArray();

            // Auto-merge settings are read only from the concrete Tablix definition; any other
            // ITablix implementation gets an empty dictionary.
            var tablix2 = this.tablix as GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Tablix.Tablix;
            // Cells with the default merge mode or no contents are skipped. ToDictionary throws on
            // a duplicate key, so two merged cells whose item names differ only by case cannot
            // both be registered.
            autoMergeCells = tablix2 == null
                ? new Dictionary<string, bool>()
                : tablix2.Definition.TablixBody.TablixRows
                .SelectMany(r => r.TablixCells)
                .Where(c => c.AutoMergeMode != default(MergePolicy) && c.CellContents != null)
                .ToDictionary(
                    c => c.CellContents.ReportItem.Name.ToUpperInvariant(),
                    c => c.AutoMergeMode == MergePolicy.Restricted
                );
        }

        public PageRemainder<PageRemainder<LayoutItem>> BuildLayout()
        {
            // The crossing is deliberate: column hierarchy level sizes become the heights of the
            // header rows, and row hierarchy level sizes become the widths of the row header
            // columns.
            var cornerRowSizes = tablix.ColumnHierarchy.LevelSizes;
            var cornerColSizes = tablix.RowHierarchy.LevelSizes;
            // Header rows, when there are any, are stacked into one column and kept together
            // unless the context is in galley mode.
            var corner = FunctionalExtensions.IfNotNull(
                BuildColumnHeaderRows(tablix, cornerRowSizes, cornerColSizes),
                cl => ApplyKeepTogether(LayoutCombinators.Stack<GridElement<PageRemainder<LayoutItem>>, GridElement<PageRemainder<LayoutItem>>>(cl, GridLayoutHelper.MakeCol<PageRemainder<LayoutItem>>)));
            // Passing true marks the top-level row members as the main group for
            // LayoutMemberGroups.
            var row = LayoutRowMembers(tablix.RowHierarchy.MemberCollection, true);
            // With a header, rows and RepeatColumnHeaders all present, Repeat puts the header
            // above each share of the rows. Otherwise a header is stacked once above the rows, and
            // with no header the rows stand alone.
            var rows =
                corner != null
                    ? tablix.RepeatColumnHeaders && row != null
                        ? LayoutCombinators.Repeat<GridElement<PageRemainder<LayoutItem>>, GridElement<PageRemainder<LayoutItem>>, GridElement<PageRemainder<LayoutItem>>>(
                            corner,
                            row,
                            (size, r, r2) => GridLayoutHelper.MakeCol<PageRemainder<LayoutItem>>(size, r | LazyListExtensions.ConsOrNil(r2)),
                            false,
                            0)
                        : LayoutCombinators.Stack<GridElement<PageRemainder<LayoutItem>>, GridElement<PageRemainder<LayoutItem>>>(corner | LazyListExtensions.Cons(row), GridLayoutHelper.MakeCol<PageRemainder<LayoutItem>>)
                    : row;
            // No header rows and no row content leave only a zero-size placeholder for the tablix.
            if (rows == null) return EmptyCell(tablix);

            // Zero-size placeholder factory for the column pass; an object that is not an
            // IReportItem is wrapped as null.
            Func<object, PageRemainder<LayoutItem>> item = ___item =>
                LayoutCombinators.Empty<SizedBox>(
                    SizedBox.New(new ReportItemWrapper(___item as IReportItem), 0, 0, GrapeCity.QuaveRen.Layout.Arrangement2.None));
            // Row header widths come first, so body column k sits at index firstWidth + k.
            var allColumnWidths = cornerColSizes.Concat(columnWidths).ToArray();
            // Passed to GridCellsOptions as its height argument; CountGroupsBeforeRowHeaders gives
            // 0 when the first column member is missing or static.
            var height = CountGroupsBeforeRowHeaders(tablix);
            var firstWidth = cornerColSizes.Count;
            // Falls back to the width of Size<int>.Empty when the context has no section size.
            var sectionWidth = (context.SectionSize ?? GrapeCity.QuaveRen.Layout.Size<int>.Empty).Width;
            var rtl = tablix.LayoutDirection == GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix.TablixLayoutDirection.RTL;
            var options = CanvasLayoutExtensions.GridCellsOptions.New<LayoutItem>(context, item, rtl, sectionWidth, tablix.RepeatRowHeaders, firstWidth, height);

            // One None per row header column keeps this list aligned position by position with
            // allColumnWidths; the body columns' breaks follow in leaf order.
            var columnPageBreaks = LazyListExtensions.ToLazyList(
                Enumerable.Range(0, cornerColSizes.Count).Select(b => PageBreakLocation.None)
                    .Concat(CollectColumnPageBreaks(tablix.ColumnHierarchy.MemberCollection, PageBreakLocation.None)));

            // Page breaks are suppressed on the row layout passed on here, and the first Select
            // pairs each result with its row sections so both reach the column pass.
            var cellsOnly = LayoutCombinators.SuppressPageBreaks(rows, false);
            // Column pass: FillColumnData applies allColumnWidths in reading direction,
            // ApplyColumnPageBreaks flags each column, and LayoutColumns places them with options.
            // Repeated cells are then collapsed, using autoMergeCells, into a GridLayout2 that
            // also receives the first pass's size, row heights and sections.
            return LayoutCombinators.Select(
                LayoutCombinators.Select(
                    cellsOnly,
                    pass1Result => new
                    {
                        pass1Result,
                        reportSections = GridLayoutHelper.CollectionRowSections(pass1Result)
                    }),
                b =>
                    CanvasLayoutExtensions.LayoutColumns<LayoutItem, LayoutItem>(
                        ApplyColumnPageBreaks(
                            GridLayoutHelper.FillColumnData<LayoutItem>(b.pass1Result, allColumnWidths, rtl),
                            columnPageBreaks),
                        options,
                        CanvasLayoutExtensions.CollapseRepeatingCells<LayoutItem, LayoutItem>((width, list) => new GridLayout2(
                            tablix,
                            width,
                            b.pass1Result.Size,
                            list,
                            GridLayoutHelper.CollectRowHeights(b.pass1Result),
                            b.reportSections),
                        autoMergeCells)));
        }

        /// <summary>
        /// Pads a group's layout with rows replicated from member so the remaining space is filled.
        /// The filler is the replicated body alone, or, when the header or footer repeats, a group
        /// in which the repeating parts surround that body.
        /// </summary>
        private PageRemainder<GridElement<PageRemainder<LayoutItem>>> FillGroupSpace(PageRemainder<GridElement<PageRemainder<LayoutItem>>> layout, PageRemainder<GridElement<PageRemainder<LayoutItem>>> header, PageRemainder<GridElement<PageRemainder<LayoutItem>>> footer, GrapeCity.QuaveRen.Layout.GroupOptions options, GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix.ITablixMember member)
        {
            // The same replicated body is handed to FillSpace three times, and one copy sits
            // inside fill as well.
            var body = ReplicateRows(member);
            var fill = body;
            if (options.RepeatHeader || options.RepeatFooter)
                fill = LayoutCombinators.Group<GridElement<PageRemainder<LayoutItem>>>(
                    options.RepeatHeader ? header : null,
                    body,
                    options.RepeatFooter ? footer : null,
                    null,
                    new GrapeCity.QuaveRen.Layout.GroupOptions { RepeatHeader = options.RepeatHeader, RepeatFooter = options.RepeatFooter },
                    (size, h, b, f) => GridLayoutHelper.MakeCol<PageRemainder<LayoutItem>>(
                        size,
                        LazyListExtensions.ConsOrNil(FunctionalExtensions.IfNotNull(h, x => x.Body))
                        | LazyListExtensions.ConsOrNil(FunctionalExtensions.IfNotNull(b, x => x.Body))
                        | LazyListExtensions.ConsOrNil(FunctionalExtensions.IfNotNull(f, x => x.Body)),
                        null),
                    null);
            return LayoutCombinators.FillSpace<GridElement<PageRemainder<LayoutItem>>, GridElement<PageRemainder<LayoutItem>>, GridElement<PageRemainder<LayoutItem>>>(
                layout, 0, isLastPlace, body, fill, body,
                (size, rowsFragment, fillFragments) =>
                {
                    LazyList<GridElement<PageRemainder<LayoutItem>>> fragments;
                    // Any fragment that is not a RepeatToFillGroup, including a null one, is
                    // simply followed by the filler fragments.
                    var group = rowsFragment != null ? rowsFragment.Item as RepeatToFillGroup : null;
                    if (group != null)
                    {
                        var footerFragments = LazyListExtensions.ConsOrNil(group.Footer);
                        // Takes header H, body B and filler F. With PrintFooterAtBottom the order
                        // is H, B, F, footer, so the footer comes after the padding; otherwise it
                        // is H, B, footer, F.
                        var tail = options.PrintFooterAtBottom
                            ? LazyListExtensions.ConsOrNil(fillFragments) | footerFragments
                            : footerFragments | LazyListExtensions.ConsOrNil(fillFragments);
                        fragments = LazyListExtensions.ConsOrNil(group.Header) | LazyListExtensions.ConsOrNil(group.Body) | tail;
                    }
                    else
                        fragments = LazyListExtensions.ConsOrNil(rowsFragment) | LazyListExtensions.ConsOrNil(fillFragments);
                    return GridLayoutHelper.MakeCol<PageRemainder<LayoutItem>>(size, fragments, null);
                });
        }

        /// <summary>
        /// Depth-first search that returns the deepest collection member on the first branch that
        /// holds one. Each recursion passes down the nearest collection ancestor, and members
        /// without children are skipped. Once a collection ancestor exists, the first child that
        /// has children settles the answer. For example, static S contains collection C, which
        /// contains leaves only: the call on S's list descends with C and returns C. A list with no
        /// collection anywhere gives null.
        /// </summary>
        private GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix.ITablixMember FindCollectionMember(IEnumerable<GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix.ITablixMember> rowHierarchy, GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix.ITablixMember collection = null)
        {
            foreach (var m in rowHierarchy)
            {
                GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix.ITablixMember r;
                if (m != null
                    && m.Children != null && m.Children.Count > 0 &&
                    (r = m.IsCollection ? FindCollectionMember(m.Children, m) : FindCollectionMember(m.Children, collection)) != null)
                    return r;
            }

            return collection;
        }

        /// <summary>
        /// True when member has PrintFooterAtBottom set, or when its subtree does. Below a
        /// collection only its first child is followed, while below any other member any child
        /// counts. A null member gives false.
        /// </summary>
        private static bool HasFooterAtBottom(GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix.ITablixMember member)
        {
            // The loop body returns on its first pass, so the loop only acts as a null check.
            while (member != null)
            {
                if (member.PrintFooterAtBottom)
                    return true;

                if (member.IsCollection)
                    return HasFooterAtBottom(member.Children.FirstOrDefault());

                return member.Children.Any(HasFooterAtBottom);
            }

            return false;
        }

        /// <summary>
        /// Returns member itself when it is a collection; otherwise returns the first collection
        /// found depth-first among its children, in order, or null when there is none.
        /// </summary>
        private GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix.ITablixMember FindCollection(GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix.ITablixMember member)
        {
            return member.IsCollection
                ? member
                : member.Children.Select(
                    FindCollection).FirstOrDefault(m => m != null);
        }

        /// <summary>
        /// Follows a single path down the tree and returns the headers met on it, outermost first.
        /// At each level the path takes the first child whose subtree holds a collection, or else
        /// the first child. The starting member's own header is not included.
        /// </summary>
        private IEnumerable<GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix.ITablixHeader> CollectHeaders(GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix.ITablixMember member)
        {
            var result = new List<GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix.ITablixHeader>();

            var single = member.Children.FirstOrDefault(HasCollection) ?? member.Children.FirstOrDefault();
            if (single != null)
            {
                if (single.TablixHeader != null)
                    result.Add(single.TablixHeader);
                if (single.Children != null && single.Children.Count > 0)
                    result.AddRange(CollectHeaders(single));
            }

            return result;
        }

        /// <summary>
        /// Each replicated copy is built by index, with repeatToFill passed as withStyle, and the
        /// copies are stacked as one column.
        /// </summary>
        private PageRemainder<GridElement<PageRemainder<LayoutItem>>> ReplicateRows(GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix.ITablixMember member)
        {
            return LayoutCombinators.Replicate<GridElement<PageRemainder<LayoutItem>>, GridElement<PageRemainder<LayoutItem>>>(
                idx => BuildReplicatedRow(member, idx, repeatToFill),
                (size, list) => GridLayoutHelper.MakeCol<PageRemainder<LayoutItem>>(size, list, null));
        }

        /// <summary>
        /// The counter starts at -1 so the first wrapped item gets id 0. It is local to one call,
        /// so ids restart for every replicated index and follow the order in which the cells'
        /// layouts are composed.
        /// </summary>
        private PageRemainder<GridElement<PageRemainder<LayoutItem>>> BuildReplicatedRow(GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix.ITablixMember member, int idx, bool withStyle = true)
        {
            var id = -1;
            Func<int> newId = () => ++id;
            return BuildMemberRow(member, w => WrapReplicatedItem(w, newId(), idx, withStyle));
        }

        /// <summary>
        /// Builds one grid row: the header cells along CollectHeaders' path, followed by the body
        /// cells of the last row under the deepest collection. When no body row index can be found,
        /// the result is an empty layout.
        /// </summary>
        private PageRemainder<GridElement<PageRemainder<LayoutItem>>> BuildMemberRow(GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix.ITablixMember member, Func<IReportItem, IReportItem> wrapItem)
        {
            var memberHeaders = CollectHeaders(member).ToArray();
            var cells = memberHeaders.Select(item => item.CellContents);
            var leafMember = FindCollectionMember(member.Children);
            // Without a collection below member, the row is looked up from member itself.
            var rowIndex = FindLastRowIndex(leafMember ?? member);
            if (rowIndex < 0) return LayoutCombinators.Zero<GridElement<PageRemainder<LayoutItem>>>();

            var row = tablix.Body.RowCollection[rowIndex];
            // Body cells without contents are dropped; header cells are kept as they are.
            cells = cells.Concat(row.Cells.Select(item => item.CellContents).Where(item => item != null));
            var height = ReportItemExtensions2.ToLayoutUnits(row.Height);
            // A cell that is the contents of one of the collected headers (matched by reference)
            // spans that header's SpanCount; any other cell spans its ColSpan. Each item goes
            // through wrapItem and is composed with width 0 and the body row's height.
            return
                GridLayoutHelper.GridRow2<PageRemainder<LayoutItem>>(
                    LazyListExtensions.ToLazyList(cells
                        .Select(cell => new
                        {
                            cell,
                            headerCell =
                                memberHeaders.FirstOrDefault(
                                    x =>
                                        (object)x.CellContents == (object)cell)
                        })
                        .Select(
                            b =>
                                new
                                {
                                    b,
                                    span = b.headerCell != null ? b.headerCell.SpanCount : b.cell.ColSpan
                                }).Select(b => new { b, reportItem = b.b.cell.ReportItem })
                        .Select(
                            b =>
                                new
                                {
                                    b,
                                    contentLayout =
                                        ItemLayouts.ComposeLayout(context.InCell(), wrapItem(b.reportItem), 0, height)
                                })
                        .Select(
                            x =>
                                GridLayoutHelper.InCell<PageRemainder<LayoutItem>>(x.b.reportItem, x.contentLayout, x.b.b.span,
                                    height, EmptyCell, false, false))),
                    EmptyCell,
                    null);
        }

        /// <summary>
        /// Expression items become text box proxies named "#" plus the id. The proxy keeps the
        /// template's width and height, takes its style only when withStyle is set, and is bound to
        /// the data scope for replicate index idx. Any other item is wrapped with its id in a
        /// TextBoxWrapper.
        /// </summary>
        private IReportItem WrapReplicatedItem(IReportItem template, int id, int idx, bool withStyle = true)
        {
            switch (template) {
                case ExpressionItem w:
                    // Data scope for the idx-th replicated row; see GetDataScope for how it is
                    // derived.
                    var dataScope = GetDataScope(idx);
                    // For example, id 3 produces the name "#3".
                    var name = string.Format("#{0}", id);
                    var proxy = new TextboxProxy(
                        new GrapeCity.QuaveRen.Rendering.Components.TextBox(
                            new GrapeCity.QuaveRen.ReportsCore.Rendering.Components.TextBoxProgram(w.Program.RenderingContext,
                                new GrapeCity.QuaveRen.PageReportModel.TextBox
                                {
                                    Name = name,
                                    Value = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.EmptyString,
                                    Left = GrapeCity.QuaveRen.PageReportModel.Length.Zero,
                                    Top = GrapeCity.QuaveRen.PageReportModel.Length.Zero,
                                    Width = w.ReportItemDefinition.Width,
                                    Height = w.ReportItemDefinition.Height,
                                    Style = withStyle ? w.ReportItemDefinition.Style : new GrapeCity.QuaveRen.PageReportModel.Style()
                                },
                                w.DataScope.DataContent, withStyle ? w.Program.Style : null
                            ), dataScope), dataScope);
                    // Background images are turned off for every proxy produced here.
                    proxy.DisableBackgroundImage();
                    return proxy;
                default:
                    return new TextBoxWrapper(id, template);
            }
        }

        /// <summary>
        /// Walks down through the last child at each level and returns the first non-negative
        /// MemberCellIndex found; the starting member's own index is never checked. For example,
        /// member → last child A (index -1) → A's last child B (index 3) gives 3. Reaching a member
        /// with no children gives -1.
        /// </summary>
        private int FindLastRowIndex(GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix.ITablixMember member)
        {
            {
                var x = member;
                while (x != null)
                {
                    {
                        var c = x.Children.LastOrDefault();
                        if (c != null)
                        {
                            var d = c;
                            if (d.MemberCellIndex >= 0)
                                return d.MemberCellIndex;
                        }
                    }
                    // The descent continues into the same last child whose index was just found to
                    // be negative.
                    x = x.Children.LastOrDefault();
                }
            }

            return -1;
        }

        /// <summary>
        /// Finds the base data scope used for replicated rows in the body row under the row
        /// hierarchy's collection member. Each early return leaves dataScopes unset.
        /// </summary>
        private void InitDataScopes()
        {
            var total = tablix.RowHierarchy.MemberCollection.Count;
            if (total <= 0)
                return;
            var tm = FindCollectionMember(tablix.RowHierarchy.MemberCollection);
            if (tm == null)
                return;
            int rowMemberId = FindLastRowIndex(tm);
            if (rowMemberId < 0) return;
            var res = cellMap.GetCells(rowMemberId);
            // Prefers the first cell whose expression item has a scope with at least one value.
            var cell =
                res.FirstOrDefault(x => x.ReportItem is ExpressionItem ritem &&
                                        (ritem.DataScope.Scope.Values.Length != 0));
            if (cell != null)
            {
                dataScopes =
                    new Dictionary<int, IDataScopeInternal>
                        {{-1, ((ExpressionItem) cell.ReportItem).DataScope}};
                return;
            }

            // Otherwise the first cell is used, but only when its item is an ExpressionItem; in
            // any other case the table stays empty.
            var first = res.FirstOrDefault().ReportItem as ExpressionItem;

            dataScopes = new Dictionary<int, IDataScopeInternal>();
            if (first == null)
                return;
            dataScopes.Add(-1, first.DataScope);
        }

        /// <summary>
        /// Memoised: ordinal n is derived from n - 1 by incrementing its row number, down to the
        /// base scope at -1. For example, with only -1 stored, asking for 1 first computes and
        /// stores 0 and then stores 1. The call recurses once per missing ordinal, which the upper
        /// bound keeps finite.
        /// </summary>
        private IDataScopeInternal GetDataScope(int ordinal)
        {
            // Only ordinals from -1 to 100000 are accepted.
            if (ordinal < -1)
                throw new ArgumentException("Row index beyond reasonable boundaries");
            if (ordinal > 100000)
                throw new ArgumentException("Row index beyond reasonable boundaries");
            if (dataScopes == null)
                InitDataScopes();
            IDataScopeInternal ds;
            if (dataScopes.TryGetValue(ordinal, out ds))
                return ds;
            ds = DataScope2.IncreaseRowNumber(GetDataScope(ordinal - 1));
            return dataScopes[ordinal] = ds;
        }

        /// <summary>
        /// Pairs stripes and break locations by position and sets the Before and After flags on
        /// each stripe object as it is enumerated.
        /// </summary>
        private LazyList<CanvasLayoutExtensions.Stripe<T>> ApplyColumnPageBreaks<T>(LazyList<CanvasLayoutExtensions.Stripe<T>> fillColumnData, LazyList<PageBreakLocation> columnPageBreaks)
        {
            return
                LazyListExtensions.Zip(fillColumnData, columnPageBreaks, (column, columnPageBreak) =>
                {
                    column.PageBreakBefore = IsBreakStart(columnPageBreak);
                    column.PageBreakAfter = IsBreakEnd(columnPageBreak);
                    return column;
                });
        }

        /// <summary>
        /// Yields one break location per visible leaf column, in leaf order. A hidden member skips
        /// its whole subtree, and a leaf yields the break of the member above it. The first and
        /// last columns of a group also absorb that group's own start and end. Example: G (Start)
        /// contains M (None), which contains leaves L1 and L2; M's leaves yield None, None, and G
        /// then turns L1 into Start, leaving L1 Start and L2 None.
        /// </summary>
        private static IEnumerable<PageBreakLocation> CollectColumnPageBreaks(IEnumerable<GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix.ITablixMember> memberCollection, PageBreakLocation parentPageBreak)
        {
            foreach (var tablixMember in memberCollection)
            {
                if (tablixMember.Hidden) continue;

                // A member with a body column index is a leaf column, whatever children it may
                // have.
                if (tablixMember.MemberCellIndex >= 0)
                {
                    yield return parentPageBreak;
                    continue;
                }

                var member = tablixMember;
                foreach (var b in GrapeCity.Enterprise.Data.DataEngine.Extensions.EnumerableExtensions.Select(
                    CollectColumnPageBreaks(member.Children, member.PageBreak),
                    (br, isFirst, isLast) =>
                    {
                        // With a single column, isFirst and isLast both hold, so it can take both
                        // the start and the end of the member.
                        if (isFirst)
                            br = ToPageBreakLocation(IsBreakStart(br) || IsBreakStart(member.PageBreak), IsBreakEnd(br));
                        if (isLast)
                            br = ToPageBreakLocation(IsBreakStart(br), IsBreakEnd(br) || IsBreakEnd(member.PageBreak));
                        return br;
                    }))
                    yield return b;
            }
        }

        /// <summary>
        /// Maps the pair of flags back to a location; Between is never produced.
        /// </summary>
        private static PageBreakLocation ToPageBreakLocation(bool parentPageBreakStart, bool parentPageBreakEnd)
        {
            if (!parentPageBreakStart && parentPageBreakEnd)
                return PageBreakLocation.End;
            if (parentPageBreakStart && parentPageBreakEnd)
                return PageBreakLocation.StartAndEnd;
            if (parentPageBreakStart && !parentPageBreakEnd)
                return PageBreakLocation.Start;
            return PageBreakLocation.None;
        }

        /// <summary>
        /// Between and None both count as neither a start nor an end here and in IsBreakEnd.
        /// </summary>
        private static bool IsBreakStart(PageBreakLocation br)
        {
            return br == PageBreakLocation.Start || br == PageBreakLocation.StartAndEnd;
        }

        private static bool IsBreakEnd(PageBreakLocation br)
        {
            return br == PageBreakLocation.End || br == PageBreakLocation.StartAndEnd;
        }

        /// <summary>
        /// Counts the visible leaf columns under the first GroupsBeforeRowHeaders children of the
        /// first column member; hidden status is checked on the leaves only. For example, with
        /// GroupsBeforeRowHeaders 2, children A with two visible leaves and B with one hidden and
        /// one visible leaf give 3. A missing or static first member gives 0.
        /// </summary>
        private static int CountGroupsBeforeRowHeaders(GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix.ITablix tablix)
        {
            {
                var x = tablix.ColumnHierarchy.MemberCollection.FirstOrDefault();
                // The loop runs at most once; it only stands in for the null and static checks.
                while (x != null)
                {
                    if (x.IsStatic)
                        break;

                    var gbrh = tablix.GroupsBeforeRowHeaders;

                    var result =
                        TablixExtensions.CollectLeafNodes<GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix.ITablixMember>(
                            x.Children.Take(gbrh), a => a.Children.Count == 0, a => a.Children, false)
                        .Count(b => !b.Hidden);

                    return result;
                }
            }

            return 0;
        }

        /// <summary>
        /// Builds the header rows: each corner row is joined with the column header cells of the
        /// same level, corner cells first. Every row is then paired with its height from
        /// cornerRowSizes, and all rows are laid out as one header element. The result is a
        /// one-element list, or null when there are no cells.
        /// </summary>
        private LazyList<PageRemainder<GridElement<PageRemainder<LayoutItem>>>> BuildColumnHeaderRows(GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix.ITablix tablix, GrapeCity.QuaveRen.Extensibility.Rendering.Components.IItemCollection<int> cornerRowSizes, GrapeCity.QuaveRen.Extensibility.Rendering.Components.IItemCollection<int> cornerColSizes)
        {
            var corner = BuildCornerCells(tablix.Corner, cornerRowSizes, cornerColSizes);
            var column = BuildColumnStripes(tablix.ColumnHierarchy.MemberCollection).CellsStripes;
            if (corner == null && column == null)
                return null;

            // When only one side exists it is used alone; otherwise rows are zipped pairwise,
            // corner cells before column cells.
            var cells = corner == null || column == null
                ? corner ?? column
                : LazyListExtensions.Zip(corner, column,
                    (cornerCells, columnCells) => LazyListExtensions.Concat(cornerCells, columnCells));

            // Row k gets cornerRowSizes[k] as its height.
            var rowStripes = cells.Head != null
                ? LazyListExtensions.Zip(cells, LazyListExtensions.ToLazyList(cornerRowSizes),
                    (rowCells, sz) => new CanvasLayoutExtensions.Stripe<PageRemainder<LayoutItem>>(rowCells, sz))
                : null;
            var cellsOptions = CanvasLayoutExtensions.GridCellsOptions.New<PageRemainder<LayoutItem>>(context, EmptyCell);

            // InHeader is told how many row header columns lead each row.
            return !LazyListExtensions.IsEmpty(rowStripes)
                ? LazyListExtensions.Cons(
                    CanvasLayoutExtensions.GridCells<PageRemainder<LayoutItem>, GridElement<PageRemainder<LayoutItem>>>(rowStripes,
                        cellsOptions,
                        (_, rows) =>
                            GridLayoutHelper.InHeader<LayoutItem>(rows,
                                cornerColSizes.Count)))
                : null;
        }

        /// <summary>
        /// Zero-size placeholder that is used wherever a cell has no layout; an item that is not an
        /// IReportItem is wrapped as null.
        /// </summary>
        private static PageRemainder<PageRemainder<LayoutItem>> EmptyCell(object item)
        {
            return
                LayoutCombinators.Empty<PageRemainder<SizedBox>>(
                    LayoutCombinators.Empty<SizedBox>(SizedBox.New(new ReportItemWrapper(item as IReportItem), 0, 0, GrapeCity.QuaveRen.Layout.Arrangement2.None)));
        }

        /// <summary>
        /// Returns one lazy list of cells per corner row. Each cell with contents is composed at
        /// the summed width and height of the corner sizes it spans. Every row below it within its
        /// row span gets a placeholder with no layout, a row span of 1 and the same report item.
        /// Without a corner, every row's list is null.
        /// </summary>
        private LazyList<LazyList<CanvasLayoutExtensions.Cell<PageRemainder<LayoutItem>>>> BuildCornerCells(GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix.ITablixCorner corner, GrapeCity.QuaveRen.Extensibility.Rendering.Components.IItemCollection<int> cornerRowSizes, GrapeCity.QuaveRen.Extensibility.Rendering.Components.IItemCollection<int> cornerColSizes)
        {
            var cornerCells = new LazyList<CanvasLayoutExtensions.Cell<PageRemainder<LayoutItem>>>[cornerRowSizes.Count];
            if (corner == null)
                return LazyListExtensions.ToLazyList(cornerCells);

            var cells = new CanvasLayoutExtensions.Cell<PageRemainder<LayoutItem>>[cornerRowSizes.Count][];
            for (var k = 0; k < cornerRowSizes.Count; k++)
                cells[k] = new CanvasLayoutExtensions.Cell<PageRemainder<LayoutItem>>[cornerColSizes.Count];
            for (var l = 0; l < cornerRowSizes.Count; l++)
            {
                var row = corner.RowCollection[l];
                var cellCollection = row.CellCollection;
                for (var n = 0; n < cornerColSizes.Count; n++)
                {
                    var content = cellCollection[n].CellContents;
                    if (content != null)
                    {
                        // Example: with cornerColSizes [100, 50], a cell at n = 0 with ColSpan 2
                        // is composed 150 units wide.
                        var headerWidth = SumSizes(cornerColSizes, n, content.ColSpan);
                        var headerHeight = SumSizes(cornerRowSizes, l, content.RowSpan);
                        var layout = ItemLayouts.ComposeLayout(this.context, content.ReportItem, headerWidth, headerHeight);
                        cells[l][n] = new CanvasLayoutExtensions.Cell<PageRemainder<LayoutItem>>(layout, content.ReportItem, content.ColSpan, content.RowSpan, GrapeCity.QuaveRen.Layout.Arrangement.Both, GrapeCity.QuaveRen.Layout.Arrangement.None, false);
                        // Placeholders are written into later rows, which that row's own content
                        // at the same column can overwrite when the loop reaches it.
                        for (var s = 1; s < content.RowSpan; s++)
                            cells[l + s][n] = new CanvasLayoutExtensions.Cell<PageRemainder<LayoutItem>>(null, content.ReportItem, content.ColSpan, 1, GrapeCity.QuaveRen.Layout.Arrangement.Both, GrapeCity.QuaveRen.Layout.Arrangement.None, false);
                    }
                }
            }

            // Each row keeps only its cells whose IsEmpty is false, in column order.
            for (var t = 0; t < cornerRowSizes.Count; t++)
                cornerCells[t] = LazyListExtensions.ToLazyList(cells[t].Where(cell => cell.IsEmpty == false));

            return LazyListExtensions.ToLazyList(cornerCells);
        }

        /// <summary>
        /// Sums count entries starting at startIndex; count 0 gives 0. Example: sizes [100, 50,
        /// 30], start 1, count 2 gives 80.
        /// </summary>
        private static int SumSizes(GrapeCity.QuaveRen.Extensibility.Rendering.Components.IItemCollection<int> sizes, int startIndex, int count)
        {
            int size = 0;

            {
                for (var j = 0; j < count; j++)
                    size = size + sizes[j + startIndex];
            }

            return size;
        }

        /// <summary>
        /// Lays out members lazily, one per list node, deriving each member's breaks from the
        /// collection's setting pb. Start and StartAndEnd break before every member, and Between
        /// breaks before all but the first. End breaks after every member, while StartAndEnd breaks
        /// after the last only. Example: three members with Between break before the second and the
        /// third.
        /// </summary>
        private LazyList<PageRemainder<GridElement<PageRemainder<LayoutItem>>>> LayoutMemberList(LazyList<GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix.ITablixMember> memberCollection, PageBreakLocation pb, bool first)
        {
            if (memberCollection == null)
                return null;

            // tail == null identifies the last member; the rest of the list is built only when it
            // is forced.
            var tail = memberCollection.Tail;
            return LazyListExtensions.Cons(
                LayoutRowMember(
                    memberCollection.Head,
                    pb == PageBreakLocation.Start ||
                    pb == PageBreakLocation.StartAndEnd ||
                    (pb == PageBreakLocation.Between && !first),
                    pb == PageBreakLocation.End ||
                    (pb == PageBreakLocation.StartAndEnd && tail == null)
                ),
                () => LayoutMemberList(tail, pb, false));
        }

        /// <summary>
        /// Builds the layout of one row member. A member with a body row index produces that row's
        /// cells, and any other member produces its children's layout. Its own header cell is then
        /// placed before that content, and NewSection, keep-together and page-break wrappers are
        /// applied. Returns null when there is nothing to show.
        /// </summary>
        private PageRemainder<GridElement<PageRemainder<LayoutItem>>> LayoutRowMember(GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix.ITablixMember rowMember, bool breakBefore, bool breakAfter)
        {
            var rowIndex = rowMember.MemberCellIndex;
            var canDoTablixRow = rowIndex >= 0;
            var extraTotalSpan = 0;
            IEnumerable<GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix.ITablixMember> leaf = null;
            // Every row member is registered with the document map, even one whose layout turns
            // out null.
            context.RegisterBookmark((GrapeCity.QuaveRen.Extensibility.Rendering.Components.IDocumentMapItem)rowMember);
            LazyList<PageRemainder<GridElement<PageRemainder<LayoutItem>>>> body;
            if (canDoTablixRow) //has data
            {
                var trow = tablix.Body.RowCollection[rowIndex];
                // Shrinking is allowed only when every cell with contents holds a text box that can shrink and
                // the tablix is not nested inside another cell.
                var canShrink = !context.InsideCell &&
                                trow.Cells.All(x => x.CellContents == null || x.CellContents.ReportItem is GrapeCity.QuaveRen.Extensibility.Rendering.Components.ITextBox textBox && textBox.CanShrink);
                // Each visible cell's width is the sum of the body column widths it spans,
                // starting at its ordinal; every cell gets the row's height.
                body =
                    LazyListExtensions.Select(
                        LazyListExtensions.Select(
                            LazyListExtensions.Select(
                                LazyListExtensions.Select(
                                    LazyListExtensions.ToLazyList(cellMap.GetCells(rowIndex)),
                                    cell =>
                                        new
                                        {
                                            cell,
                                            columnWidth = GridLayoutHelper.SumRange(columnWidths, cell.Ordinal, cell.Span)
                                        }),
                                y => new { y, rowHeight = ReportItemExtensions2.ToLayoutUnits(trow.Height) }),
                            z =>
                                new
                                {
                                    z,
                                    contentLayout =
                                        ItemLayouts.ComposeLayout(context.InCell(), z.y.cell.ReportItem, z.y.columnWidth, z.rowHeight)
                                }),
                        w =>
                            GridLayoutHelper.InCell<PageRemainder<LayoutItem>>(w.z.y.cell.ReportItem, w.contentLayout,
                                w.z.y.cell.Span,
                                w.z.rowHeight, EmptyCell,
                                false, canShrink));
            }
            else
            {
                PageRemainder<GridElement<PageRemainder<LayoutItem>>> content;
                // A member with no children contributes no content.
                if (!rowMember.Children.Any())
                    content = null;
                else if (rowMember.IsCollection)
                    content = FunctionalExtensions.IfNotNull(
                        LazyListExtensions.Where(
                            LayoutMemberList(
                                LazyListExtensions.ToLazyList(VisibilityFilters.VisibilityFilter<GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix.ITablixMember>(rowMember.Children, false)),
                                rowMember.PageBreak, true),
                            x => x != null),
                        m => LayoutCombinators.Stack<GridElement<PageRemainder<LayoutItem>>, GridElement<PageRemainder<LayoutItem>>>(m, GridLayoutHelper.MakeCol<PageRemainder<LayoutItem>>));
                else
                {
                    // A static member lays out its children as its own member list. A visible
                    // extra-total child also widens the header and supplies the leaves that
                    // measure its height.
                    content = LayoutRowMembers(rowMember.Children, false);
                    var extraTotal = VisibilityFilters.VisibilityFilter<GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix.ITablixMember>(rowMember.Children, false)
                        .FirstOrDefault(c => c.IsExtraTotal);
                    if (extraTotal != null)
                    {
                        extraTotalSpan = CountExtraTotalSpan(extraTotal);
                        // Below collections only the first visible child is followed, so the
                        // height counts one instance per level.
                        leaf = TablixExtensions.CollectLeafNodes<GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix.ITablixMember>(
                            new[] { extraTotal },
                            m => m.Children.Count == 0,
                            m => m.IsCollection
                                ? m.Children.Where(x => !x.Hidden).Take(1)
                                : m.Children.Where(x => !x.Hidden),
                            false);
                    }
                }

                // Null content gives an empty body.
                body = LazyListExtensions.ConsOrNil(content);
            }

            // Header cell for this member. Its height is the sum of the body row heights of its
            // first leaves, or of the extra total's leaves, and its width is the header's Size. It
            // spans SpanCount plus any extra-total span.
            var cornerBody =
                LazyListExtensions.Select(
                    LazyListExtensions.Select(
                        LazyListExtensions.Select(
                            LazyListExtensions.Select(
                                LazyListExtensions.Select(
                                    LazyListExtensions.ConsOrNil(rowMember.TablixHeader),
                                    h => new { h, c = h.CellContents }),
                                b => new
                                {
                                    b,
                                    firstLeafs = leaf ?? TablixExtensions.CollectLeafNodes<GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix.ITablixMember>(
                                        new[] { rowMember },
                                        m => m.Children.Count == 0 && !(m.MemberCellIndex < 0),
                                        m => m.IsCollection
                                            ? m.Children.Where(x => !x.Hidden).Take(1)
                                            : m.Children.Where(x => !x.Hidden),
                                        false)
                                }),
                            b => new
                            {
                                b,
                                height = b.firstLeafs.Select(
                                        l => ReportItemExtensions2.ToLayoutUnits(tablix.Body.RowCollection[l.MemberCellIndex].Height))
                                    .Sum()
                            }),
                        b => new
                        {
                            b,
                            clayout =
                                ItemLayouts.ComposeLayout(context.InCell(), b.b.b.c.ReportItem, ReportItemExtensions2.ToLayoutUnits(b.b.b.h.Size), b.height)
                        }),
                    e =>
                        GridLayoutHelper.InCell<PageRemainder<LayoutItem>>(
                            e.b.b.b.c.ReportItem,
                            e.clayout,
                            e.b.b.b.h.SpanCount + extraTotalSpan,
                            0, null, true, false));

            // With no header of its own but an extra-total span, an empty cell of that span keeps
            // the body aligned with the header columns; the extra-total member itself gets none.
            if (LazyListExtensions.IsEmpty(cornerBody) && extraTotalSpan > 0 && !rowMember.IsExtraTotal)
                cornerBody = LazyListExtensions.Cons(
                    GridLayoutHelper.InCell<PageRemainder<LayoutItem>>(null,
                        LayoutCombinators.Empty<PageRemainder<LayoutItem>>(LayoutCombinators.Empty<LayoutItem>(EmptyBox.Instance)),
                        extraTotalSpan, 0, null, true, false));

            // A leaf with a header is still laid out when its body is empty; any other member with
            // an empty body gives null.
            if (LazyListExtensions.IsEmpty(body) && (!canDoTablixRow || LazyListExtensions.IsEmpty(cornerBody)))
                return null;

            // A single body element without a header is used directly, with no extra grid row.
            var layout = LazyListExtensions.IsEmpty(cornerBody) && body.Tail == null
                ? body.Head
                : GridLayoutHelper.GridRow2<PageRemainder<LayoutItem>>(cornerBody | body, EmptyCell, null);

            // A NewSection member is wrapped in a column that carries the member itself.
            if (rowMember.NewSection)
                layout = LayoutCombinators.Stack<GridElement<PageRemainder<LayoutItem>>, GridElement<PageRemainder<LayoutItem>>>(
                    LazyListExtensions.Cons(layout),
                    (size, list) => GridLayoutHelper.MakeCol<PageRemainder<LayoutItem>>(size, list, rowMember));

            // Collections are returned unwrapped: their children already got breaks from
            // LayoutMemberList.
            if (rowMember.IsCollection || !(rowMember.KeepTogether | breakBefore | breakAfter))
                return layout;

            // The order matters: breaks wrap the kept-together layout.
            if (rowMember.KeepTogether)
                layout = ApplyKeepTogether(layout);
            if (breakBefore)
                layout = LayoutCombinators.PageBreakBefore(layout);
            if (breakAfter)
                layout = LayoutCombinators.PageBreakAfter(layout);
            return layout;
        }

        /// <summary>
        /// Flattens the member groups' layouts into one list and stacks it into a column, or
        /// returns null when there is nothing to stack.
        /// </summary>
        private PageRemainder<GridElement<PageRemainder<LayoutItem>>> LayoutRowMembers(IEnumerable<GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix.ITablixMember> rowMembers, bool isMainGroup = false)
        {
            var memberLayouts = LazyListExtensions.SelectMany(
                LazyListExtensions.ToLazyList(LayoutMemberGroups(rowMembers, isMainGroup)),
                t => t);
            return FunctionalExtensions.IfNotNull(
                memberLayouts,
                layouts => LayoutCombinators.Stack<GridElement<PageRemainder<LayoutItem>>, GridElement<PageRemainder<LayoutItem>>>(layouts, GridLayoutHelper.MakeCol<PageRemainder<LayoutItem>>));
        }

        /// <summary>
        /// Galley mode leaves the layout as it is; otherwise KeepTogether measures against the
        /// section height through each element's Body.
        /// </summary>
        private PageRemainder<GridElement<PageRemainder<LayoutItem>>> ApplyKeepTogether(PageRemainder<GridElement<PageRemainder<LayoutItem>>> layout)
        {
            return context.GalleyMode
                ? layout
                : LayoutCombinators.KeepTogether<GridElement<PageRemainder<LayoutItem>>, GridElement<PageRemainder<LayoutItem>>>(layout, context.SectionHeight, r => r.Body);
        }

        /// <summary>
        /// Splits members into groups: plain members, or headers, one collection and footers. A
        /// member kept with the following group is a header and one kept with the preceding group a
        /// footer. A group is flushed whenever the kind order breaks. Example: [M1, H, C, F, M2]
        /// gives Members [M1], then Header [H] with Collection C and Footer [F], then Members [M2].
        /// </summary>
        public static IEnumerable<MemberGroup> BreakIntoAdjacentGroups(IEnumerable<GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix.ITablixMember> children)
        {
            Dictionary<MemberKind, List<GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix.ITablixMember>> members = null;
            // Recreates every list, so yielded groups keep the lists they were given.
            System.Action reset = () => members = new[] { MemberKind.Quit, MemberKind.Member, MemberKind.Header, MemberKind.Footer, MemberKind.Collection }
                .ToDictionary(kind => kind, kind => new List<GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix.ITablixMember>());
            reset();
            var k = MemberKind.Member;
            foreach (var item in children.Concat(new GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix.ITablixMember[1])) //a small hack to flush leftover Members
            {
                MemberKind r;
                // The sentinel maps to Quit, the lowest kind, so it always meets the flush test
                // below.
                if (item == null)
                    r = MemberKind.Quit;
                else if (item.KeepWithGroup == GrapeCity.QuaveRen.Extensibility.Rendering.Components.KeepWithGroup.After)
                    r = MemberKind.Header;
                else if (item.KeepWithGroup == GrapeCity.QuaveRen.Extensibility.Rendering.Components.KeepWithGroup.Before)
                    r = MemberKind.Footer;
                else if (item.IsCollection)
                    r = MemberKind.Collection;
                else
                    r = MemberKind.Member;

                // Flush when the kind goes back down (such as a footer followed by a member), when
                // a run of plain members meets any other kind, or when two collections meet.
                if (r < k || (k == MemberKind.Member && r > MemberKind.Member) || (k == MemberKind.Collection && r == MemberKind.Collection))
                {
                    // Only the first collection is used; RepeatHeader and RepeatFooter hold when
                    // any header or footer has RepeatOnNewPage.
                    if (members[MemberKind.Collection].Count > 0)
                    {
                        var headers = members[MemberKind.Header];
                        var footers = members[MemberKind.Footer];
                        yield return new MemberGroup()
                        {
                            Header = headers,
                            RepeatHeader = headers.Any(c => c.RepeatOnNewPage),
                            Collection = members[MemberKind.Collection][0],
                            Footer = footers,
                            RepeatFooter = footers.Any(c => c.RepeatOnNewPage)
                        };
                    }
                    else if (members[MemberKind.Member].Count > 0)
                        yield return new MemberGroup()
                        {
                            Members = members[MemberKind.Member]
                        };
                    else
                    {
                        // A run without collection or members is traced as a warning, and its
                        // headers and footers become plain members.
                        Trace.TraceWarning("Incorrect members settings");
                        var flatMembers = new[] {MemberKind.Header, MemberKind.Footer}
                                            .SelectMany(kind => members[kind]).ToList();
                        yield return new MemberGroup {Members = flatMembers};
                    }

                    reset();
                }

                // The member that caused the flush starts the next run.
                members[r].Add(item);
                k = r;
            }
        }

        /// <summary>
        /// Builds the header stripes of the visible members and sums the leaf columns they cover.
        /// Empty input gives ColumnStripes.Empty, with null stripes and count 0.
        /// </summary>
        private ColumnStripes BuildColumnStripes(GrapeCity.QuaveRen.Extensibility.Rendering.Components.IItemCollection<GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix.ITablixMember> members)
        {
            if (members.Count == 0)
                return ColumnStripes.Empty;

            // Stripes are consed in front and reversed afterwards, so members keep their
            // left-to-right order.
            var stripesList = LazyListExtensions.Nil<LazyList<LazyList<CanvasLayoutExtensions.Cell<PageRemainder<LayoutItem>>>>>();
            var count = 0;
            foreach (var m in VisibilityFilters.VisibilityFilter<GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix.ITablixMember>(members, false))
            {
                var stripes = BuildMemberStripes(m);
                count += stripes.Count;
                if (stripes.CellsStripes != null)
                    stripesList = LazyListExtensions.Cons(stripes.CellsStripes, stripesList);
            }

            var cellsStripes = LazyListExtensions.IsEmpty(stripesList)
                ? null
                : MergeStripes(LazyListExtensions.Reverse(stripesList));
            return new ColumnStripes { Count = count, CellsStripes = cellsStripes };
        }

        /// <summary>
        /// Joins the members' header rows level by level: row k is the concatenation of every
        /// member's row k. Example: A [a1, a2] and B [b1, b2] give [a1+b1, a2+b2]. The recursion
        /// stops when the first member's rows run out.
        /// </summary>
        private LazyList<LazyList<CanvasLayoutExtensions.Cell<PageRemainder<LayoutItem>>>> MergeStripes(LazyList<LazyList<LazyList<CanvasLayoutExtensions.Cell<PageRemainder<LayoutItem>>>>> cellsStripesList)
        {
            if (cellsStripesList == null || cellsStripesList.Head == null)
                return null;

            return LazyListExtensions.ToLazyList(
                       LazyListExtensions.AsEnumerable(LazyListExtensions.Select(cellsStripesList, x => x.Head))
                           .SelectMany(x => LazyListExtensions.AsEnumerable(x)))
                   | MergeStripes(LazyListExtensions.Select(cellsStripesList, x => x.Tail));
        }

        /// <summary>
        /// Builds a column member's header rows above those of its children, and counts the leaf
        /// columns it covers.
        /// </summary>
        private ColumnStripes BuildMemberStripes(GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix.ITablixMember columnMember)
        {
            var childStripes = BuildColumnStripes(columnMember.Children);
            // A collection with no visible leaf columns contributes nothing.
            if (childStripes.Count == 0 && columnMember.IsCollection)
                return childStripes;

            // A member without children is one column; any other member covers as many columns as
            // its children.
            var count = columnMember.Children.Count == 0 ? 1 : childStripes.Count;
            var cellsStripes = childStripes.CellsStripes;
            context.RegisterBookmark((GrapeCity.QuaveRen.Extensibility.Rendering.Components.IDocumentMapItem)columnMember);
            // Each header cell becomes a one-cell row, so the header occupies SpanCount plus
            // extra-total rows.
            if (columnMember.TablixHeader != null && count != 0)
                cellsStripes = LazyListExtensions.Concat(
                    LazyListExtensions.ToLazyList(BuildHeaderCells(columnMember, count).Select(x => LazyListExtensions.Cons(x))),
                    cellsStripes);

            return new ColumnStripes { Count = count, CellsStripes = cellsStripes };
        }

        /// <summary>
        /// Yields the header cell followed by a placeholder for each further level it spans. Every
        /// cell spans occupiedCellsCount columns, while only the first one has a layout and spans
        /// all the levels.
        /// </summary>
        private IEnumerable<CanvasLayoutExtensions.Cell<PageRemainder<LayoutItem>>> BuildHeaderCells(GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix.ITablixMember columnMember, int occupiedCellsCount)
        {
            var extraTotalSpan = 0;
            IEnumerable<GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix.ITablixMember> leafs = null;
            var extraTotal = VisibilityFilters.VisibilityFilter<GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix.ITablixMember>(columnMember.Children, false)
                .FirstOrDefault(m => m.IsExtraTotal);
            if (extraTotal != null)
            {
                extraTotalSpan = CountExtraTotalSpan(extraTotal);
                leafs = TablixExtensions.CollectLeafNodes<GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix.ITablixMember>(
                    new[] { extraTotal },
                    m => m.Children.Count == 0,
                    m => m.IsCollection
                        ? m.Children.Where(x => !x.Hidden).Take(1)
                        : m.Children.Where(x => !x.Hidden),
                    false);
            }

            var header = columnMember.TablixHeader;
            // The width is the sum of the body column widths of the first leaves below the member,
            // or of the extra total's leaves.
            var width = (leafs ?? TablixExtensions.CollectLeafNodes<GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix.ITablixMember>(
                    new[] { columnMember },
                    m => m.Children.Count == 0 && !(m.MemberCellIndex < 0),
                    m => m.IsCollection
                        ? m.Children.Where(c => !c.Hidden).Take(1)
                        : m.Children.Where(c => !c.Hidden),
                    false))
                .Select(GetColumnWidth).Sum();
            var height = ReportItemExtensions2.ToLayoutUnits(header.Size);
            var layout = ItemLayouts.ComposeLayout(context, header.CellContents.ReportItem, width, height);
            // The column span is passed before the row span, as in BuildCornerCells.
            yield return new CanvasLayoutExtensions.Cell<PageRemainder<LayoutItem>>(layout, header.CellContents.ReportItem, occupiedCellsCount, header.SpanCount + extraTotalSpan, GrapeCity.QuaveRen.Layout.Arrangement.Both, GrapeCity.QuaveRen.Layout.Arrangement.None, false);

            for (var i = 1; i < header.SpanCount + extraTotalSpan; i++)
                yield return new CanvasLayoutExtensions.Cell<PageRemainder<LayoutItem>>(null, header.CellContents.ReportItem, occupiedCellsCount, 1, GrapeCity.QuaveRen.Layout.Arrangement.Both, GrapeCity.QuaveRen.Layout.Arrangement.None, false);
        }

        /// <summary>
        /// Walks the chain of first visible children and counts each level that is an extra total
        /// without a header and not zero-span. Example: E1 (no header), E2 (header), E3 (no header,
        /// zero-span) gives 1.
        /// </summary>
        private static int CountExtraTotalSpan(GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix.ITablixMember extraTotal)
        {
            var span = 0;
            var current = extraTotal;
            while (current != null)
            {
                if (current.TablixHeader == null && current.IsExtraTotal && !current.IsZeroSpan)
                    span++;
                current = VisibilityFilters.VisibilityFilter<GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix.ITablixMember>(current.Children, false).FirstOrDefault();
            }

            return span;
        }

        private bool HasCollection(GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix.ITablixMember m)
        {
            return FindCollection(m) != null;
        }

        /// <summary>
        /// MemberCellIndex must be a valid body column index here.
        /// </summary>
        private int GetColumnWidth(GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix.ITablixMember l)
        {
            return ReportItemExtensions2.ToLayoutUnits(tablix.Body.ColumnCollection[l.MemberCellIndex].Width);
        }

        /// <summary>
        /// Header rows of cells, together with the number of leaf columns they cover.
        /// </summary>
        private struct ColumnStripes
        {
            public LazyList<LazyList<CanvasLayoutExtensions.Cell<PageRemainder<LayoutItem>>>> CellsStripes;
            public int Count;
            /// <summary>
            /// Default value: null stripes and count 0.
            /// </summary>
            public static readonly ColumnStripes Empty;
        }

        /// <summary>
        /// Maps a body row onto its visible columns, so that cells and spans are measured only over
        /// columns that are shown.
        /// </summary>
        private sealed class TablixCellMap
        {
            private readonly GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix.ITablix tablix;
            /// <summary>
            /// Pairs of body cell index and hidden flag, in leaf order; the flag is true when the
            /// member or any of its ancestors is hidden.
            /// </summary>
            private readonly IList<KeyValuePair<int, bool>> columns = new List<KeyValuePair<int, bool>>();

            public TablixCellMap(GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix.ITablix tablix)
            {
                this.tablix = tablix;
                CollectColumns(tablix.ColumnHierarchy.MemberCollection, columns, false);
            }

            public IEnumerable<GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix.ITablixColumn> GetColumns()
            {
                // Only non-negative indexes are ever added, so the Key test keeps them all and the
                // hidden flag does the filtering.
                return columns.Where(i => i.Key > -1 && !i.Value).Select(GetColumn);
            }

            /// <summary>
            /// Yields the row's cells over visible columns, with each span reduced by the hidden
            /// columns it covers and each ordinal counting visible columns only. A visible column
            /// without contents that follows a hidden one can show a cell starting in a hidden
            /// column. Example: c0 hidden with ColSpan 2, c1 visible and empty gives one cell at
            /// ordinal 0 with span 1.
            /// </summary>
            public IEnumerable<VisibleCell> GetCells(int rowMemberId)
            {
                var row = tablix.Body.RowCollection[rowMemberId];
                var ordinal = 0;
                for (var i = 0; i < columns.Count; i++)
                {
                    var column = columns[i];
                    if (column.Value)
                        continue;

                    // The column's cell index selects the cell in the row.
                    var contents = row.Cells[column.Key].CellContents;
                    if (contents != null)
                    {
                        yield return new VisibleCell
                        {
                            ReportItem = contents.ReportItem,
                            Span = contents.ColSpan - EnumerableExtensions2.Range(columns, i, contents.ColSpan).Count(x => x.Value),
                            Ordinal = ordinal
                        };
                    }
                    else if (i > 0 && columns[i - 1].Value)
                    {
                        // Looks back to the nearest column with contents and stops there, whether
                        // or not that cell reaches this column.
                        for (var n = i - 1; n >= 0; n--)
                        {
                            var spanning = row.Cells[columns[n].Key].CellContents;
                            if (spanning == null)
                                continue;

                            // The cell is shown here only when it starts in a hidden column and
                            // reaches column i.
                            if (spanning.ColSpan > i - n && spanning.ReportItem != null && columns[n].Value)
                                yield return new VisibleCell
                                {
                                    ReportItem = spanning.ReportItem,
                                    Span = spanning.ColSpan - EnumerableExtensions2.Range(columns, n, spanning.ColSpan).Count(x => x.Value),
                                    Ordinal = ordinal
                                };
                            break;
                        }
                    }

                    // The ordinal advances for every visible column, with or without a cell.
                    ordinal++;
                }
            }

            /// <summary>
            /// The hidden flag is inherited down the tree, so a hidden member hides all of its
            /// columns.
            /// </summary>
            private static void CollectColumns(IEnumerable<GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix.ITablixMember> members, ICollection<KeyValuePair<int, bool>> map, bool hiddenHierarchy)
            {
                if (members == null)
                    return;

                foreach (var member in members)
                    CollectColumn(member, map, hiddenHierarchy || member.Hidden);
            }

            /// <summary>
            /// Children are recorded before the member's own index.
            /// </summary>
            private static void CollectColumn(GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix.ITablixMember member, ICollection<KeyValuePair<int, bool>> map, bool hiddenHierarchy)
            {
                CollectColumns(member.Children, map, hiddenHierarchy);
                if (member.MemberCellIndex >= 0)
                    map.Add(new KeyValuePair<int, bool>(member.MemberCellIndex, hiddenHierarchy));
            }

            private GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix.ITablixColumn GetColumn(KeyValuePair<int, bool> i)
            {
                return tablix.Body.ColumnCollection[i.Key];
            }

            /// <summary>
            /// A cell as placed over visible columns: Ordinal is its first visible column and Span
            /// the visible columns it covers.
            /// </summary>
            public class VisibleCell
            {
                public IReportItem ReportItem;
                public int Ordinal;
                public int Span;
            }
        }

        /// <summary>
        /// The numeric order encodes the expected order within a group; Quit sorts lowest so that
        /// it forces the final flush.
        /// </summary>
        private enum MemberKind
        {
            Quit = -1,
            Member = 0,
            Header = 1,
            Collection = 2,
            Footer = 3
        }

        /// <summary>
        /// Either Members is set, or Header, Collection and Footer are set with their repeat flags.
        /// </summary>
        internal struct MemberGroup
        {
            public IList<GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix.ITablixMember> Members;
            public IList<GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix.ITablixMember> Header;
            public bool RepeatHeader;
            public bool RepeatFooter;
            public GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix.ITablixMember Collection;

            public IList<GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix.ITablixMember> Footer;
        }
    }
}
