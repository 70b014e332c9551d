/*
 * Holds one worksheet's ordered conditional format rules and works out, per cell, the formats and
 * borders they produce. Rules are evaluated in list order, and a matching StopIfTrue rule ends the
 * scan. MarkDirty only raises IsDirty; each evaluation entry point first calls EnsureRefreshed,
 * which refreshes all rules once and clears the flag. Row, column and cell inserts and deletes,
 * copies and moves go through the calculation engine's area collector, whose per-sheet change
 * lists ApplyChanges turns into narrowed, removed or cloned rules. SplitRuleRanges and
 * RemoveRulesIn carve cells out of rule areas, and CloneFor copies the rules to another sheet.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Excel
{
    class SheetConditionalFormats : IFormatConditions2, IAutoFilterHost, ISourceProvider
    {
        /// <summary>
        /// Supplies the style layout that turns a rule's DxfId into a format.
        /// </summary>
        private readonly IWorksheetModel model;
        private readonly Workbook2 workbook;

        public bool IsDirty { get; set; }
        public Worksheet4 Worksheet { get; set; }
        public IList<ConditionalFormatRule2> Rules { get { return this.rules; } }
        /// <summary>
        /// Builds a new filtered list on each read. Extended icon-set rules are left out, and an
        /// extended data bar is kept only when both its GradientEnabled and Name tests pass. Every
        /// other rule is kept, in priority order.
        /// </summary>
        public IList<ConditionalFormatRule2> VisibleRules
        {
            get
            {
                var result = new List<ConditionalFormatRule2>();
                foreach (var item in this.rules)
                {
                    if (item.Type != ConditionalRuleType.IconSet || !item.IsExtended)
                    {
                        if (item.Type == ConditionalRuleType.DataBar && item.IsExtended)
                        {
                            var db = (DataBarRule2)item;
                            if (db.GradientEnabled && db.Name)
                            {
                                result.Add(item);
                            }
                        }
                        else
                        {
                            result.Add(item);
                        }
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Searches the full sheet grid of 1,048,576 rows by 16,384 columns.
        /// </summary>
        public CellRange4 UsedRange => GetUsedRange(new CellRange4(0, 0, 1048576, 16384));

        /// <summary>
        /// Unions every rule's area, clips the union to area and returns its bounding box; when no
        /// rule cell falls inside area, the result stays CellRange4.Empty.
        /// </summary>
        public CellRange4 GetUsedRange(CellRange4 area)
        {
            var result = CellRange4.Empty;
            var start_row = Int32.MaxValue;
            var end_row = Int32.MinValue;
            var start_col = Int32.MaxValue;
            var end_col = Int32.MinValue;
            var range = new IntervalList();

            foreach (var cf in Rules)
            {
                range.UnionWith(cf.Range);
            }

            range.KeepOnly(area);


            if (!range.IsEmpty)
            {
                var used_range = range.Bounds;
                start_row = Math.Min(start_row, used_range.FirstRow);
                end_row = Math.Max(end_row, used_range.EndRow);
                start_col = Math.Min(start_col, used_range.FirstColumn);
                end_col = Math.Max(end_col, used_range.EndColumn);
            }

            // The sentinels change only when the clipped union was non-empty. Counts are End minus
            // First, so bounds with FirstRow 2 and EndRow 6 give Row 2 and RowCount 4.
            if (start_row != Int32.MaxValue && end_row != Int32.MinValue)
            {
                result.Row = start_row;
                result.RowCount = end_row - start_row;
            }
            if (start_col != Int32.MaxValue && end_col != Int32.MinValue)
            {
                result.Column = start_col;
                result.ColumnCount = end_col - start_col;
            }

            return result;
        }

        /// <summary>
        /// This list sets each rule's owner, so a rule's Priority reflects its position here.
        /// </summary>
        private readonly RuleList rules = new RuleList();
        public SheetConditionalFormats(Worksheet4 sheet, IWorksheetModel sheetModel, Workbook2 book)
        {
            this.Worksheet = sheet;
            model = sheetModel;
            this.workbook = book;
        }

        /// <summary>
        /// Merges the format of every rule that covers the cell and evaluates true, in list order,
        /// so lower-indexed rules are merged first; a true StopIfTrue rule ends the scan.
        /// </summary>
        public ConditionalFormatRule GetCellFormat(int row, int column)
        {
            this.EnsureRefreshed();
            var result = new ConditionalFormatRule();

            bool valueLoaded = false;
            object value = null;

            for (var i = 0; i < this.Rules.Count; i++)
            {
                var rule = this.Rules[i];
                if (rule.Range.ContainsAt(row, column))
                {
                    // The cell value is read once, and only when some rule actually covers the
                    // cell, so cells no rule touches need no lookup.
                    if (!valueLoaded)
                    {
                        valueLoaded = true;
                        value = this.Worksheet.GetValue(row, column, false, true);
                    }
                    if (rule.Evaluate(this.Worksheet, row, column, value))
                    {
                        ConditionalFormatRule format = null;
                        // Color scales, data bars and icon sets compute a result from the value
                        // for each cell; other rules take their fixed differential style, and a
                        // rule with DxfId below 0 leaves format null.
                        if (rule.Type == ConditionalRuleType.ColorScale || rule.Type == ConditionalRuleType.DataBar || rule.Type == ConditionalRuleType.IconSet)
                        {
                            format = rule.CreateResult(row, column, value, workbook.Culture);
                        }
                        else if (rule.DxfId >= 0)
                        {
                            format = new ConditionalFormatRule(model.Layout.GetColumnStyle(rule.DxfId));
                        }
                        result.MergeFrom(format);
                        if (rule.StopIfTrue)
                        {
                            break;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Same evaluation as GetCellFormat, but limited to the given rule indexes in the order
        /// listed, with the cell value supplied by the caller. Indexes from GetRuleIndexes and a
        /// value already read can therefore be reused.
        /// </summary>
        public ConditionalFormatRule GetCellFormatFromRules(IList<int> ruleIndexes, int row, int column, object value)
        {
            this.EnsureRefreshed();
            var result = new ConditionalFormatRule();

            var cell = new CellRange4 { Row = row, Column = column, RowCount = 1, ColumnCount = 1 };
            // Indexes are positions in the rule list; one outside the list throws from the
            // indexer.
            for (var i = 0; i < ruleIndexes.Count; i++)
            {
                var rule = rules[ruleIndexes[i]];
                {
                    if (rule.Range.Intersects(cell))
                    {
                        if (rule.Evaluate(this.Worksheet, row, column, value))
                        {
                            ConditionalFormatRule format = null;
                            if (rule.Type == ConditionalRuleType.ColorScale || rule.Type == ConditionalRuleType.DataBar || rule.Type == ConditionalRuleType.IconSet)
                            {
                                format = rule.CreateResult(row, column, value, workbook.Culture);
                            }
                            else if (rule.DxfId >= 0)
                            {
                                format = new ConditionalFormatRule(model.Layout.GetColumnStyle(rule.DxfId));
                            }
                            result.MergeFrom(format);
                            if (rule.StopIfTrue)
                            {
                                break;
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Tags each rule's Bounds with that rule's list index in a segment set, then passes
        /// RemoveIntervals an area built from the given column and row spans. The indexes stay
        /// valid only while the list is not added to, removed from or reordered.
        /// </summary>
        public SegmentSet<int> GetRuleIndexes(IList<IndexSpan> columns, IList<IndexSpan> rows)
        {
            var result = new SegmentSet<int>();

            {
                var count = Enumerable.Count(rules);
                for (int i = 0; i < count; i++)
                {
                    result.AddIntervals(rules[i].Bounds, i);
                }
            }

            var spans = new IntervalList();
            // Each column span carries all the given row spans in Formats, giving an interval list
            // of column runs with their rows, the same shape that GetBorderRules walks.
            foreach (var column in columns)
            {
                var span = new TextSpan();
                span.Start = column.Start;
                span.Length = column.Length;
                span.Formats = new RangeSet(rows);
                spans.Add(span, true);
            }
            result.RemoveIntervals(spans);

            return result;
        }

        public void RemoveRulesIn(IEnumerable<CellRange4> ranges)
        {
            // Walks backwards so RemoveAt does not shift rules not yet visited. The given ranges
            // are subtracted from each rule's interval set in place. A rule left with no cells is
            // dropped; otherwise rangesDirty makes the next AppliesTo read rebuild its range list
            // from the trimmed set.
            for (var i = Enumerable.Count(this.Rules) - 1; i >= 0; i--)
            {
                var rule = this.Rules[i];
                if (rule.Bounds.ExceptWith(new RangeList(ranges).ToSet()))
                {
                    if (rule.Bounds.IsEmpty)
                    {
                        this.Rules.RemoveAt(i);
                    }
                    else
                    {
                        rule.rangesDirty = true;
                    }
                }
            }
        }

        /// <summary>
        /// Collects the border lines that conditional formats draw inside area, returning vertical
        /// lines as PrimaryBorders and horizontal lines as SecondaryBorders, each left unset when
        /// there are none. The values in mergeIndexes are indexes into merges.
        /// </summary>
        public BorderCollections GetBorderRules(CellRange4 area, RunList<int> mergeIndexes, IList<CellRange4> merges)
        {
            this.EnsureRefreshed();
            var borderRegion = new IntervalList();
            var borderRules = new List<ConditionalFormatRule2>();
            var verticalBorders = new RangeMap3<BorderLine2>();
            var horizontalBorders = new RangeMap3<BorderLine2>();
            var mergeMap = new RunList<int>();
            // Each merged area is recorded by its top-left cell only, so that one cell stands for
            // the whole merge.
            if (!mergeIndexes.IsEmpty)
            {
                foreach (var i in mergeIndexes.DistinctValues())
                {
                    var r = merges[i];
                    mergeMap.SetRegion(new CellRange4(r.Row, r.Column, 1, 1), i);
                }
            }
            // The scanned region is area minus the merged cells plus the merge anchors, so each
            // merge is evaluated once at its anchor; an anchor outside area is still added.
            var region = new IntervalList();
            region.AddRegion(area);
            region.ExceptWith(mergeIndexes.ToRanges());
            region.UnionWith(mergeMap.ToRanges());
            foreach (var item in rules)
            {
                // A rule whose style has a border adds the cells it covers to borderRegion. A
                // borderless StopIfTrue rule is still kept as a candidate because, when true, it
                // stops later rules from drawing at that cell.
                if (item.Bounds.OverlapsWith(region))
                {
                    var format = model.Layout.GetColumnStyle(item.DxfId);
                    if (format != null && format.Border != null)
                    {
                        var covered = item.Bounds.Clone();
                        covered.IntersectWith(region);
                        borderRegion.UnionWith(covered);
                        borderRules.Add(item);
                    }
                    else if (item.StopIfTrue)
                    {
                        borderRules.Add(item);
                    }
                }
            }
            {
                // Only cells covered by some bordered rule are evaluated, column by column and
                // then through each row span; at each cell the candidates are tried in list order.
                foreach (var item in borderRegion)
                {
                    for (int column = item.Start; column < item.End; column++)
                    {
                        foreach (var span in item.Formats)
                        {
                            for (int row = span.Start; row < span.End; row++)
                            {
                                var value = this.Worksheet.GetValue(row, column, false, true);
                                foreach (var item1 in borderRules)
                                {
                                    if (item1.Bounds.Intersects(new CellRange4(row, column, 1, 1)))
                                    {
                                        if (item1.Evaluate(this.Worksheet, row, column, value))
                                        {
                                            var format = model.Layout.GetColumnStyle(item1.DxfId);
                                            if (format != null && format.Border != null)
                                            {
                                                var cell = new CellRange4(row, column, 1, 1);
                                                // Only merge anchors are in mergeMap, so a hit
                                                // widens the cell to its whole merged area and the
                                                // edges below are drawn around the merge.
                                                if (mergeMap.Intersects(cell))
                                                {
                                                    cell = merges[mergeMap.GetValue(row, column)];
                                                }

                                                // Left and right lines sit on the vertical grid at
                                                // FirstColumn and EndColumn and span the cell's
                                                // rows. Top and bottom lines sit on the horizontal
                                                // grid at FirstRow and EndRow and span its columns.
                                                if ((format.Border.EdgeFlags & BorderEdges.Left) != 0)
                                                {
                                                    BorderLine2 left = ((IWorksheetRange)this.Worksheet.CellValues).GetRangeDescriptor(format.Border.LeftBorder, true);
                                                    // SetRegionIf is given IsGreater as its condition,
                                                    // which compares lines with BorderLine2's >
                                                    // operator.
                                                    verticalBorders.SetRegionIf(new CellRange4(cell.FirstRow, cell.FirstColumn, cell.RowCount, 1), left, this.IsGreater);
                                                }
                                                if ((format.Border.EdgeFlags & BorderEdges.Right) != 0)
                                                {
                                                    BorderLine2 right = ((IWorksheetRange)this.Worksheet.CellValues).GetRangeDescriptor(format.Border.RightBorder, true);
                                                    verticalBorders.SetRegionIf(new CellRange4(cell.FirstRow, cell.EndColumn, cell.RowCount, 1), right, this.IsGreater);
                                                }
                                                if ((format.Border.EdgeFlags & BorderEdges.Top) != 0)
                                                {
                                                    BorderLine2 top = ((IWorksheetRange)this.Worksheet.CellValues).GetRangeDescriptor(format.Border.TopBorder, true);
                                                    horizontalBorders.SetRegionIf(new CellRange4(cell.FirstRow, cell.FirstColumn, 1, cell.ColumnCount), top, this.IsGreater);
                                                }
                                                if ((format.Border.EdgeFlags & BorderEdges.Bottom) != 0)
                                                {
                                                    BorderLine2 bottom = ((IWorksheetRange)this.Worksheet.CellValues).GetRangeDescriptor(format.Border.BottomBorder, true);
                                                    horizontalBorders.SetRegionIf(new CellRange4(cell.EndRow, cell.FirstColumn, 1, cell.ColumnCount), bottom, this.IsGreater);
                                                }
                                            }

                                            // A true StopIfTrue rule ends the candidate loop for
                                            // this cell, whether or not it drew a border.
                                            if (item1.StopIfTrue)
                                            {
                                                break;
                                            }
                                        }
                                    }
                                }

                            }
                        }
                    }

                }
            }
            var borders = new BorderCollections();
            if (!verticalBorders.IsEmpty)
            {
                borders.PrimaryBorders = verticalBorders;
            }
            if (!horizontalBorders.IsEmpty)
            {
                borders.SecondaryBorders = horizontalBorders;
            }
            return borders;
        }

        /// <summary>
        /// Condition passed to SetRegionIf; compares with BorderLine2's &gt; operator.
        /// </summary>
        private bool IsGreater(BorderLine2 first, BorderLine2 second)
        {
            return first > second;
        }



        /// <summary>
        /// For every sheet whose rules are affected, the area collector returns a change list. Each
        /// list is applied to that sheet's own collection, which may be a different one from this;
        /// a null result means there is nothing to apply.
        /// </summary>
        public void NotifyRowsInserted(int row, int count)
        {
            var tracker = this.workbook.CalculationEngine.CreateAreaCollector(this);
            var changes = tracker.GetInsertRowUpdates(this.Worksheet, row, count);
            if (changes != null)
            {
                foreach (var item in changes)
                {
                    ((SheetConditionalFormats)this.workbook.Worksheets[item.Key.Index].ConditionalFormats).ApplyChanges(item.Value);
                }
            }
        }
        /// <summary>
        /// Same flow as NotifyRowsInserted, using delete-row updates.
        /// </summary>
        public void NotifyRowsDeleted(int row, int count)
        {
            var tracker = this.workbook.CalculationEngine.CreateAreaCollector(this);
            var changes = tracker.GetDeleteRowUpdates(this.Worksheet, row, count);
            if (changes != null)
            {
                foreach (var item in changes)
                {
                    ((SheetConditionalFormats)this.workbook.Worksheets[item.Key.Index].ConditionalFormats).ApplyChanges(item.Value);
                }
            }
        }
        /// <summary>
        /// Same flow as NotifyRowsInserted, using insert-column updates.
        /// </summary>
        public void NotifyColumnsInserted(int column, int count)
        {
            var tracker = this.workbook.CalculationEngine.CreateAreaCollector(this);
            var changes = tracker.GetInsertColumnUpdates(this.Worksheet, column, count);
            if (changes != null)
            {
                foreach (var item in changes)
                {
                    ((SheetConditionalFormats)this.workbook.Worksheets[item.Key.Index].ConditionalFormats).ApplyChanges(item.Value);
                }
            }
        }
        /// <summary>
        /// Same flow as NotifyRowsInserted, using delete-column updates.
        /// </summary>
        public void NotifyColumnsDeleted(int column, int count)
        {
            var tracker = this.workbook.CalculationEngine.CreateAreaCollector(this);
            var changes = tracker.GetDeleteColumnUpdates(this.Worksheet, column, count);
            if (changes != null)
            {
                foreach (var item in changes)
                {
                    ((SheetConditionalFormats)this.workbook.Worksheets[item.Key.Index].ConditionalFormats).ApplyChanges(item.Value);
                }
            }
        }

        /// <summary>
        /// Same flow for inserting a block of cells; shiftDown is passed through to the collector.
        /// </summary>
        public void NotifyRangeInserted(int row, int column, int rowCount, int columnCount, bool shiftDown)
        {
            var tracker = this.workbook.CalculationEngine.CreateAreaCollector(this);
            var changes = tracker.GetInsertCellsUpdates(this.Worksheet, row, column, rowCount, columnCount, shiftDown);
            if (changes != null)
            {
                foreach (var item in changes)
                {
                    ((SheetConditionalFormats)this.workbook.Worksheets[item.Key.Index].ConditionalFormats).ApplyChanges(item.Value);
                }
            }
        }

        /// <summary>
        /// Same flow for deleting a block of cells; shiftUp is passed through to the collector.
        /// </summary>
        public void NotifyRangeDeleted(int row, int column, int rowCount, int columnCount, bool shiftUp)
        {
            var tracker = this.workbook.CalculationEngine.CreateAreaCollector(this);
            var changes = tracker.GetDeleteCellsUpdates(this.Worksheet, row, column, rowCount, columnCount, shiftUp);
            if (changes != null)
            {
                foreach (var item in changes)
                {
                    ((SheetConditionalFormats)this.workbook.Worksheets[item.Key.Index].ConditionalFormats).ApplyChanges(item.Value);
                }
            }
        }

        /// <summary>
        /// Inline names used by the affected rule formulas are registered first; then the
        /// collector's cut updates for source placed at row, column on the target sheet are
        /// applied. Changes for this workbook's sheets are applied in place. Changes for another
        /// workbook go to the target workbook's sheets with this sheet as source, so the rules
        /// arrive as clones with remapped styles.
        /// </summary>
        public void NotifyRangeCopied(NameRegistry names, CellRange4 source, int row, int column, IFormatConditions2 target)
        {
            foreach (var item in this.CollectFormulaNames(source))
            {
                names.Names.Add(item);
            }

            var tracker = this.workbook.CalculationEngine.CreateAreaCollector(this);
            var changes = tracker.GetCutUpdates(this.Worksheet, source, target.Worksheet, row, column);
            if (changes != null)
            {
                foreach (var item in changes)
                {
                    if (this.workbook.Model == item.Key.Workbook)
                    {
                        ((SheetConditionalFormats)this.workbook.Worksheets[item.Key.Index].ConditionalFormats).ApplyChanges(item.Value);
                    }
                    else
                    {
                        ((SheetConditionalFormats)target.Worksheet.Workbook.Worksheets[item.Key.Index].ConditionalFormats).ApplyChanges(item.Value, this.Worksheet);
                    }
                }
            }
        }

        /// <summary>
        /// Same flow as NotifyRangeCopied, using copy updates toward destination.
        /// </summary>
        public void NotifyRangeMoved(NameRegistry names, CellRange4 source, CellRange4 destination, IFormatConditions2 target)
        {
            foreach (var item in this.CollectFormulaNames(source))
            {
                names.Names.Add(item);
            }

            var tracker = this.workbook.CalculationEngine.CreateAreaCollector(this);
            var changes = tracker.GetCopyUpdates(this.Worksheet, source, target.Worksheet, destination);
            if (changes != null)
            {
                foreach (var item in changes)
                {
                    if (this.workbook.Model == item.Key.Workbook)
                    {
                        ((SheetConditionalFormats)this.workbook.Worksheets[item.Key.Index].ConditionalFormats).ApplyChanges(item.Value);
                    }
                    else
                    {
                        ((SheetConditionalFormats)target.Worksheet.Workbook.Worksheets[item.Key.Index].ConditionalFormats).ApplyChanges(item.Value, this.Worksheet);
                    }
                }
            }
        }

        /// <summary>
        /// Same as NotifyRangeMoved, with a destination sized like source: a source of 3 rows by 2
        /// columns moved to (10, 4) gives row 10, column 4, RowCount 3, ColumnCount 2.
        /// </summary>
        public void NotifyRangeMovedTo(NameRegistry names, CellRange4 source, int row, int column, IFormatConditions2 target)
        {
            foreach (var item in this.CollectFormulaNames(source))
            {
                names.Names.Add(item);
            }

            var tracker = this.workbook.CalculationEngine.CreateAreaCollector(this);
            var changes = tracker.GetCopyUpdates(this.Worksheet, source, target.Worksheet, new CellRange4(row, column, source.RowCount, source.ColumnCount));
            if (changes != null)
            {
                foreach (var item in changes)
                {
                    if (this.workbook.Model == item.Key.Workbook)
                    {
                        ((SheetConditionalFormats)this.workbook.Worksheets[item.Key.Index].ConditionalFormats).ApplyChanges(item.Value);
                    }
                    else
                    {
                        ((SheetConditionalFormats)target.Worksheet.Workbook.Worksheets[item.Key.Index].ConditionalFormats).ApplyChanges(item.Value, this.Worksheet);
                    }
                }
            }
        }

        /// <summary>
        /// Takes blank-or-error rules that have a formula and whose area intersects range, and
        /// returns the formulas of their name definitions that carry no name. A formula that fails
        /// to parse is rethrown with range in the message.
        /// </summary>
        private List<string> CollectFormulaNames(CellRange4 range)
        {
            var names = new List<string>();
            foreach (var item in this.Rules)
            {
                if (item is BlankOrErrorRule blankRule && blankRule.PriorityIndex.IsFormula && blankRule.Bounds.Intersects(range))
                {
                    object formula;
                    try
                    {
                        formula = blankRule.PriorityIndex.GetFormula(this.Worksheet.CalculationOptions);
                    }
                    catch (InvalidFormulaException ex)
                    {
                        throw new InvalidFormulaException($"The conditon format's formula in {range} is invalid! [{ex.Message}]");
                    }

                    if (formula != null)
                    {
                        foreach (var item1 in this.Worksheet.Workbook.CalculationEngine.GetNameDefinitions(formula))
                        {
                            if (item1.Name == null)
                            {
                                names.Add(item1.Formula);
                            }
                        }
                    }
                }
            }

            return names;
        }

        /// <summary>
        /// Each change carries an anchor rule and its new areas. On the same sheet the first area
        /// replaces the anchor's AppliesTo and formulas, or removes the rule when that area is
        /// empty. Each further area adds a clone of the anchor to the end of the list, below every
        /// existing rule. A change with no areas removes the anchor. For example, an anchor split
        /// into three areas ends as the updated rule plus two clones.
        /// </summary>
        public void ApplyChanges(IList<Selection2> changes, Worksheet4 sourceSheet = null)
        {
            var sameSheet = sourceSheet == null;
            var layout = ((IWorksheetModel)this.Worksheet.Workbook.RenderContext).Layout;

            foreach (var item in changes)
            {
                var handled = false;
                if (sameSheet)
                {
                    for (var i = this.rules.Count - 1; i >= 0; i--)
                    {
                        var rule = this.rules[i];

                        // Anchors are matched by reference, scanning from the end of the list.
                        if (rule == item.Anchor)
                        {
                            if (item.Ranges != null && item.Ranges.Any())
                            {
                                for (var j = 0; j < item.Ranges.Count(); j++)
                                {
                                    var change = item.Ranges.ElementAt(j);
                                    if (j == 0)
                                    {
                                        if (change.Range.IsEmpty)
                                        {
                                            this.rules.Remove(rule);
                                        }
                                        else
                                        {
                                            rule.AppliesTo = RangeList.FromSet(change.Range);
                                            rule.SetFormulas(change.GetFormulas(this.Worksheet.CellData as IWorksheet3), this.Worksheet.CalculationOptions);
                                        }
                                    }
                                    else
                                    {
                                        var copy = rule.Clone4();
                                        copy.AppliesTo = RangeList.FromSet(change.Range);
                                        copy.SetFormulas(change.GetFormulas(this.Worksheet.CellData as IWorksheet3), this.Worksheet.CalculationOptions);
                                        this.Rules.Add(copy);
                                    }
                                }
                            }
                            else
                            {
                                this.rules.Remove(rule);
                            }

                            handled = true;
                            break;
                        }
                    }
                }

                // An anchor not found here, or any change coming from another sheet, is added as
                // one clone per area. For a change from another sheet, the anchor is removed from
                // this list if present, and the clone's DxfId is resolved through the source sheet
                // against this workbook's layout.
                if (!handled && item.Ranges != null && item.Ranges.Any())
                {
                    for (var j = 0; j < item.Ranges.Count(); j++)
                    {
                        var change = item.Ranges.ElementAt(j);
                        var copy = ((ConditionalFormatRule2)item.Anchor).Clone4();
                        copy.AppliesTo = RangeList.FromSet(change.Range);
                        copy.SetFormulas(change.GetFormulas(this.Worksheet.CellData as IWorksheet3), this.Worksheet.CalculationOptions);
                        this.Rules.Add(copy);
                        if (!sameSheet)
                        {
                            this.Rules.Remove(item.Anchor as ConditionalFormatRule2);
                            copy.DxfId = sourceSheet.ResolveFormat(copy.DxfId, layout);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The area is ignored: any edit marks the whole collection, so the next evaluation
        /// refreshes every rule.
        /// </summary>
        public void MarkDirty(int row, int column, int rowCount, int columnCount)
        {
            this.IsDirty = true;
        }

        #region 以下都是内部方法

        /// <summary>
        /// Refreshes every rule once per dirty period; GetCellFormat, GetCellFormatFromRules and
        /// GetBorderRules call it before evaluating.
        /// </summary>
        private void EnsureRefreshed()
        {
            if (this.IsDirty)
            {
                foreach (var item in this.Rules)
                {
                    item.Refresh();
                }
                this.IsDirty = false;
            }
        }

        /// <summary>
        /// Lazily yields the non-null rules; changing the list during the enumeration makes List's
        /// enumerator throw.
        /// </summary>
        public IEnumerable<IRangeValueProvider> EnumerateRules()
        {
            foreach (var item in this.rules)
            {
                if (item != null)
                {
                    yield return item;
                }
            }
        }

        /// <summary>
        /// For each range with more than one cell, the rules touching its visible cell lose that
        /// range and cover its top-left cell instead. Single cells are skipped, and a null or empty
        /// argument or a missing worksheet does nothing. For example, a rule over A1:C3 split on
        /// A1:B2 ends with A1:C3 minus A1:B2, plus A1.
        /// </summary>
        public void SplitRuleRanges(IEnumerable<CellRange4> ranges)
        {
            if (ranges == null || !ranges.Any() || this.Worksheet == null)
            {
                return;
            }
            foreach (var item in ranges)
            {
                item.Normalize();
                if (item.RowCount == 1 && item.ColumnCount == 1)
                {
                    continue;
                }
                else
                {
                    var visible = this.Worksheet.GetVisibleCell(item);
                    // Matching is done before RemoveRulesIn because a rule covering only this
                    // range is dropped from the list there and would otherwise be lost.
                    var matched = GetRulesIntersecting(visible);

                    RemoveRulesIn(new List<CellRange4> { item });
                    if (matched.Count > 0)
                    {
                        var cell = new CellRange4 { Row = item.Row, Column = item.Column, RowCount = 1, ColumnCount = 1 };
                        foreach (var rule in matched)
                        {
                            // A rule still in the list gets the cell appended, and its AppliesTo
                            // read first rebuilds the trimmed list because RemoveRulesIn set
                            // rangesDirty. A rule that was dropped is reset to the single cell and
                            // appended at the end of the list.
                            if (Rules.Contains(rule))
                            {
                                rule.AppliesTo.Add(cell);
                            }
                            else
                            {
                                rule.AppliesTo.Clear();
                                rule.AppliesTo.Add(cell);
                                Rules.Add(rule);
                            }
                            // The range list was changed in place, so Bounds must rebuild its
                            // interval set on the next read.
                            rule.rangeSetDirty = true;
                        }
                    }
                }
            }
        }

        private List<ConditionalFormatRule2> GetRulesIntersecting(CellRange4 range)
        {
            var result = new List<ConditionalFormatRule2>();
            foreach (var item in this.Rules)
            {
                if (item.Range.Intersects(range))
                {
                    result.Add(item);
                }
            }
            return result;
        }

        #endregion 以下都是内部方法

        /// <summary>
        /// Enumerates the rules of the sheet passed in, not those of this collection.
        /// </summary>
        IEnumerable<IRangeValueProvider> ISourceProvider.GetProviders(Worksheet4 sheet)
        {
            return ((SheetConditionalFormats)sheet.ConditionalFormats).EnumerateRules();
        }

        /// <summary>
        /// Copies every rule in order, so priorities match, and the new list sets each clone's
        /// owner. Across workbooks, a DxfId of 0 or more is remapped to the target layout. Data
        /// bar, icon set and color scale clones are then pointed at the target sheet.
        /// </summary>
        public SheetConditionalFormats CloneFor(Worksheet4 sheet)
        {
            var result = new SheetConditionalFormats(sheet, (IWorksheetModel)sheet.Workbook.RenderContext, sheet.Workbook);

            var sameWorkbook = this.workbook == sheet.Workbook;

            foreach (var item in this.Rules)
            {
                var copy = item.Clone4();
                if (!sameWorkbook && item.DxfId >= 0)
                {
                    copy.DxfId = this.model.Layout.MapColumnStyleIndex(item.DxfId, result.model.Layout);
                }

                if (copy is DataBarRule2)
                {
                    ((DataBarRule2)copy).PriorityIndex = sheet;
                }
                else if (copy is IconSetRule2)
                {
                    ((IconSetRule2)copy).Name = sheet;
                }
                else if (copy is ColorScaleRule)
                {
                    ((ColorScaleRule)copy).Sheet = sheet;
                }

                result.Rules.Add(copy);
            }
            return result;
        }
    }
}
