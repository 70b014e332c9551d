/*
 * Builds an output worksheet from a template sheet by turning a section's report node tree into
 * TemplateNode2/LayoutNode2 nodes and filling them into a target sheet. The constructor builds and
 * expands the tree and records per-row and per-column size tables from the template. Recalculate
 * then walks the tree, writing values, styles, merges, formulas, pictures, shapes and form
 * controls while collecting output regions into the shared dictionaries. It then deletes marked
 * rows, columns and shapes, and copies sparklines, conditional formats, validations and page
 * breaks into those regions. Attach runs later and re-points the series of every chart that the
 * fill copied.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace GrapeCity.Documents.Excel.Template
{
    /// <summary>
    /// Keeps state across one build. The region dictionaries, fixedRows/fixedColumns, tableNodes
    /// and chartShapes are filled during Recalculate and read by its final copy steps or by Attach.
    /// Attach only finds charts after Recalculate has copied them.
    /// </summary>
    internal class SheetTemplateBuilder : IChangeItem
    {
        /// <summary>
        /// Maps each node whose report node IsSelected to the output areas it filled.
        /// ApplyNodeRegions turns the bounds of each entry into row and column breaks.
        /// </summary>
        private Dictionary<TemplateNode2, IntervalList> nodeRegions = new Dictionary<TemplateNode2, IntervalList>();
        /// <summary>
        /// Maps each report node flagged IsEmpty to the single output cells it produced.
        /// CopyConditionalFormats copies a template rule onto these cells when the rule's range
        /// holds the node's template start cell.
        /// </summary>
        private Dictionary<ReportNode, IntervalList> conditionalFormatRegions = new Dictionary<ReportNode, IntervalList>();
        /// <summary>
        /// Maps each report node flagged IsVisible to its one-cell output locations.
        /// CopyDataValidations uses it the same way the conditional-format map is used.
        /// </summary>
        private Dictionary<ReportNode, IntervalList> validationRegions = new Dictionary<ReportNode, IntervalList>();
        /// <summary>
        /// Maps each report node flagged IsPrinted to its one-cell output locations. CopySparklines
        /// replicates matching sparkline items over the bounds of each entry.
        /// </summary>
        private Dictionary<ReportNode, IntervalList> sparklineRegions = new Dictionary<ReportNode, IntervalList>();
        /// <summary>
        /// ExpandFunctionArguments compares against these names in lower case. For these functions
        /// it splices expanded ranges straight into the argument list instead of building a union.
        /// For example, SUM over a reference that expands to three regions becomes SUM(r1, r2, r3).
        /// </summary>
        private static readonly string[] AggregateFunctions = new string[] { "sum", "count", "average", "max", "min", "product", "stddev", "stddevp", "var", "varp" };
        private Worksheet4 templateSheet;
        private TemplateNode2 rootNode;
        /// <summary>
        /// Keyed by a report node's Description. Item1 holds every template node filled from that
        /// description, and Item2 holds each distinct report node once. CollectTableNodes fills it
        /// and CopyTables reads it.
        /// </summary>
        private Dictionary<string, Tuple<List<TemplateNode2>, UniqueList<ReportNode>>> tableNodes = new Dictionary<string, Tuple<List<TemplateNode2>, UniqueList<ReportNode>>>();
        /// <summary>
        /// Filled by CopyShapes with the charts copied for a node, and read by Attach.
        /// Dictionary.Add rejects a repeated key, so a node may record charts only once.
        /// </summary>
        private Dictionary<TemplateNode2, List<GrapeCity.Documents.Excel.Drawing.ChartShape>> chartShapes = new Dictionary<TemplateNode2, List<GrapeCity.Documents.Excel.Drawing.ChartShape>>();
        /// <summary>
        /// Keys are 1x1 template cells at a report node's StartRow/StartColumn. FillNode only fills
        /// in keys that already exist with a null value, so the first node filled from that cell
        /// wins. CopyConditionalFormats reads it to re-point single-reference rule formulas.
        /// </summary>
        public Dictionary<CellRange4, TemplateNode2> cellNodeMap = new Dictionary<CellRange4, TemplateNode2>();
        private TemplateOptions options;
        private string path, label;
        /// <summary>
        /// Rows and columns whose size was set raw are pinned here by ApplyLineStyle or
        /// CopyLineSizes. After that, neither method changes their size again, so the first node to
        /// pin a line decides its size.
        /// </summary>
        private RangeSet fixedRows = new RangeSet(), fixedColumns = new RangeSet();

        public TemplateOptions SheetContext
        {
            get => options;
            set => options = value;
        }
        public string Path
        {
            get => path;
            set => path = value;
        }
        public string Label
        {
            get => label;
            set => label = value;
        }
        public Worksheet4 Scope => templateSheet;
        public TemplateNode2 RootNode => rootNode;

        /// <summary>
        /// Expects a.Node to be a PageNode whose Note is the template sheet. The tree is built and
        /// then expanded right away, so the size tables and node positions are ready before
        /// Recalculate is called.
        /// </summary>
        public SheetTemplateBuilder(ResultNode a)
        {
            templateSheet = ((PageNode)a.Node).Note;
            var usedRange = templateSheet.GetUsedRange(UsedRangeType.Data | UsedRangeType.Merge, null, UsedRangeOptions.Default);
            // Joined to RunList's own members, from this line's use: the span copy is taken as
            // ranges and cut to the used range (as Excel.13.cs cuts its CloneSpans copy to the
            // area). It works on a copy and the result is not kept, so nothing else changes here.
            ((RangeFormatStore)templateSheet.CellValues).CloneSpans().ToRanges().KeepOnly(usedRange);
            // Turns the report node tree into the template tree. BuildNodeTree returns the
            // TemplateNode2 made for a.Node itself.
            rootNode = BuildNodeTree(a.Node);
            // Starts the root with empty shift lists and fresh size tables bound to the template
            // sheet. Node expansion below reads these.
            rootNode.ColumnShifts = new List<IndexSpan>();
            rootNode.RowShifts = new List<IndexSpan>();
            rootNode.Section = a;
            rootNode.ColumnSizes = new SizeTable(templateSheet, true);
            rootNode.RowSizes = new SizeTable(templateSheet, false);
            var usedRange2 = templateSheet.GetUsedRange(UsedRangeType.Data | UsedRangeType.Chart | UsedRangeType.Merge | UsedRangeType.Picture | UsedRangeType.Shape, null, UsedRangeOptions.Default);
            // The tables cover at least the node's own bounds even when the used range is smaller.
            // For example, a used range ending at row 10 and node bounds ending at row 14 give 14
            // entries.
            var rowNum = Math.Max(usedRange2.EndRow, a.Node.Bounds.EndRow);
            var columnNum = Math.Max(usedRange2.EndColumn, a.Node.Bounds.EndColumn);
            // ColumnSizes gets one entry per row index, holding that row's height from
            // SumRowHeights. GetRowsExtent and GetRowCount read it back.
            for (int i = 0; i < rowNum; i++)
            {
                rootNode.ColumnSizes.Add(i, templateSheet.SumRowHeights(i, 1, true));
            }
            // RowSizes gets one entry per column index, holding the value GetRowsHeight returns
            // for a one-wide span at that index in Pdf units. The GetColumns* accessors read it
            // back.
            for (int i = 0; i < columnNum; i++)
            {
                rootNode.RowSizes.Add(i, templateSheet.GetRowsHeight(ExportFormat.Pdf, i, 1, true));
            }
            // Breadth-first expansion. Each node's Expand may enqueue further nodes, and the loop
            // runs until nothing is pending.
            var queue = new PendingQueue();
            queue.Enqueue(rootNode);
            while (queue.Count > 0)
            {
                var node = queue.Dequeue();
                node.Expand(queue);
            }
            // Uses the section value's text for both Path and Label when it has one. Otherwise it
            // uses the node's Source converted with Convert.ToString.
            if (a.Value != null && a.Value.Value != null)
            {
                Path = a.Value.Value.ToString();
                Label = Path;
            }
            else
            {
                var rootUrl = Convert.ToString(a.Node.Source);
                Path = rootUrl;
                Label = rootUrl;
            }
        }

        /// <summary>
        /// The row-axis queries all read ColumnSizes, which the constructor filled with one row
        /// height per row index.
        /// </summary>
        public double GetRowsExtent() => rootNode.ColumnSizes.GetTotalSize();

        public double GetRowsExtentRange(int a, int b) => rootNode.ColumnSizes.GetRangeSize(a, b);

        public int GetRowCount() => rootNode.ColumnSizes.Count;

        /// <summary>
        /// The column-axis queries all read RowSizes, which holds one entry per column index.
        /// </summary>
        public double GetColumnsExtent() => rootNode.RowSizes.GetTotalSize();

        public double GetColumnsExtentRange(int a, int b) => rootNode.RowSizes.GetRangeSize(a, b);

        public int GetColumnCount() => rootNode.RowSizes.Count;

        /// <summary>
        /// Order matters. Table groups are collected and tables are copied first. The main fill
        /// then records regions, deferred overwrite links and rows, columns and regions to delete.
        /// Overwrite links are filled after the whole tree, shapes are deleted before their rows
        /// and columns shift, and only then do the region-based copies run. Cancellation through f
        /// is checked per node inside FillNode.
        /// </summary>
        public void Recalculate(Worksheet4 a, bool b, bool c, SelectionTarget d, bool e, CancellationToken f)
        {
            var overwriteLinks = new List<LayoutNode2>();
            var deletedRows = new RangeSet();
            var deletedColumns = new RangeSet();
            var deletedRegions = new IntervalList();
            // tableNodes must be complete before CopyTables runs, because CopyTables groups nodes
            // by description across the whole tree.
            foreach (var j in rootNode.ChildNodes)
                CollectTableNodes(j);
            CopyTables(a);
            foreach (var k in rootNode.ChildNodes)
                FillNode(k, a, overwriteLinks, deletedRows, deletedColumns, deletedRegions, c, f, e);
            // These links were set aside during FillNode, so their values and styles land after,
            // and over, the regular fill.
            foreach (var l in overwriteLinks)
                FillOverwriteLink(l, a);
            // Shapes are matched by their anchor cells, so this has to run while the row and
            // column indexes still match the deletion sets.
            DeleteMarkedShapes(a, deletedRows, deletedColumns, deletedRegions);
            // Deletes from the last span back to the first, so that removing a span never shifts
            // one still to be deleted. For spans at rows 3-4 and row 10, deleting 3-4 first would
            // move row 10 to row 8.
            for (int m = deletedRows.Count - 1; m >= 0; m--)
            {
                var span = deletedRows.SegmentArray[m];
                a.DeleteRows(span.Start, span.Length, false);
            }
            for (int n = deletedColumns.Count - 1; n >= 0; n--)
            {
                var span2 = deletedColumns.SegmentArray[n];
                a.AdjustLayoutAt(span2.Start, span2.Length, false);
            }
            // These copies depend on regions recorded during FillNode and run after the deletions.
            // When e is false, no sparklines, conditional formats, validations or breaks reach the
            // output.
            if (e)
            {
                CopySparklines(a);
                CopyConditionalFormats(a);
                CopyDataValidations(a);
                ApplyNodeRegions(a);
            }
        }

        /// <summary>
        /// A shape is removed when its From cell falls in a deleted row (b), a deleted column (c)
        /// or a deleted region (d). If all three are empty, nothing is scanned.
        /// </summary>
        public void DeleteMarkedShapes(Worksheet4 a, RangeSet b, RangeSet c, IntervalList d)
        {
            if (c.Count == 0 && b.Count == 0 && d.IsEmpty)
                return;
            var shapes = a.Shapes as GrapeCity.Documents.Excel.Drawing.ShapeCollection2;
            var list = new List<GrapeCity.Documents.Excel.Drawing.ShapeBase>();
            // Shapes are collected first and deleted afterwards, so the collection is not changed
            // while it is being enumerated.
            foreach (GrapeCity.Documents.Excel.Drawing.ShapeBase shape in shapes)
            {
                var column = shape.FromColumnIndex;
                var row = shape.FromRowIndex;
                if (b.Contains(row) || c.Contains(column) || d.ContainsAt(row, column))
                    list.Add(shape);
            }
            foreach (var j in list)
                j.Delete(true);
        }

        /// <summary>
        /// Rewrites series references for every chart recorded by CopyShapes. It has no effect
        /// before Recalculate has copied charts.
        /// </summary>
        public void Attach(Worksheet4 a)
        {
            foreach (var j in chartShapes) {
                var node = j.Key;
                foreach (var chart in j.Value)
                    UpdateChartSeries(a, node, chart);
            }
        }

        /// <summary>
        /// For each description group, this finds the output tables at the bounds of the related
        /// cells and copies the template table of the same name onto them: name, style,
        /// header/total settings, formats, flags and column names.
        /// </summary>
        private void CopyTables(Worksheet4 a)
        {
            if (tableNodes.Count == 0)
                return;
            foreach (var i in tableNodes) {
                var tuple = i.Value;
                if (tuple != null && tuple.Item1 != null && tuple.Item2 != null) {
                    var hashSet = new HashSet<CellRange4>();
                    foreach (var node in tuple.Item1) {
                        // Compares by reference. Only nodes built from the group's first report
                        // node give a bounds.
                        if ((object)node.Changes == tuple.Item2.First()) {
                            // Starts the related-cell search from the left neighbour if there is
                            // one, otherwise from the right neighbour, otherwise from the node
                            // itself.
                            var list = ReportPaginator.GetRelatedCells((node.LeftNeighbor == null ? node.RightNeighbor == null ? node : node.RightNeighbor : node.LeftNeighbor), Enumerable.ToList<ReportNode>(tuple.Item2));
                            // The HashSet keeps each distinct output bounds once, so a table
                            // reached by several nodes is updated once.
                            hashSet.Add(GetBounds(list, a));
                        }
                    }
                    foreach (var j in hashSet) {
                        var table = ((GrapeCity.Documents.Excel.Core.Table.TableManager)a.Tables).GetTable(j);
                        var source = ((GrapeCity.Documents.Excel.Core.Table.TableManager)templateSheet.Tables).Tables[i.Key];
                        // The template name is only applied when the workbook's calculation engine
                        // does not already hold it; otherwise the output table keeps its own name.
                        if (!a.Workbook.CalculationEngine.Workbook.Contains(source.Name))
                            table.Name = source.Name;
                        table.SortState = source.SortState.Clone();
                        table.needsRefresh = source.needsRefresh;
                        table.Locked = source.Locked;
                        table.allowResize = source.allowResize;
                        table.allowSort = source.allowSort;
                        table.TableStyle = source.TableStyle;
                        table.Description = source.Description;
                        table.TableKind = source.TableKind;
                        table.IsVisible = source.IsVisible;
                        table.LastIndex = source.LastIndex;
                        table.IsPivotSourced = source.IsPivotSourced;
                        table.Caption = source.Comment;
                        table.headerRowCount = source.headerRowCount;
                        table.HasHeaderRow = source.HasHeaderRow;
                        table.totalsChanged = source.totalsChanged;
                        table.totalsRowCount = source.totalsRowCount;
                        table.borderStyleIndex = source.borderStyleIndex;
                        table.TotalRowOffset = source.TotalRowOffset;
                        table.totalsBorderIndex = source.totalsBorderIndex;
                        table.RowSize = source.RowSize;
                        table.HeaderFormat = source.HeaderFormat;
                        table.TotalFormat = source.TotalFormat;
                        table.RowFormat = source.RowFormat;
                        table.HeaderOffset = source.HeaderOffset;
                        table.ColumnOffset = source.ColumnOffset;
                        table.RowFormat = source.RowFormat;
                        table.IsHidden = source.IsHidden;
                        table.IsProtected = source.IsProtected;
                        table.ShowRowStripes = source.ShowRowStripes;
                        // Column names are copied by position up to the smaller of the two column
                        // counts. Extra template columns are ignored.
                        if (source.Columns != null) {
                            for (int k = 0; k < source.Columns.Count; k++) {
                                if (table.Columns != null && k < table.Columns.Count)
                                    table.Columns[k].SetName(source.Columns[k].Name);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For each template rule, the output cells of every IsEmpty report node whose template
        /// start cell lies in the rule's range are unioned. A clone of the rule is then placed on
        /// that union.
        /// </summary>
        private void CopyConditionalFormats(Worksheet4 a)
        {
            if (conditionalFormatRegions.Count == 0)
                return;
            foreach (ConditionalFormatRule2 rule in (templateSheet.ConditionalFormats as SheetConditionalFormats).EnumerateRules()) {
                var regions = new IntervalList();
                foreach (var kvp in conditionalFormatRegions) {
                    if (rule.Range.ContainsAt(kvp.Key.StartRow, kvp.Key.StartColumn))
                        regions.UnionWith(kvp.Value.Clone());
                }
                if (!regions.IsEmpty) {
                    var copy = rule.Clone4();
                    copy.Bounds = regions;
                    // A cell-value rule with one formula that holds exactly one reference is
                    // re-pointed, so the reference follows the node that was filled from the
                    // referenced template cell.
                    if (copy is CellValueRule valueRule && valueRule.Formulas != null && valueRule.Formulas.Count == 1) {
                        var body = valueRule.Formulas[0].GetFormulaValue(a) as FormulaBody;
                        if (body != null && body.RefNodes != null && body.RefNodes.Count() == 1) {
                            var reference = body.RefNodes.First();
                            var k = rule.Range.Bounds;
                            // Turns the reference into an absolute template cell. Relative parts
                            // are added to the origin of the rule's range. For example, a relative
                            // row 1 in a rule starting at row 4 gives template row 5.
                            var num = reference.IsRowRelative ? reference.Row + k.Row : reference.Row;
                            var num2 = reference.IsColumnRelative ? reference.Column + k.Column : reference.Column;
                            // The node mapped to that template cell gives the output position.
                            // Node Left is the row and Top is the column.
                            if (cellNodeMap.TryGetValue(new CellRange4(num, num2, 1, 1), out var node) && node != null) {
                                var k2 = regions.Bounds;
                                // Makes relative parts relative again, this time to the origin of
                                // the copied region. For example, node row 20 with a region
                                // starting at row 18 gives 2, and absolute parts take the node
                                // position as is.
                                reference.Row = reference.IsRowRelative ? (node.Left - k2.Row) : node.Left;
                                reference.Column = reference.IsColumnRelative ? (node.Top - k2.Column) : node.Top;
                                var f = reference.ToAbsoluteAddress(k2.Row, k2.Column, null);
                                valueRule.Formulas.Clear();
                                // The rewritten reference replaces all of the rule's formulas as a
                                // single "=" formula anchored at the region's origin.
                                valueRule.Formulas.Add(new ValidationCell((object)("=" + f), k2.Row, k2.Column, a.Workbook.Culture, ValidationType.Custom));
                            }
                        }
                    }
                    (a.ConditionalFormats as SheetConditionalFormats).Rules.Add(copy);
                }
            }
        }

        /// <summary>
        /// Each template group is copied without its items. A template item is then cloned into
        /// every cell of the bounds of each IsPrinted node whose template start cell lies in the
        /// item's location. The group is added even when no clone was made.
        /// </summary>
        private void CopySparklines(Worksheet4 a)
        {
            if (sparklineRegions.Count == 0)
                return;
            foreach (SparklineGroup2 group in (templateSheet.Sparklines as SparklineCollection).Groups) {
                var copy = group.Copy((SparklineCollection)a.Sparklines);
                copy.Items.Clear();
                foreach (SparklineItem item in group.Items) {
                    var location = new IntervalList();
                    location.AddRegion(item.Location);
                    foreach (var kvp in sparklineRegions) {
                        if (location.ContainsAt(kvp.Key.StartRow, kvp.Key.StartColumn)) {
                            var area = kvp.Value.Bounds;
                            // One clone per cell of the region's bounding box. Bounds of 3 rows by
                            // 1 column give three sparklines.
                            for (int j = 0; j < area.RowCount; j++) {
                                for (int k2 = 0; k2 < area.ColumnCount; k2++) {
                                    var clone = item.Clone(null);
                                    clone.Location = new CellRange4(area.Row + j, area.Column + k2, 1, 1);
                                    var reference = clone.DataRange;
                                    // The data bounds come from the EmptyBounds of the node's
                                    // siblings, which FillNode grows to cover each output area.
                                    // The first sibling's bounds are taken as they are, and later
                                    // ones only widen them when they are non-empty.
                                    var bounds = new CellRange4(0, 0, 0, 0);
                                    if (kvp.Key.Siblings.Count > 0) {
                                        bounds = kvp.Key.Siblings[0].EmptyBounds;
                                        for (int k3 = 1; k3 < kvp.Key.Siblings.Count; k3++) {
                                            if (!kvp.Key.Siblings[k3].EmptyBounds.IsEmpty)
                                                bounds.ExpandToInclude(kvp.Key.Siblings[k3].EmptyBounds);
                                        }
                                    }
                                    if (!bounds.IsEmpty) {
                                        // A one-row data range keeps its rows and is stretched
                                        // over the bounds' columns. Relative columns become
                                        // offsets from the clone's cell. For bounds at columns
                                        // 2..6 and a clone at column 8, this gives Column -6 and
                                        // LastColumn -2.
                                        if (reference.RowCount == 1) {
                                            var flags = ReferenceFlags.Row | ReferenceFlags.Column | ReferenceFlags.Range;
                                            if ((reference.Flags & ReferenceFlags.RowIsRelative) == ReferenceFlags.RowIsRelative) {
                                                flags |= ReferenceFlags.RowIsRelative;
                                                flags |= ReferenceFlags.LastRowIsRelative;
                                            }
                                            if ((reference.Flags & ReferenceFlags.ColumnIsRelative) == ReferenceFlags.ColumnIsRelative) {
                                                reference.Column = bounds.Column - clone.Location.Column;
                                                flags |= ReferenceFlags.ColumnIsRelative;
                                                reference.LastColumn = bounds.EndColumn - 1 - (clone.Location.EndColumn - 1);
                                                flags |= ReferenceFlags.LastColumnIsRelative;
                                            }
                                            else {
                                                reference.Column = bounds.Column;
                                                reference.LastColumn = bounds.EndColumn - 1;
                                            }
                                            reference.Flags = flags;
                                        }
                                        else if (reference.ColumnCount == 1) {
                                            var flags2 = ReferenceFlags.Row | ReferenceFlags.Column | ReferenceFlags.Range;
                                            if ((reference.Flags & ReferenceFlags.RowIsRelative) == ReferenceFlags.RowIsRelative) {
                                                reference.Row = bounds.Row - clone.Location.Row;
                                                flags2 |= ReferenceFlags.RowIsRelative;
                                                reference.LastRow = bounds.EndRow - 1 - (clone.Location.EndRow - 1);
                                                flags2 |= ReferenceFlags.LastRowIsRelative;
                                            }
                                            else {
                                                reference.Row = bounds.Row;
                                                reference.LastRow = bounds.EndRow - 1;
                                            }
                                            if ((reference.Flags & ReferenceFlags.ColumnIsRelative) == ReferenceFlags.ColumnIsRelative) {
                                                flags2 |= ReferenceFlags.ColumnIsRelative;
                                                flags2 |= ReferenceFlags.LastColumnIsRelative;
                                            }
                                            reference.Flags = flags2;
                                        }
                                    }
                                    // The edited reference is written back to the clone before the
                                    // clone joins the copied group.
                                    clone.DataRange = reference;
                                    copy.Items.Add(clone);
                                }
                            }
                        }
                    }
                }
                (a.Sparklines as SparklineCollection).Groups.Add(copy);
            }
        }

        /// <summary>
        /// For each selected node's bounds, adds a row break at EndRow unless the bounds start at
        /// row 0, and a column break at EndColumn unless they start at column 0.
        /// </summary>
        private void ApplyNodeRegions(Worksheet4 a)
        {
            if (nodeRegions.Count == 0)
                return;
            foreach (var i in nodeRegions) {
                var k = i.Value.Bounds;
                if (k.Row != 0)
                    a.AddRowBreak(k.EndRow, k.EndColumn);
                if (k.Column != 0)
                    a.AddColumnBreak(k.EndColumn, k.EndRow);
            }
        }

        /// <summary>
        /// Same matching as CopyConditionalFormats. A template validation whose ranges hold an
        /// IsVisible node's start cell is cloned with its range replaced by the union of that
        /// node's output cells. Formulas are not re-pointed.
        /// </summary>
        private void CopyDataValidations(Worksheet4 a)
        {
            if (validationRegions.Count == 0)
                return;
            foreach (DataValidation3 validation in (templateSheet.Shapes2 as ValidationCollection).Rules) {
                var regions = new IntervalList();
                var ranges = validation.Range2.ToSet();
                foreach (var kvp in validationRegions) {
                    if (ranges.ContainsAt(kvp.Key.StartRow, kvp.Key.StartColumn))
                        regions.UnionWith(kvp.Value.Clone());
                }
                if (!regions.IsEmpty) {
                    var copy = validation.Clone();
                    copy.Range2 = new GrapeCity.Documents.Excel.RangeList(regions.EnumerateRegions());
                    ((ValidationCollection)a.Shapes2).Rules.Add(copy);
                }
            }
        }

        /// <summary>
        /// Mirrors FillNode's branching so that tables are grouped over the same nodes the fill
        /// will visit. Overwrite links are skipped here too, which keeps their nodes out of
        /// tableNodes.
        /// </summary>
        private void CollectTableNodes(TemplateNode2 a)
        {
            if (a.Changes.HasContent) {
                foreach (var k in a.ChildNodes)
                    CollectTableNodes(k);
            }
            else if (a.Changes.Header == FillMode.Container) {
                foreach (var j in a.Links) {
                    if (j.Key.Header != FillMode.Overwrite) {
                        foreach (var l in j.Value.SelectMany((LayoutNode2 i) => i.Children))
                            CollectTableNodes(l);
                    }
                }
            }
            else {
                if (a.Changes.Description != null) {
                    // A group is created on first sight of a description. Item1 keeps every node,
                    // while TryAdd keeps each report node only once.
                    if (!tableNodes.TryGetValue(a.Changes.Description, out var tuple))
                        tuple = new Tuple<List<TemplateNode2>, UniqueList<ReportNode>>(new List<TemplateNode2>(), new UniqueList<ReportNode>());
                    tuple.Item1.Add(a);
                    tuple.Item2.TryAdd(a.Changes);
                    tableNodes[a.Changes.Description] = tuple;
                }
                foreach (var l in a.ChildNodes)
                    CollectTableNodes(l);
            }
        }

        /// <summary>
        /// Parameters: b is the target sheet. c collects overwrite links, d and e collect rows and
        /// columns to delete, and f collects regions whose shapes are to be deleted. g is passed to
        /// form-control styles, h is the cancellation token, and i lets CopyShapes copy comments.
        /// </summary>
        private void FillNode(TemplateNode2 a, Worksheet4 b, List<LayoutNode2> c, RangeSet d, RangeSet e, IntervalList f, bool g, CancellationToken h, bool i)
        {
            // The Filled mark makes a second visit return at once, so a node reachable by more
            // than one path is written only once.
            if (a.Expansion == ExpansionState2.Filled)
                return;
            a.Expansion = ExpansionState2.Filled;
            h.ThrowIfCancellationRequested();
            if (a.Changes.HasContent) {
                foreach (var k in a.ChildNodes)
                    FillNode(k, b, c, d, e, f, g, h, i);
                return;
            }
            // FirstPage content is kept only when sectionVersion is 0, and LastPage content only
            // when sectionVersion equals Section.Index - 1. Otherwise the node's area is removed
            // in the way Dimension chooses, and neither the node nor its children are filled.
            if (a.Changes.Position != RepeatType.None) {
                var sheetNode = FindSheetNode(a);
                if (sheetNode != null && ((a.Changes.Position == RepeatType.FirstPage && sheetNode.sectionVersion != 0) || (a.Changes.Position == RepeatType.LastPage && sheetNode.sectionVersion != sheetNode.Section.Index - 1))) {
                    // The node's LocalBounds, shifted by the node's position, is the output area
                    // that gets deleted.
                    var region = new CellRange4(a.LocalBounds.Row, a.LocalBounds.Column, a.LocalBounds.RowCount, a.LocalBounds.ColumnCount);
                    region.Offset(a.Top, a.Left);
                    // DeleteBoth keeps the rows and columns. It refreshes the area's styles,
                    // records the area so its shapes get deleted, and still applies line styles
                    // for the whole subtree.
                    if (a.Changes.Dimension == NoRepeatAction.DeleteBoth) {
                        var list = new List<CellRange4> { region };
                        b.RefreshRangeStyles(list);
                        f.AddRegion(region);
                        ApplyStylesRecursive(b, a);
                    }
                    else if (a.Changes.Dimension == NoRepeatAction.DeleteRows) {
                        d.InsertMerge(region.Row, region.RowCount);
                    }
                    else {
                        e.InsertMerge(region.Column, region.ColumnCount);
                    }
                    return;
                }
            }
            // Container nodes write nothing themselves. Overwrite links are set aside in c for
            // FillOverwriteLink, and the children of every other link are filled now.
            if (a.Changes.Header == FillMode.Container) {
                foreach (var l in a.Links) {
                    if (l.Key.Header == FillMode.Overwrite) {
                        foreach (var m in l.Value)
                            c.Add(m);
                    }
                    else {
                        foreach (var child in l.Value.SelectMany((LayoutNode2 e1) => e1.Children))
                            FillNode(child, b, c, d, e, f, g, h, i);
                    }
                }
                return;
            }

            // In this tree Left is the output row, Top the output column, Width the row count and
            // Height the column count. The code below relies on that throughout.
            int row = a.Left;
            int column = a.Top;
            (b.CellValues as RangeFormatStore).SetStyleIndex(row, column, a.Changes.Order);
            int rowCount = a.Width;
            int columnCount = a.Height;
            var area = new CellRange4(row, column, rowCount, columnCount);
            // EmptyBounds grows to cover every output area filled from this report node.
            // CopySparklines later uses it as the data bounds.
            if (a.Changes.EmptyBounds.IsEmpty)
                a.Changes.EmptyBounds = area;
            else
                a.Changes.EmptyBounds.ExpandToInclude(area);
            if (area.RowCount > 1 || area.ColumnCount > 1) {
                // Merges when the area matches the template span exactly, or when the alignment
                // asks for a merge regardless of size.
                if ((area.RowCount == a.Changes.RowSpan && area.ColumnCount == a.Changes.ColumnSpan) || a.Changes.Alignment == DataRegionType.Merge) {
                    b.AddMerge(area);
                }
                else if (a.Changes.Alignment == DataRegionType.Repeat) {
                    // Vertical repeat. It only applies when the template span covers the node's
                    // rows and the area is an exact larger multiple of it. With RowSpan 2 and a
                    // 6-row area, the value and range formatting are written at row, row+2 and
                    // row+4.
                    if (a.Changes.Flags == Direction2.None && a.Changes.RowSpan == a.Changes.Bounds.RowCount && area.RowCount > a.Changes.RowSpan && area.RowCount % a.Changes.RowSpan == 0) {
                        TemplateSection.FillRange(a, b, row, column);
                        int num = area.RowCount / a.Changes.RowSpan;
                        for (int k2 = 1; k2 < num; k2++) {
                            int num2 = row + k2 * a.Changes.RowSpan;
                            if (a.Changes.Items != null && !a.Changes.IsRepeated)
                                ((Worksheet3)b).SetRichTextRuns(num2, column, a.Changes.Items);
                            else
                                b.SetValue(num2, column, a.Value, false);
                            TemplateSection.FillRange(a, b, num2, column);
                        }
                    }
                    else if (a.Changes.Flags == Direction2.H && a.Changes.ColumnSpan == a.Changes.Bounds.ColumnCount && area.ColumnCount > a.Changes.ColumnSpan && area.ColumnCount % a.Changes.ColumnSpan == 0) {
                        TemplateSection.FillRange(a, b, row, column);
                        int num = area.ColumnCount / a.Changes.ColumnSpan;
                        for (int l2 = 1; l2 < num; l2++) {
                            int num3 = column + l2 * a.Changes.ColumnSpan;
                            if (a.Changes.Items != null && !a.Changes.IsRepeated)
                                ((Worksheet3)b).SetRichTextRuns(row, num3, a.Changes.Items);
                            else
                                b.SetValue(row, num3, a.Value, false);
                            TemplateSection.FillRange(a, b, row, num3);
                        }
                    }
                }
                // Each output cell takes the style and line size of a template cell. The first
                // template rows map one to one, the last output row takes the last template row,
                // and rows in between repeat the next-to-last one. With StartRow 5, BottomEdge 8
                // and 6 output rows, the rows map to 5, 6, 6, 6, 6, 7.
                for (int m2 = area.FirstRow; m2 < area.EndRow; m2++) {
                    int num4 = a.Changes.StartRow + m2 - area.FirstRow;
                    if (num4 >= a.Changes.BottomEdge - 1) {
                        if (m2 == area.EndRow - 1)
                            num4 = a.Changes.BottomEdge - 1;
                        else
                            num4 = Math.Max(a.Changes.StartRow, a.Changes.BottomEdge - 2);
                    }
                    // Columns follow the same mapping against StartColumn and RightEdge, so edge
                    // columns keep their own template styles.
                    for (int n2 = area.FirstColumn; n2 < area.EndColumn; n2++) {
                        int num5 = a.Changes.StartColumn + n2 - area.FirstColumn;
                        if (num5 >= a.Changes.RightEdge - 1) {
                            if (n2 == area.EndColumn - 1)
                                num5 = a.Changes.RightEdge - 1;
                            else
                                num5 = Math.Max(a.Changes.StartColumn, a.Changes.RightEdge - 2);
                        }
                        (b.CellValues as RangeFormatStore).SetStyleIndex(m2, n2, templateSheet.GetIndex(num4, num5));
                        CopyLineSizes(b, templateSheet, m2, n2, num4, num5);
                    }
                }
            }
            // Line styles are applied after the per-cell copy, so a node's own row/column settings
            // override the sizes CopyLineSizes took from the template.
            ApplyLineStyle(b, a);
            if (a.Value != null && !(a.Value is DBNull)) {
                // A report node with Scale places its value as a picture instead of writing it
                // into the cell.
                if (a.Changes.Scale != null) {
                    byte[] array = null;
                    string text = "png";
                    ScaleFactors x = a.Changes.Scale;
                    // Returns when IsBlankNode holds. This return also skips the formula, region
                    // recording, shapes, form controls and the node's children.
                    if (IsBlankNode(b, a))
                        return;
                    // Bytes are used as they are. Text is decoded from Base64 after its last
                    // comma, or as a whole when it has no comma. The format name comes from
                    // GetImageFormat and falls back to png.
                    if (a.Value is byte[])
                        array = (byte[])a.Value;
                    else {
                        var text2 = a.Value.ToString();
                        int length = text2.LastIndexOf(",", StringComparison.Ordinal);
                        array = Convert.FromBase64String(text2.Substring(length + 1));
                        text = PicturePlacer.GetImageFormat(text2) ?? text;
                    }
                    // num6 and num7 give the cell box size over the node's columns and rows. num8
                    // and num9 give its offset from the sheet origin, so the picture is placed
                    // relative to the node's top-left cell.
                    double num6 = b.GetRowsHeight(ExportFormat.Screen, column, columnCount, false);
                    num6 = FormulaUtil.PointsToPixels(num6, -1);
                    double num7 = b.SumRowHeights(row, rowCount, false);
                    double num8 = b.GetRowsHeight(ExportFormat.Screen, 0, column, false);
                    num8 = FormulaUtil.PointsToPixels(num8, -1);
                    double num9 = b.SumRowHeights(0, row, false);
                    int num10 = a.Changes.Order;
                    // A negative style order is clamped to 0 before the alignment style is
                    // fetched.
                    num10 = ((num10 > 0) ? num10 : 0);
                    var s = b.GetTable(num10) as CellAlignment2;
                    var ruleDetail = (CellFormat3)b.GetRangeValues(row, column, true, true, true);
                    // The thickest of the four cell borders is kept out of the picture box on both
                    // sides.
                    double num11 = 0.0;
                    if (ruleDetail.Border != null) {
                        var num12 = GetBorderWidth(ruleDetail.Border.BottomBorder);
                        var num13 = GetBorderWidth(ruleDetail.Border.TopBorder);
                        var num14 = GetBorderWidth(ruleDetail.Border.LeftBorder);
                        var num15 = GetBorderWidth(ruleDetail.Border.RightBorder);
                        num11 = Math.Max(Math.Max(num12, num13), Math.Max(num14, num15));
                    }
                    // A non-positive size falls back to the cell box minus twice the border. For
                    // example, a 100-pixel width with thin borders gives 100 - 2 * 0.43 = 99.14.
                    if (x.Width <= 0.0)
                        x.Width = num6 - 2.0 * num11;
                    if (x.Height <= 0.0)
                        x.Height = num7 - 2.0 * num11;
                    // Fixed mode ignores preset sizes. It measures the image itself and lets
                    // FitSizeInside size it within the bordered cell box.
                    if (x.IsFixed) {
                        x.Width = num6 - 2.0 * num11;
                        x.Height = num7 - 2.0 * num11;
                        double width = 0.0, height = 0.0;
                        using (var value = new MemoryStream(array)) {
                            var image = GrapeCity.Documents.Drawing.Image.FromStream(value, false, 0);
                            width = FormulaUtil.PointsToPixels(image.Width, -1);
                            height = FormulaUtil.PointsToPixels(image.Height, -1);
                        }
                        (x.Width, x.Height) = Worksheet3.FitSizeInside(width, height, x.Width, x.Height);
                    }
                    // Alignment offsets from the cell style: Item1 is added to the top offset and
                    // Item2 to the left offset.
                    var tuple2 = Worksheet3.ComputeAlignedOffsets(x.Width, x.Height, num6, num7, s, num11);
                    var item = tuple2.Item1;
                    var item2 = tuple2.Item2;
                    using (var stream = new MemoryStream(array))
                        b.AddPicture(stream, text, num8 + item2, num9 + item, x.Width, x.Height);
                }
                else {
                    // A collapsed string value is written as a formula without its first
                    // character. Otherwise rich text runs are used when present and not repeated,
                    // and the plain value in all other cases.
                    var text3 = a.Value as string;
                    if (text3 != null && a.Changes.IsCollapsed)
                        b.SetFormula(row, column, text3.Substring(1), true, true, a.Changes.IsFrozen);
                    else if (a.Changes.Items != null && !a.Changes.IsRepeated)
                        ((Worksheet3)b).SetRichTextRuns(row, column, a.Changes.Items);
                    else
                        b.SetValue(row, column, a.Value, false);
                }
            }

            // Records this node against its template start cell, but only when the key exists and
            // is still unassigned.
            if (cellNodeMap != null) {
                var nq4 = new CellRange4(a.Changes.StartRow, a.Changes.StartColumn, 1, 1);
                if (cellNodeMap.ContainsKey(nq4) && cellNodeMap[nq4] == null)
                    cellNodeMap[nq4] = a;
            }

            // The template formula is cloned so the shared report node keeps its original. Only
            // three root shapes are rewritten: a function, a single range, or a parenthesised
            // expression that wraps a function.
            if (a.Changes.Index != null) {
                var formula = a.Changes.Index.Workbook.Clone();
                if (formula.Root is FunctionToken function) {
                    ExpandFunctionArguments(a, function, a.Changes.Index.IsValid);
                }
                else if (formula.Root is CellRangeToken rangeToken) {
                    var list2 = new List<GrapeCity.Documents.Excel.FormulaToken2>();
                    ExpandRangeReference(a, rangeToken, list2, a.Changes.Index.IsValid);
                    // One expanded reference replaces the root directly. Several references are
                    // chained left to right with union operators inside parentheses, for example
                    // ((r1 union r2) union r3).
                    if (list2.Count == 1)
                        formula.Root = list2[0];
                    else if (list2.Count > 1) {
                        GrapeCity.Documents.Excel.FormulaToken2 combined = list2[0];
                        for (int num16 = 1; num16 < list2.Count; num16++)
                            combined = new FunctionToken(BinaryOperatorKind.Union, 0) { Arguments = { combined, list2[num16] } };
                        formula.Root = new ParenthesisToken(0, 0) { Arguments = { combined } };
                    }
                }
                else if (formula.Root is ParenthesisToken) {
                    // Follows first arguments through nested parentheses. Only a function found at
                    // the bottom is expanded.
                    GrapeCity.Documents.Excel.FormulaToken2 inner = formula.Root;
                    while (inner is ParenthesisToken && inner.Arguments != null && inner.Arguments.Count > 0)
                        inner = inner.Arguments[0];

                    if (inner is FunctionToken innerFunction)
                        ExpandFunctionArguments(a, innerFunction, a.Changes.Index.IsValid);
                }

                var t = new FormulaCell {
                    RowIndex = row,
                    ColumnIndex = column
                };
                // The formula text is rendered relative to the output cell, so relative offsets
                // from the expansion resolve against row and column.
                var fx = new GrapeCity.Documents.Excel.FormulaParser().ToFormulaString(formula, t);
                b.SetFormula(row, column, fx, false, true, null);
            }

            // The following blocks record output cells by report node, or by node for selection.
            // The copies at the end of Recalculate read these records.
            if (a.Changes.IsEmpty) {
                if (!conditionalFormatRegions.TryGetValue(a.Changes, out var value2))
                    conditionalFormatRegions.Add(a.Changes, value2 = new IntervalList());
                value2.AddRegion(new CellRange4(row, column, 1, 1));
            }

            if (a.Changes.IsSelected) {
                if (!nodeRegions.TryGetValue(a, out var value3))
                    nodeRegions.Add(a, value3 = new IntervalList());
                // Unlike the other records, the whole filled area is stored, because
                // ApplyNodeRegions works from each area's bounds.
                value3.AddRegion(new CellRange4(row, column, rowCount, columnCount));
            }

            if (a.Changes.IsVisible) {
                if (!validationRegions.TryGetValue(a.Changes, out var value4))
                    validationRegions.Add(a.Changes, value4 = new IntervalList());
                value4.AddRegion(new CellRange4(row, column, 1, 1));
            }

            if (a.Changes.IsPrinted) {
                IntervalList value5 = null;
                if (!sparklineRegions.TryGetValue(a.Changes, out value5))
                    sparklineRegions.Add(a.Changes, value5 = new IntervalList());
                value5.AddRegion(new CellRange4(row, column, 1, 1));
            }

            // Shapes are copied before form controls. The i flag decides whether comment shapes
            // may be copied.
            CopyShapes(b, a, i);
            if (a.Changes.Format != null) {
                // Before cloning, this sets a flag on the shared template style, so every later
                // clone carries the current g value (the EmbedFontForFormFields option Recalculate
                // is given).
                a.Changes.Format.Fill.IsEmbedded = g;
                // The node value's text supplies the default content and the link source of the
                // cloned control.
                var text4 = ((a.Value != null) ? a.Value.ToString() : null);
                ElementStyle item3 = a.Changes.Format.Clone();
                // Each clone gets a sheet-unique name built from the template name, so repeated
                // nodes do not clash.
                item3.Name = b.GetUniqueTableName(item3.Name);
                // Default content is only set when the template left it empty. ElementBinding gets
                // the value parsed as a bool, false when parsing fails. ListOptions gets nothing,
                // and any other control gets the text.
                if (item3.AltContent == null) {
                    if (item3 is ElementBinding) {
                        bool.TryParse(text4, out var result);
                        item3.AltContent = result;
                    }
                    else if (!(item3 is ListOptions)) {
                        item3.AltContent = text4;
                    }
                }

                // A linked control takes the value text as its source. A binding without a name
                // gets a fresh unique one.
                if (item3 is LinkedElement linked) {
                    linked.Source = text4;
                    if (linked.Binding != null && linked.Binding.Name == null)
                        linked.Binding.Name = b.GetUniqueTableName(null);
                }

                ((CellStoreSet<ElementStyle>)b.CellLinks).Cells.Add(a.Left, a.Top, item3);
            }

            // Children are filled last, after this node's cell, so they can overwrite what it
            // wrote.
            foreach (var child2 in a.ChildNodes)
                FillNode(child2, b, c, d, e, f, g, h, i);
        }

        /// <summary>
        /// Turns on automatic calculation while shapes are created and turns it off afterwards.
        /// ShapeCount goes up once per call whenever the report node has shapes, even if every
        /// shape was skipped.
        /// </summary>
        private void CopyShapes(Worksheet4 a, TemplateNode2 b, bool c)
        {
            if (b.Changes.Shapes != null) {
                a.Workbook.CalculationEngine.IsAutoCalc = true;
                var sheet = a as Worksheet3;
                var list = new List<GrapeCity.Documents.Excel.Drawing.ChartShape>();
                foreach (GrapeCity.Documents.Excel.Drawing.ShapeBase shape in b.Changes.Shapes) {
                    // A comment shape is copied only when c is true and IsLinked is still set.
                    // Clearing the flag means only the first node filled from this report node
                    // gets the comment. Threaded comments work the same way with IsProtected.
                    if (shape is GrapeCity.Documents.Excel.Drawing.CommentShape) {
                        if (!c || !b.Changes.IsLinked)
                            continue;
                        b.Changes.IsLinked = false;
                    }
                    if (shape is GrapeCity.Documents.Excel.Drawing.ThreadedCommentShape) {
                        if (!c || !b.Changes.IsProtected)
                            continue;
                        b.Changes.IsProtected = false;
                    }
                    var copy = shape.CreateOnSheet(sheet);
                    copy.Name = b.Changes.ComposeReportName(shape.Name);
                    // Comments are re-anchored to the node's cell and keep their template row and
                    // column extent.
                    if (copy is GrapeCity.Documents.Excel.Drawing.CommentShape commentShape && commentShape.Note is GrapeCity.Documents.Excel.Comment2 comment) {
                        var range = comment.Range;
                        comment.Range = new CellRange4(b.Left, b.Top, range.RowCount, range.ColumnCount);
                    }

                    if (copy is GrapeCity.Documents.Excel.Drawing.ThreadedCommentShape threadedShape && threadedShape.ThreadedComment is DrawingObject thread) {
                        var address = thread.Address;
                        thread.Address = new CellRange4(b.Left, b.Top, address.RowCount, address.ColumnCount);
                    }

                    // Anchors move by the node's position minus the template edge. With TopEdge 5,
                    // FromRowIndex 6 and node row 20, the shape starts at row 21.
                    copy.FromRowIndex = b.Left + copy.FromRowIndex - b.Changes.TopEdge;
                    copy.ToRowIndex = b.Left + copy.ToRowIndex - b.Changes.TopEdge;
                    copy.FromColumnIndex = b.Top + copy.FromColumnIndex - b.Changes.LeftEdge;
                    copy.ToColumnIndex = b.Top + copy.ToColumnIndex - b.Changes.LeftEdge;
                    sheet.Shapes.AppendShape(copy);
                    if (copy.Type == GrapeCity.Documents.Excel.Drawing.ShapeType.Chart)
                        list.Add(copy as GrapeCity.Documents.Excel.Drawing.ChartShape);
                }

                if (list.Count > 0)
                    chartShapes.Add(b, list);
                b.Changes.ShapeCount++;
                a.Workbook.CalculationEngine.IsAutoCalc = false;
            }
        }

        /// <summary>
        /// Lookup is keyed by the reference text. An unknown reference is copied unchanged.
        /// Otherwise the related cells of node a decide the output, as a single cell reference when
        /// d is set, as a whole-row or whole-column range, or as one reference per merged region.
        /// </summary>
        private void ExpandRangeReference(TemplateNode2 a, CellRangeToken b, List<GrapeCity.Documents.Excel.FormulaToken2> c, bool d = false)
        {
            var row = a.Left;
            var column = a.Top;
            if (!a.Changes.Index.Lookup.TryGetValue(b.Reference.ToString(), out var value)) {
                c.Add(b.CloneTree(true));
            }
            else {
                var list = ReportPaginator.GetRelatedCells(a, value);
                var regions = new IntervalList();
                // In this mode only the first related cell is referenced. With more than one
                // related cell, the position of the first node to arrive is cached in Extent (-1
                // meaning unset), so every later node produces the same offsets.
                if (d) {
                    int num = row;
                    int num2 = column;
                    if (list.Count > 1) {
                        if (a.Changes.Index.Extent.Row != -1 && a.Changes.Index.Extent.Column != -1) {
                            num = a.Changes.Index.Extent.Row;
                            num2 = a.Changes.Index.Extent.Column;
                        }
                        else {
                            a.Changes.Index.Extent.Row = num;
                            a.Changes.Index.Extent.Column = num2;
                        }
                    }

                    // With no related cells, the original reference's row and column are used as
                    // the target.
                    int num3 = ((list.Count > 0) ? list[0].Left : b.Reference.Row);
                    int num4 = ((list.Count > 0) ? list[0].Top : b.Reference.Column);
                    var reference = new CellReference {
                        SheetName = b.Reference.SheetName,
                        Flags = b.Reference.Flags
                    };
                    if (reference.IsRowRelative)
                        reference.Row = num3 - num;
                    else
                        reference.Row = num3;
                    if (reference.IsColumnRelative)
                        reference.Column = num4 - num2;
                    else
                        reference.Column = num4;
                    c.Add(new CellRangeToken(reference, 0, 0));
                    return;
                }

                foreach (var item in list)
                    regions.AddRegion(new CellRange4(item.Left, item.Top, 1, 1));
                var flags = b.Reference.Flags;
                // A reference missing its Row or Column flag is a whole-column or whole-row
                // reference. It is replaced by a relative range over the related cells' bounds.
                // For bounds at columns 3..5 seen from column 4, this gives Column -1 and
                // LastColumn 1.
                if ((flags & ReferenceFlags.Row) != ReferenceFlags.Row || (flags & ReferenceFlags.Column) != ReferenceFlags.Column) {
                    var reference = new CellReference {
                        SheetName = b.Reference.SheetName
                    };
                    var bounds = regions.Bounds;
                    if ((flags & ReferenceFlags.Row) != ReferenceFlags.Row) {
                        reference.Flags = ReferenceFlags.Column | ReferenceFlags.ColumnIsRelative | ReferenceFlags.LastColumnIsRelative | ReferenceFlags.Range;
                        reference.Column = bounds.FirstColumn - column;
                        reference.LastColumn = bounds.EndColumn - 1 - column;
                    }
                    else {
                        reference.Flags = ReferenceFlags.Row | ReferenceFlags.RowIsRelative | ReferenceFlags.LastRowIsRelative | ReferenceFlags.Range;
                        reference.Row = bounds.FirstRow - row;
                        reference.LastRow = bounds.EndRow - 1 - row;
                    }

                    c.Add(new CellRangeToken(reference, 0, 0));
                    return;
                }

                // One reference per merged region. A single cell drops the Range flag, and a
                // multi-cell region gets it back with last row and column made relative only where
                // the source's were.
                foreach (var item2 in regions.EnumerateRegions()) {
                    var source = b.Reference;
                    var reference = new CellReference {
                        SheetName = source.SheetName,
                        Flags = source.Flags
                    };
                    if ((reference.Flags & ReferenceFlags.Range) == ReferenceFlags.Range)
                        reference.Flags &= ~ReferenceFlags.Range;
                    if (reference.IsRowRelative)
                        reference.Row = item2.Row - row;
                    else
                        reference.Row = item2.Row;
                    if (reference.IsColumnRelative)
                        reference.Column = item2.Column - column;
                    else
                        reference.Column = item2.Column;
                    if (item2.RowCount > 1 || item2.ColumnCount > 1) {
                        reference.Flags |= ReferenceFlags.Range;
                        if (source.IsLastRowRelative) {
                            reference.Flags |= ReferenceFlags.LastRowIsRelative;
                            reference.LastRow = item2.EndRow - 1 - row;
                        }
                        else
                            reference.LastRow = item2.EndRow - 1;
                        if (source.IsLastColumnRelative) {
                            reference.Flags |= ReferenceFlags.LastColumnIsRelative;
                            reference.LastColumn = item2.EndColumn - 1 - column;
                        }
                        else
                            reference.LastColumn = item2.EndColumn - 1;
                    }
                    c.Add(new CellRangeToken(reference, 0, 0));
                }
            }
        }

        /// <summary>
        /// Range arguments are expanded in place. For aggregate functions the expanded references
        /// are spread into the argument list, keeping the original token when nothing came back.
        /// For other functions, several references are joined by a parenthesised union. Nested
        /// functions are expanded recursively.
        /// </summary>
        private void ExpandFunctionArguments(TemplateNode2 a, FunctionToken b, bool c = false)
        {
            List<GrapeCity.Documents.Excel.FormulaToken2> list = null;
            if (b.FunctionName != null && AggregateFunctions.Contains(b.FunctionName.ToLower()))
                list = new List<GrapeCity.Documents.Excel.FormulaToken2>();
            for (int i = 0; i < b.Arguments.Count; i++) {
                var token = b.Arguments[i];
                if (token is CellRangeToken rangeToken) {
                    var list2 = new List<GrapeCity.Documents.Excel.FormulaToken2>();
                    ExpandRangeReference(a, rangeToken, list2, c);
                    if (list != null) {
                        if (list2.Count > 0)
                            list.AddRange(list2);
                        else
                            list.AddRange(new List<GrapeCity.Documents.Excel.FormulaToken2> { rangeToken });
                    }
                    else if (list2.Count == 1) {
                        b.Arguments[i] = list2[0];
                    }
                    else if (list2.Count > 1) {
                        GrapeCity.Documents.Excel.FormulaToken2 combined = list2[0];
                        for (int j = 1; j < list2.Count; j++)
                            combined = new FunctionToken(BinaryOperatorKind.Union, 0) { Arguments = { combined, list2[j] } };
                        b.Arguments[i] = new ParenthesisToken(0, 0) { Arguments = { combined } };
                    }
                }
                else {
                    if (token is FunctionToken function)
                        ExpandFunctionArguments(a, function, c);
                    if (list != null)
                        list.Add(token);
                }
            }

            // For aggregate functions the argument list is rebuilt from the collected tokens, in
            // their original order.
            if (list != null) {
                b.Arguments.Clear();
                foreach (var item in list)
                    b.Arguments.Add(item);
            }
        }

        /// <summary>
        /// Only acts when the report node's style is enabled. Hidden state is written only when it
        /// differs. A negative Padding or Spacing auto-fits the row or column. A non-negative one
        /// sets the size, raw and pinned when HasMinimum or HasMaximum is set.
        /// </summary>
        private void ApplyLineStyle(Worksheet4 a, TemplateNode2 b)
        {
            if (b.Changes.Style != null && b.Changes.Style.IsEnabled) {
                int row = b.Left;
                int column = b.Top;
                if (a.IsRowHidden(row, true) != b.Changes.Style.IsAuto)
                    a.SetColumnHidden(row, 1, b.Changes.Style.IsAuto);
                if (a.IsRowHidden(column, false) != b.Changes.Style.IsBlank)
                    a.SetRowHidden(column, 1, b.Changes.Style.IsBlank);
                if (b.Changes.Style.IsHidden)
                    a.ResetRowHeight(row);
                if (b.Changes.Style.IsReadOnly)
                    a.ResetColumnSize(column);
                // Rows pinned in fixedRows are left alone, so a size set raw earlier survives
                // later nodes in the same row.
                if (!fixedRows.Contains(row)) {
                    double height = b.Changes.Style.Padding;
                    if (height >= 0.0) {
                        if (b.Changes.Style.HasMinimum) {
                            a.SetRowHeightRaw(row, height);
                            fixedRows.InsertMerge(row, 1);
                        }
                        else
                            a.SetRowHeight(row, height);
                    }
                    else
                        a.UpdateRows(row, 1);
                }

                if (!fixedColumns.Contains(column)) {
                    double width = b.Changes.Style.Spacing;
                    if (width >= 0.0) {
                        if (b.Changes.Style.HasMaximum) {
                            a.SetColumnSizeRaw(column, width);
                            fixedColumns.InsertMerge(column, 1);
                        }
                        else
                            a.SetColumnSize(column, width);
                    }
                    else
                        a.UpdateColumns(column, 1);
                }
            }
        }

        /// <summary>
        /// Copies hidden state and sizes from template cell (e, f) to output cell (c, d), only when
        /// KeepLineSize is on. A size flagged isNoRule is treated as -1 and auto-fits. A template
        /// line with an explicit size is set raw and pinned.
        /// </summary>
        private void CopyLineSizes(Worksheet4 a, Worksheet4 b, int c, int d, int e, int f)
        {
            if (SheetContext.KeepLineSize) {
                if (a.IsRowHidden(c, true) != b.IsRowHidden(e, true))
                    a.SetColumnHidden(c, 1, b.IsRowHidden(e, true));
                if (a.IsRowHidden(d, false) != b.IsRowHidden(f, false))
                    a.SetRowHidden(d, 1, b.IsRowHidden(f, false));
                if (b.IsRowVisible(e))
                    a.ResetRowHeight(c);
                if (b.IsColumnVisible(f))
                    a.ResetColumnSize(d);
                if (!fixedRows.Contains(c)) {
                    var num = b.GetRowHeight(e, out var isNoRule);
                    if (isNoRule)
                        num = -1.0;
                    if (num >= 0.0) {
                        if (b.HasRowHeight(e)) {
                            a.SetRowHeightRaw(c, num);
                            fixedRows.InsertMerge(c, 1);
                        }
                        else
                            a.SetRowHeight(c, num);
                    }
                    else
                        a.UpdateRows(c, 1);
                }

                if (!fixedColumns.Contains(d)) {
                    var num2 = b.GetColumnSize(f, out var isNoRule2);
                    if (isNoRule2)
                        num2 = -1.0;
                    if (num2 >= 0.0) {
                        if (b.HasColumnSize(f)) {
                            a.SetColumnSizeRaw(d, num2);
                            fixedColumns.InsertMerge(d, 1);
                        }
                        else
                            a.SetColumnSize(d, num2);
                    }
                    else
                        a.UpdateColumns(d, 1);
                }
            }
        }

        /// <summary>
        /// Applies line styles to the node and every descendant. FillNode uses it for deleted
        /// regions, whose nodes are never filled.
        /// </summary>
        private void ApplyStylesRecursive(Worksheet4 a, TemplateNode2 b)
        {
            ApplyLineStyle(a, b);
            foreach (var k in b.ChildNodes)
                ApplyStylesRecursive(a, k);
        }

        /// <summary>
        /// For each series whose name reference is in the lookup, a single related cell re-points
        /// the series in place. With several related cells, the original series stays with the cell
        /// at its old position and every other cell gets an appended copy. X values, values and
        /// bubble sizes are then re-pointed per mapped series, or on the series itself when none
        /// were mapped.
        /// </summary>
        private void UpdateChartSeries(Worksheet4 a, TemplateNode2 b, GrapeCity.Documents.Excel.Drawing.ChartShape c)
        {
            var k = c.Extension.SeriesCollection;
            // The count is read once, so series appended below are not visited again.
            int count = k.SeriesItems.Count;
            for (int i = 0; i < count; i++) {
                var series = k.SeriesItems[i];
                var dictionary = new Dictionary<TemplateNode2, GrapeCity.Documents.Excel.Drawing.ChartSeries>();
                var gw_ = series.NameReference;
                if (gw_.HasValue) {
                    var value = gw_.Value;
                    // A series whose name reference is not in the lookup is skipped entirely,
                    // including its values.
                    if (!b.Changes.SecondaryIndex.Lookup.TryGetValue(value.ToString(), out var value2))
                        continue;
                    var list = ReportPaginator.GetRelatedCells(b, value2);
                    bool num = list.Count > 1;
                    foreach (var item in list) {
                        // Related cells without a left or right neighbour get no series.
                        if (item != null && (item.LeftNeighbor != null || item.RightNeighbor != null)) {
                            int row = item.Left;
                            int column = item.Top;
                            if (!num || (row == value.Row && column == value.Column)) {
                                value.Row = row;
                                value.Column = column;
                                value.ExpandTo(item.Width, item.Height);
                                series.NameReference = value;
                                var chartRef = value.ToA1Reference(null, null);
                                series.SetNameFormula(chartRef, true);
                                dictionary.Add(item, series);
                            }
                            else {
                                // The new series is built from the original's model without its
                                // fill, and gets an index of -1.
                                var copy = new GrapeCity.Documents.Excel.Drawing.ChartSeries(k, null, null, -1);
                                var model = series.Create(a.Workbook, false);
                                model.Fill = null;
                                copy.Apply(model, a.Workbook);
                                copy.ExplicitIndex = -1;
                                copy.SetPlotOrderIndex(-1);
                                k.SeriesItems.Add(copy);
                                var value3 = value;
                                value3.Row = row;
                                value3.Column = column;
                                value3.ExpandTo(item.Width, item.Height);
                                copy.NameReference = value3;
                                var chartRef2 = value3.ToA1Reference(null, null);
                                copy.SetNameFormula(chartRef2, true);
                                dictionary.Add(item, copy);
                            }
                        }
                    }
                }

                if (series.XValueReferences != null && series.XValueReferences.Count > 0) {
                    int count2 = series.XValueReferences.Count;
                    for (int j = 0; j < count2; j++) {
                        var reference = series.XValueReferences[j];
                        if (b.Changes.SecondaryIndex.Lookup.TryGetValue(reference.ToString(), out var value4)) {
                            if (dictionary.Count == 0) {
                                var refs = ReportPaginator.GetRelatedCells(b, value4);
                                var list2 = BuildReferences(refs, a);
                                series.XValueReferences.Clear();
                                series.XValueReferences.AddRange(list2);
                                var text = GrapeCity.Documents.Excel.Drawing.ChartTypeHelper.FormatRanges(series.XValueReferences, true);
                                series.SetXValuesFormula(text, true);
                            }
                            else {
                                foreach (var item2 in dictionary) {
                                    var key = item2.Key;
                                    var value5 = item2.Value;
                                    var refs2 = ReportPaginator.GetRelatedCells(key, value4);
                                    var list3 = BuildReferences(refs2, a);
                                    value5.XValueReferences.Clear();
                                    value5.XValueReferences.AddRange(list3);
                                    var text2 = GrapeCity.Documents.Excel.Drawing.ChartTypeHelper.FormatRanges(value5.XValueReferences, true);
                                    value5.SetXValuesFormula(text2, true);
                                }
                            }
                        }
                    }
                }

                if (series.ValueReferences != null && series.ValueReferences.Count > 0) {
                    int count3 = series.ValueReferences.Count;
                    for (int l = 0; l < count3; l++) {
                        var reference2 = series.ValueReferences[l];
                        if (b.Changes.SecondaryIndex.Lookup.TryGetValue(reference2.ToString(), out var value6)) {
                            if (dictionary.Count == 0) {
                                var refs3 = ReportPaginator.GetRelatedCells(b, value6);
                                var list4 = BuildReferences(refs3, a);
                                series.ValueReferences.Clear();
                                series.ValueReferences.AddRange(list4);
                                var text3 = GrapeCity.Documents.Excel.Drawing.ChartTypeHelper.FormatRanges(series.ValueReferences, true);
                                series.SetValuesFormula(text3, true);
                            }
                            else {
                                foreach (var item3 in dictionary) {
                                    var key2 = item3.Key;
                                    var value7 = item3.Value;
                                    var refs4 = ReportPaginator.GetRelatedCells(key2, value6);
                                    var list5 = BuildReferences(refs4, a);
                                    value7.ValueReferences.Clear();
                                    value7.ValueReferences.AddRange(list5);
                                    var text4 = GrapeCity.Documents.Excel.Drawing.ChartTypeHelper.FormatRanges(value7.ValueReferences, true);
                                    value7.SetValuesFormula(text4, true);
                                }
                            }
                        }
                    }
                }

                if (series.BubbleSizeReferences == null || series.BubbleSizeReferences.Count <= 0)
                    continue;
                int count4 = series.BubbleSizeReferences.Count;
                for (int m = 0; m < count4; m++) {
                    var reference3 = series.BubbleSizeReferences[m];
                    if (b.Changes.SecondaryIndex.Lookup.TryGetValue(reference3.ToString(), out var value8)) {
                        if (dictionary.Count == 0) {
                            var refs5 = ReportPaginator.GetRelatedCells(b, value8);
                            var list6 = BuildReferences(refs5, a);
                            series.BubbleSizeReferences.Clear();
                            series.BubbleSizeReferences.AddRange(list6);
                            var text5 = GrapeCity.Documents.Excel.Drawing.ChartTypeHelper.FormatRanges(series.BubbleSizeReferences, true);
                            series.SetBubbleSizesFormula(text5, true);
                        }
                        else {
                            foreach (var item4 in dictionary) {
                                var key3 = item4.Key;
                                var value9 = item4.Value;
                                var refs6 = ReportPaginator.GetRelatedCells(key3, value8);
                                var list7 = BuildReferences(refs6, a);
                                value9.BubbleSizeReferences.Clear();
                                value9.BubbleSizeReferences.AddRange(list7);
                                var text6 = GrapeCity.Documents.Excel.Drawing.ChartTypeHelper.FormatRanges(value9.BubbleSizeReferences, true);
                                value9.SetBubbleSizesFormula(text6, true);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the bounding box of the nodes' top-left cells. An empty list gives the bounds of
        /// an empty IntervalList.
        /// </summary>
        private CellRange4 GetBounds(List<TemplateNode2> a, Worksheet4 b)
        {
            var regions = new IntervalList();
            foreach (var node in a)
                regions.AddRegion(new CellRange4(node.Left, node.Top, 1, 1));
            return regions.Bounds;
        }

        /// <summary>
        /// Merges the nodes' output areas into regions and emits one reference per region. A single
        /// cell yields a cell reference and larger regions yield a range. The sheet name is the
        /// text of the first node's Title before '!'. An empty list yields no references.
        /// </summary>
        private List<CellReference> BuildReferences(List<TemplateNode2> a, Worksheet4 b)
        {
            var regions = new IntervalList();
            foreach (var node in a)
                regions.AddRegion(new CellRange4(node.Left, node.Top, node.Width, node.Height));
            var list = new List<CellReference>();
            foreach (var q in regions.EnumerateRegions()) {
                var reference = new CellReference {
                    Flags = (ReferenceFlags.Row | ReferenceFlags.Column | ReferenceFlags.RowIsRelative | ReferenceFlags.ColumnIsRelative),
                    Row = q.Row,
                    Column = q.Column
                };
                if (q.RowCount > 1 || q.ColumnCount > 1) {
                    reference.Flags |= (ReferenceFlags.LastRowIsRelative | ReferenceFlags.LastColumnIsRelative | ReferenceFlags.Range);
                    reference.LastRow = q.EndRow - 1;
                    reference.LastColumn = q.EndColumn - 1;
                }

                reference.SheetName = a[0].Changes.Title.Split('!')[0];
                list.Add(reference);
            }
            return list;
        }

        /// <summary>
        /// Uses the anchor's linked cells when any exist. Otherwise it searches breadth-first
        /// through neighbours for a worksheet node, returning null when none is found.
        /// </summary>
        private TemplateNode2 FindSheetNode(TemplateNode2 a)
        {
            if (a.Changes.Anchor != null) {
                var list = ReportPaginator.GetLinkedCells(a, a.Changes.Anchor);
                if (list.Count > 0)
                    return list[0];
            }

            var queue = new Queue<TemplateNode2>();
            queue.Enqueue(a);
            while (queue.Count > 0) {
                a = queue.Dequeue();
                if (a.Changes.NodeKind == NodeKind.Worksheet)
                    return a;
                if (a.LeftNeighbor != null)
                    queue.Enqueue(a.LeftNeighbor);
                if (a.RightNeighbor != null)
                    queue.Enqueue(a.RightNeighbor);
            }

            return null;
        }

        /// <summary>
        /// For OverwriteWithFormat parents with size tables, each output cell of the link's area
        /// gets the style of a template cell taken from the parent's size tables. A negative entry
        /// v there stands for index -v-1, so -3 means 2. Children are then written by
        /// FillOverwriteNode.
        /// </summary>
        private void FillOverwriteLink(LayoutNode2 a, Worksheet4 b)
        {
            var node = a.XParent;
            if (node.Changes.Orientation == PasteMode.OverwriteWithFormat && node.ColumnSizes != null && node.RowSizes != null) {
                // The origin moves by how far the template bounds start from the report node's
                // start.
                int num = node.Left + (node.Changes.Bounds.Row - node.Changes.StartRow);
                int num2 = node.Top + (node.Changes.Bounds.Column - node.Changes.StartColumn);
                var range = new CellRange4(num, num2, a.Bounds.RowCount, a.Bounds.ColumnCount);
                b.UpdateRangeParts(new[] { range }, WorksheetUpdateParts.Span, true);
                // Cells beyond the length of either size table keep their current style.
                for (int i = 0; i < range.RowCount; i++) {
                    if (i >= node.ColumnSizes.Count)
                        break;
                    for (int j = 0; j < range.ColumnCount; j++) {
                        if (j >= node.RowSizes.Count)
                            break;
                        ((RangeFormatStore)b.CellValues).SetStyleIndex(i + num, j + num2, templateSheet.GetIndex((node.ColumnSizes[i] < 0) ? (-node.ColumnSizes[i] - 1) : node.ColumnSizes[i], (node.RowSizes[j] < 0) ? (-node.RowSizes[j] - 1) : node.RowSizes[j]));
                    }
                }
            }

            foreach (var l in a.Children)
                FillOverwriteNode(l, b, node.Changes.Orientation == PasteMode.OverwriteWithFormat);
        }

        /// <summary>
        /// A reduced FillNode for overwrite links. Areas merge when c is set. A text value starting
        /// with "=" becomes a formula, and a null value adds a range region instead. Only
        /// function-root formulas are expanded, and comments are never copied.
        /// </summary>
        private void FillOverwriteNode(TemplateNode2 a, Worksheet4 b, bool c)
        {
            int row = a.Left;
            int column = a.Top;
            ApplyLineStyle(b, a);
            if (a.Width > 1 || a.Height > 1) {
                if (c)
                    b.AddMerge(new CellRange4(row, column, a.Width, a.Height));
                else if (a.Changes.Alignment == DataRegionType.Repeat) {
                    if (a.Changes.Flags == Direction2.None && a.Changes.RowSpan == a.Changes.Bounds.RowCount && a.Width > a.Changes.RowSpan && a.Width % a.Changes.RowSpan == 0) {
                        TemplateSection.FillRange(a, b, row, column);
                        int num = a.Width / a.Changes.RowSpan;
                        // Repeats only write values when the node has one. A null value leaves the
                        // repeated cells untouched.
                        for (int i = 1; i < num; i++) {
                            if (a.Value == null)
                                continue;
                            int num2 = row + i * a.Changes.RowSpan;
                            if (a.Changes.Items != null && !a.Changes.IsRepeated)
                                ((Worksheet3)b).SetRichTextRuns(num2, column, a.Changes.Items);
                            else
                                b.SetValue(num2, column, a.Value, false);
                            TemplateSection.FillRange(a, b, num2, column);
                        }
                    }
                    else if (a.Changes.Flags == Direction2.H && a.Changes.ColumnSpan == a.Changes.Bounds.ColumnCount && a.Height > a.Changes.ColumnSpan && a.Height % a.Changes.ColumnSpan == 0) {
                        TemplateSection.FillRange(a, b, row, column);
                        int num = a.Height / a.Changes.ColumnSpan;
                        for (int j = 1; j < num; j++) {
                            if (a.Value == null)
                                continue;
                            int num3 = column + j * a.Changes.ColumnSpan;
                            if (a.Changes.Items != null && !a.Changes.IsRepeated)
                                ((Worksheet3)b).SetRichTextRuns(row, num3, a.Changes.Items);
                            else
                                b.SetValue(row, num3, a.Value, false);
                            TemplateSection.FillRange(a, b, row, num3);
                        }
                    }
                }
            }

            if (a.Value != null) {
                var text = a.Value as string;
                if (text != null && text.StartsWith("=")) {
                    b.SetFormula(row, column, text.Substring(1), true, true, null);
                }
                else if (a.Changes.Items != null && !a.Changes.IsRepeated)
                    ((Worksheet3)b).SetRichTextRuns(row, column, a.Changes.Items);
                else
                    b.SetValue(row, column, a.Value, false);
            }
            else
                b.AddRangeRegion(row, column, a.Width, a.Height, true);

            if (a.Changes.Index != null) {
                var formula = a.Changes.Index.Workbook.Clone();
                if (formula.Root is FunctionToken function) {
                    ExpandFunctionArguments(a, function, a.Changes.Index.IsValid);
                }
                var t = new FormulaCell {
                    RowIndex = row,
                    ColumnIndex = column
                };
                var formulaText = new GrapeCity.Documents.Excel.FormulaParser().ToFormulaString(formula, t);
                b.SetFormula(row, column, formulaText, false, true, null);
            }

            CopyShapes(b, a, c: false);
            foreach (var k in a.ChildNodes)
                FillOverwriteNode(k, b, c);
        }

        /// <summary>
        /// The cache gives each report node one layout node, even when it is reached as both child
        /// and sibling. Children[0] is the TemplateNode2 the layout was made for.
        /// </summary>
        private TemplateNode2 BuildNodeTree(ReportNode a)
        {
            var cache = new Dictionary<ReportNode, LayoutNode2>();
            return BuildLayoutNode(a, cache, true).Children[0];
        }

        /// <summary>
        /// Offsets are taken from the parent on the row axis and from the next sibling on the
        /// column axis, falling back to whichever exists. Worksheet and workbook nodes get none. A
        /// child's XParent is set when a is its parent, and its YParent when a is its next sibling.
        /// </summary>
        private LayoutNode2 BuildLayoutNode(ReportNode a, Dictionary<ReportNode, LayoutNode2> b, bool c)
        {
            LayoutNode2 layout;
            if (b.TryGetValue(a, out layout))
                return layout;
            layout = new LayoutNode2(a);
            if (a.NodeKind != NodeKind.Worksheet && a.NodeKind != NodeKind.Workbook) {
                if (a.Parent != null && a.NextSibling != null) {
                    layout.OffsetX = a.StartRow - a.Parent.StartRow;
                    layout.OffsetY = a.StartColumn - a.NextSibling.StartColumn;
                }
                else if (a.Parent != null) {
                    layout.OffsetX = a.StartRow - a.Parent.StartRow;
                    layout.OffsetY = a.StartColumn - a.Parent.StartColumn;
                }
                else if (a.NextSibling != null) {
                    layout.OffsetX = a.StartRow - a.NextSibling.StartRow;
                    layout.OffsetY = a.StartColumn - a.NextSibling.StartColumn;
                }
            }

            var node = new TemplateNode2(a);
            layout.AddChild(node);
            b.Add(a, layout);
            foreach (var k in a.Children) {
                var childLayout = BuildLayoutNode(k, b, c);
                if (k.Parent == a)
                    childLayout.XParent = node;
                if (k.NextSibling == a)
                    childLayout.YParent = node;
            }

            return layout;
        }

        /// <summary>
        /// Applies the tree's changes only when the root's report node is dirty.
        /// </summary>
        public void Merge(IList<IChangeItem> a)
        {
            if (RootNode != null && RootNode.Changes.IsDirty)
                RootNode.Apply(this, a);
        }

        /// <summary>
        /// Estimated line thickness per border style. None and Hair count as 0.15, and any style
        /// not listed counts as 0.
        /// </summary>
        private static double GetBorderWidth(BorderEdge a)
        {
            double num = 0.0;
            switch (a.LineStyle) {
            case BorderLineStyle.DashDot:
            case BorderLineStyle.DashDotDot:
            case BorderLineStyle.Dashed:
            case BorderLineStyle.Dotted:
            case BorderLineStyle.Thin:
                num = 0.43;
                break;
            case BorderLineStyle.MediumDashDot:
            case BorderLineStyle.MediumDashDotDot:
            case BorderLineStyle.MediumDashed:
            case BorderLineStyle.SlantDashDot:
            case BorderLineStyle.Medium:
                num = 0.78;
                break;
            case BorderLineStyle.Thick:
                num = 1.1;
                break;
            case BorderLineStyle.Double:
                num = 1.13;
                break;
            case BorderLineStyle.None:
            case BorderLineStyle.Hair:
                num = 0.15;
                break;
            }

            return num;
        }

        /// <summary>
        /// True when the node's whole row span, or its whole column span, tests hidden. A node with
        /// zero Width or Height always counts as blank.
        /// </summary>
        public static bool IsBlankNode(Worksheet4 a, TemplateNode2 b)
        {
            if (IsBlankRange(a, b.Left, b.Width, true) || IsBlankRange(a, b.Top, b.Height, false))
                return true;
            return false;
        }

        /// <summary>
        /// Returns true when every index from b to b + c - 1 tests hidden with flag d. With c of
        /// zero or less, the loop never runs and the result is true.
        /// </summary>
        public static bool IsBlankRange(Worksheet4 a, int b, int c, bool d = false)
        {
            for (int i = 0; i < c; i++) {
                if (!a.IsRowHidden(b + i, d))
                    return false;
            }

            return true;
        }
    }
}
