/*
 * Records layout tags for a sheet in three sparse maps and later turns them into style
 * assignments. rowHeights is a run list filled per row and column; columnWidths and hiddenColumns
 * are range maps filled per column span. Each map is created on its first setter call, and while a
 * map is still null its apply steps are skipped. ApplyLayoutMap looks every tag up in a
 * style-index map and pushes the result onto an IWorksheetRange one index at a time.
 * ApplyStyleMaps groups spans by tag and adds each group's ranges, with the definition's
 * ColumnSpec and a StyleOverride built from it, to the Cells, Columns or Rows stores.
 */
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Documents.Excel.AutoIo.Styles;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Plain record of one column span's settings; only Width starts at a non-zero value.
    /// </summary>
    class ColumnFormat
    {
        public int Min;

        public int Max;

        public bool Hidden;

        public bool Collapsed;

        public int OutlineLevel;

        public int StyleIndex;

        public bool BestFit;

        public bool CustomWidth;

        public double Width = 9.140625;

        public ColumnFormat()
        {
        }
    }

    class StyleRangeSet : ISheetLayoutState
    {
        /// <summary>
        /// Column index → tag, one column per SetColumnWidth call; null until the first call.
        /// </summary>
        private RangeMap<int> columnWidths;

        /// <summary>
        /// Column spans → tag, written by SetColumnHidden with a caller-given span length.
        /// </summary>
        private RangeMap<int> hiddenColumns;

        /// <summary>
        /// Runs of row indices, each carrying its own tagged column spans, written by SetRowHeight;
        /// null until first use.
        /// </summary>
        private RunList<int> rowHeights;

        /// <summary>
        /// Passed to the range at the start of ApplyLayoutMap; starts at 1 and changes only through
        /// ResetRow.
        /// </summary>
        private int rowOffset = 1;

        public RunList<int> RowHeights => rowHeights;

        public RangeMap<int> ColumnWidths => columnWidths;

        public RangeMap<int> HiddenColumns => hiddenColumns;

        public StyleRangeSet()
        {
        }

        public void ResetRow(int offset)
        {
            rowOffset = offset;
        }

        public void SetRowHeight(int row, int column, int value)
        {
            if (rowHeights == null)
            {
                // Creation waits for the first write, so the apply methods can use null to mean
                // nothing was recorded for this map.
                rowHeights = new RunList<int>(0, false);
            }

            rowHeights.SetCell(row, column, value);
        }

        public void SetColumnHidden(int column, int value, int count)
        {
            if (hiddenColumns == null)
            {
                hiddenColumns = new RangeMap<int>(0, false);
            }

            // count becomes the span length here, while SetColumnWidth passes 1 and so tags one
            // column per call.
            hiddenColumns.AssignAt(column, count, value);
        }

        public void SetColumnWidth(int column, int value)
        {
            if (columnWidths == null)
            {
                columnWidths = new RangeMap<int>(0, false);
            }

            columnWidths.AssignAt(column, 1, value);
        }

        public void SetAutoFit(bool value)
        {
        }

        public void ApplyLayoutMap(IWorksheetRange range, Dictionary<int, int> styleMap)
        {
            // The offset is set on the range before any cell, column or row index is pushed.
            range.SetRowOffset(rowOffset);
            this.ApplyCellSpans(range, styleMap);
            this.ApplyColumnSpans(range, styleMap);
            this.ApplyRowSpans(range, styleMap);
            range.SetVisible(false);
        }

        /// <summary>
        /// Pushes hiddenColumns spans onto the range as row calls. A tag missing from styleMap, or
        /// mapped to less than 1, is skipped. Every other span becomes one SetRowRange call per
        /// index with count 1. Example: a span with Start 4, Length 3 and tag 7, with styleMap[7] =
        /// 2, gives SetRowRange(4,2,1), (5,2,1) and (6,2,1).
        /// </summary>
        private void ApplyRowSpans(IWorksheetRange range, Dictionary<int, int> styleMap)
        {
            if (hiddenColumns == null)
            {
                return;
            }

            foreach (TaggedSpan<int> span in (IEnumerable<TaggedSpan<int>>)hiddenColumns)
            {
                if (styleMap.TryGetValue(span.Tag, out int styleIndex) && styleIndex >= 1)
                {
                    int start = span.Start;
                    for (int length = span.Length, i = 0; i < length; i++)
                    {
                        range.SetRowRange(start + i, styleIndex, 1);
                    }
                }
            }
        }

        /// <summary>
        /// Same filtering as ApplyRowSpans, but columnWidths spans go out as one SetColumnRange
        /// call per column index.
        /// </summary>
        private void ApplyColumnSpans(IWorksheetRange range, Dictionary<int, int> styleMap)
        {
            if (columnWidths == null)
            {
                return;
            }

            foreach (TaggedSpan<int> span in (IEnumerable<TaggedSpan<int>>)columnWidths)
            {
                if (styleMap.TryGetValue(span.Tag, out int styleIndex) && styleIndex >= 1)
                {
                    int start = span.Start;
                    for (int length = span.Length, i = 0; i < length; i++)
                    {
                        range.SetColumnRange(start + i, styleIndex);
                    }
                }
            }
        }

        /// <summary>
        /// Each run covers run.Length indices from run.Start, and each kept span inside it is
        /// expanded over both axes, giving run.Length × span.Length calls. The span position is the
        /// first argument and the run position the second. Example: a run with Start 10, Length 2
        /// holding a span with Start 3, Length 2 gives (3,10), (4,10), (3,11), (4,11).
        /// </summary>
        private void ApplyCellSpans(IWorksheetRange range, Dictionary<int, int> styleMap)
        {
            if (rowHeights == null)
            {
                return;
            }

            foreach (TypedTextSpan<int> run in rowHeights)
            {
                int runLength = run.Length;
                foreach (TaggedSpan<int> span in (IEnumerable<TaggedSpan<int>>)run.Values)
                {
                    if (styleMap.TryGetValue(span.Tag, out int styleIndex) && styleIndex >= 1)
                    {
                        int start = span.Start;
                        int length = span.Length;
                        for (int i = 0; i < runLength; i++)
                        {
                            for (int j = 0; j < length; j++)
                            {
                                range.SetCellRange(start + j, run.Start + i, styleIndex);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The three steps write to different stores (Cells, Columns, Rows) of the same two
        /// CellStoreSets.
        /// </summary>
        public void ApplyStyleMaps(Dictionary<int, StyleDefinition> definitions, CellStoreSet<ColumnSpec> specs, CellStoreSet<StyleOverride> overrides)
        {
            ApplyCellStyles(definitions, specs, overrides);
            ApplyHiddenColumnStyles(definitions, specs, overrides);
            this.ApplyColumnWidthStyles(definitions, specs, overrides);
        }

        /// <summary>
        /// Spans sharing a tag are first merged into one RangeSet. Tags with no definition are
        /// dropped. The spec and the override are added independently, so a definition whose Format
        /// is null can still reach the override store, and the reverse.
        /// </summary>
        private void ApplyColumnWidthStyles(Dictionary<int, StyleDefinition> definitions, CellStoreSet<ColumnSpec> specs, CellStoreSet<StyleOverride> overrides)
        {
            if (columnWidths == null)
            {
                return;
            }

            foreach (KeyValuePair<int, RangeSet> pair in GroupByTag(columnWidths))
            {
                if (definitions.TryGetValue(pair.Key, out StyleDefinition definition))
                {
                    // Each span becomes CellRange4(start, -1, length, -1); ApplyHiddenColumnStyles
                    // puts -1 in the other two slots.
                    CellRange4[] ranges = ((IEnumerable<IndexSpan>)pair.Value)
                        .Select(span => new CellRange4(span.Start, -1, span.Length, -1))
                        .ToArray();
                    ColumnSpec spec = definition.Format;
                    if (spec != null)
                    {
                        specs.Rows.Add((IEnumerable<CellRange4>)ranges, spec);
                    }

                    StyleOverride style = BuildOverride(definition);
                    if (style != null)
                    {
                        overrides.Rows.Add((IEnumerable<CellRange4>)ranges, style);
                    }
                }
            }
        }

        private void ApplyHiddenColumnStyles(Dictionary<int, StyleDefinition> definitions, CellStoreSet<ColumnSpec> specs, CellStoreSet<StyleOverride> overrides)
        {
            if (hiddenColumns == null)
            {
                return;
            }

            foreach (KeyValuePair<int, RangeSet> pair in GroupByTag(hiddenColumns))
            {
                if (definitions.TryGetValue(pair.Key, out StyleDefinition definition))
                {
                    // Start and length go in the second and fourth slots, the reverse placement of
                    // ApplyColumnWidthStyles.
                    CellRange4[] ranges = ((IEnumerable<IndexSpan>)pair.Value)
                        .Select(span => new CellRange4(-1, span.Start, -1, span.Length))
                        .ToArray();
                    ColumnSpec spec = definition.Format;
                    if (spec != null)
                    {
                        specs.Columns.Add((IEnumerable<CellRange4>)ranges, spec);
                    }

                    StyleOverride style = BuildOverride(definition);
                    if (style != null)
                    {
                        overrides.Columns.Add((IEnumerable<CellRange4>)ranges, style);
                    }
                }
            }
        }

        private void ApplyCellStyles(Dictionary<int, StyleDefinition> definitions, CellStoreSet<ColumnSpec> specs, CellStoreSet<StyleOverride> overrides)
        {
            if (rowHeights == null)
            {
                return;
            }

            // GroupByValue yields one IntervalList per distinct value, so each definition is added
            // once with all its cells.
            foreach (KeyValuePair<int, IntervalList> pair in rowHeights.GroupByValue())
            {
                if (definitions.TryGetValue(pair.Key, out StyleDefinition definition))
                {
                    ColumnSpec spec = definition.Format;
                    if (spec != null)
                    {
                        specs.Cells.Add(pair.Value, spec);
                    }

                    StyleOverride style = BuildOverride(definition);
                    if (style != null)
                    {
                        overrides.Cells.Add(pair.Value, style);
                    }
                }
            }
        }

        /// <summary>
        /// Builds tag → RangeSet. Example: spans (Start 0, Len 2, tag 5), (Start 2, Len 1, tag 9)
        /// and (Start 3, Len 1, tag 5) give tag 5 a set holding 0..1 and 3, and tag 9 a set holding
        /// 2. Null input returns null, but both callers check for null first.
        /// </summary>
        private Dictionary<int, RangeSet> GroupByTag(RangeMap<int> map)
        {
            if (map == null)
            {
                return null;
            }

            var groups = new Dictionary<int, RangeSet>();
            foreach (TaggedSpan<int> span in (IEnumerable<TaggedSpan<int>>)map)
            {
                if (!groups.TryGetValue(span.Tag, out RangeSet set))
                {
                    set = new RangeSet();
                    groups[span.Tag] = set;
                }

                set.InsertMerge(span.Start, span.Length);
            }

            return groups;
        }

        /// <summary>
        /// result stays null until the first field that is set, so a definition with nothing set
        /// returns null and callers add no override. List-valued fields are copied into new lists
        /// with ToList.
        /// </summary>
        private static StyleOverride BuildOverride(StyleDefinition definition)
        {
            StyleOverride result = null;
            if (definition.Parent != null)
            {
                result = result ?? new StyleOverride();
                result.BackgroundImage = definition.Parent;
            }

            if (definition.FontId.HasValue)
            {
                result = result ?? new StyleOverride();
                // Setting ImageLayout brings an image with it: if Parent was null, an empty
                // ImageSource2 is created.
                result.BackgroundImage = result.BackgroundImage ?? new ImageSource2();
                result.ImageLayout = BackgroundImageLayoutConverter.ToBackgroundImageLayout(definition.FontId);
            }

            if (definition.Category != null)
            {
                result = result ?? new StyleOverride();
                result.WorksheetOverlay = definition.Category;
            }

            if (definition.Cells != null)
            {
                result = result ?? new StyleOverride();
                result.CellButtons = definition.Cells.ToList<AutoIo.Styles.CellStyleData>();
            }

            if (definition.Formula != null)
            {
                result = result ?? new StyleOverride();
                result.CellPadding = definition.Formula;
            }

            if (definition.Areas != null)
            {
                result = result ?? new StyleOverride();
                result.Decorations = definition.Areas.ToList<StyleRule>();
            }

            if (definition.Ranges != null)
            {
                result = result ?? new StyleOverride();
                result.Masks = definition.Ranges.ToList<StyleFlags>();
            }

            if (definition.Rows != null)
            {
                result = result ?? new StyleOverride();
                result.DropDowns = definition.Rows.ToList<StyleEntry2>();
            }

            if (definition.Style != null)
            {
                result = result ?? new StyleOverride();
                result.LabelData = definition.Style;
            }

            if (definition.IsVisible.HasValue)
            {
                result = result ?? new StyleOverride();
                // HasValue was checked just above, so this is the stored value and never the
                // default.
                result.IsEnabled = definition.IsVisible.GetValueOrDefault();
            }

            if (definition.IsBuiltIn.HasValue)
            {
                result = result ?? new StyleOverride();
                result.ShowTip = definition.IsBuiltIn.GetValueOrDefault();
            }

            if (definition.IsCustom.HasValue)
            {
                result = result ?? new StyleOverride();
                result.TabStop = definition.IsCustom.GetValueOrDefault();
            }

            if (definition.Name != null)
            {
                result = result ?? new StyleOverride();
                result.WaterMark = definition.Name;
            }

            return result;
        }
    }
}
