/*
 * Models a pivot table anchored on a worksheet. It holds the display settings, the field lists and
 * the axis assignments, and it derives the cell range of each layout region from an anchor
 * (StartCol, StartRow) and from sizes that the PivotLayoutBuilder fills in. Axis membership is
 * kept as lists of indexes into PivotFields, with -2 marking where the data fields sit as a group;
 * ApplyFieldAxis, MoveTotals and RemapFieldIndexes keep that marker and the indexes in step with
 * PivotFields and DataFields. The property setters that affect layout call GetDescendants, which
 * runs Refresh unless SuspendRefresh, snapshot mode or Updating is set; Refresh rebuilds the
 * layout, retakes the snapshot in snapshot mode and notifies weakly held listeners. HitTest and
 * BuildSubtotalGroups turn sheet cells and conditional-format ranges into FilterSettings built by
 * walking the item trees behind RowItems and ColItems.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using GrapeCity.Documents.Excel.Resources;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Holds the layout and settings of a pivot table placed on a worksheet.
    /// </summary>
    internal class PivotTable2 : TreeNode
    {
        /// <summary>
        /// Receives the layout work: Rebuild, dimension updates, clearing the pivot area, the cell
        /// index matrix, cell range lookups and formula text. It is created last in the constructor
        /// with this table, so it sees lists that are already initialized.
        /// </summary>
        private readonly PivotLayoutBuilder layoutBuilder;
        /// <summary>
        /// Supplies the cell formats, style names and border maps that QueryCells, QueryStrings,
        /// QueryItems and QueryValues return for a range.
        /// </summary>
        private readonly TableStyleRenderer styleRenderer;
        private Worksheet4 sheet;
        /// <summary>
        /// Anchor column of the table. Every range property adds offsets to it, and Offset shifts
        /// it without triggering a refresh.
        /// </summary>
        private int startCol;
        private int startRow;
        /// <summary>
        /// Starts at -1 in the constructor and is set to 1 by Reset. HitTest compares the cell's
        /// column offset against it to pick the header branch.
        /// </summary>
        private int topLeftWidth;
        private int rowLabelWidth;
        private int colLabelHeight;
        private int rowLevelCount;
        private int colLevelCount;
        internal List<PivotFieldSettings> RowItemList;
        internal List<PivotFieldSettings> ColItemList;
        /// <summary>
        /// Matrix of style indexes, indexed [x, y] with x below DataWidth and y below DataHeight.
        /// CollectChanges compares it cell by cell with the builder's current matrix, so it must be
        /// at least that large whenever CollectChanges runs.
        /// </summary>
        internal int[,] CachedLayout;
        /// <summary>
        /// Clone of this table, taken when snapshot mode turns on, by TakeSnapshot, and after each
        /// Refresh while snapshot mode is on. Turning snapshot mode off copies it back into this
        /// table.
        /// </summary>
        private PivotTable2 snapshot;
        private bool snapshotActive;
        /// <summary>
        /// While true, GetDescendants does nothing. ResetFieldFlags raises it around its loop, and
        /// other callers can raise it through Updating.
        /// </summary>
        private bool updating;
        /// <summary>
        /// Re-entry guard for Refresh, so a listener or builder that triggers another refresh
        /// during a rebuild is ignored instead of recursing.
        /// </summary>
        private bool refreshing;
        private bool hasRefreshed;
        /// <summary>
        /// Weak references, so registering a listener does not keep it alive. Dead entries are
        /// pruned whenever RegisterListener or NotifyListeners walks the list.
        /// </summary>
        private readonly List<WeakReference> listeners;
        private readonly List<IPivotSink> extensions;
        /// <summary>
        /// When true, GetDescendants returns before any other check. Setter-driven refreshes are
        /// then dropped rather than deferred, so a caller that clears it must refresh itself.
        /// </summary>
        public bool SuspendRefresh;
        private object tag;
        public bool ShowGrandTotalsRow;
        public bool ShowGrandTotalsCol;
        public bool ShowRowHeaders;
        public bool ShowColHeaders;
        public bool ShowFieldButtons;
        public bool RepeatItemLabels;
        public bool AutoFormat;
        public int DefaultIndex;
        public int CachedIndex;
        private NullableBoolPair flags;
        public string Description;
        public int PageOrder;
        public bool ShowAxisData;
        public string DataCaption;
        public bool SingleValueAxis;
        public bool DefaultExpand;
        public int PageSize;
        public bool AutoSort;
        public string ValuesCaption;
        public bool UseCustomSort;
        public bool RepeatRowLabels;
        public bool ShowEmptyRows;
        public bool ShowEmptyCols;
        public bool FillBlankCells;
        public string comment;
        public bool EnableRefresh;
        public bool EnableHighlight;
        public string NumberFormat;
        public bool HasColumnHeaders;
        public bool HasRowHeaders;
        /// <summary>
        /// Zero-based backing value of FilterPage, copied directly by CopySettings.
        /// </summary>
        public int filterPageIndex;
        public bool IsOutline;
        public bool ShowButtonRow;
        public bool showFieldNames;
        public int IndentSpacing;
        private string separator;
        public bool AutoFit;
        public string DataHeader;
        public bool ShowDrillIndicators;
        public bool MergeLabels;
        private bool compactRows;
        public string PageFieldCaption;
        public int IndentLevel;
        public bool ShowEmptyItems;
        public bool IsTabular;
        public bool ShowRepeatedLabels;
        public bool ShowSubtotalsAtTop;
        public string SubtotalCaption;
        public bool AllowMultipleFilters;
        public bool ShowTotalRow;
        public bool ShowTotalColumn;
        public bool ShowRowGrandTotals;
        public bool ShowColGrandTotals;
        public bool ShowPageFieldList;
        public bool ShowCaption;
        public bool AutoResizeOn;
        public bool ShowDataCaption;
        public bool ShowTitle;
        public bool ShowAltText;
        public bool ShowErrorValues;
        public bool ShowBlankRows;
        public bool ShowBlankCols;
        public string DisplayName;
        public int MaxItemCount;
        public bool IsMultiSelect;
        public string EmptyCellText;
        public bool ShowEmptyHeaders;
        public bool PrintTitles;
        public bool PrintHeaders;
        public bool EnableSort;
        public string PageOrderLabel;
        public string DataSourceName;
        public PivotCache2 CacheDefinition;
        public CellRange4 FilterArea;
        public CellRange4 DataArea;
        public List<PivotField2> PivotFields;
        /// <summary>
        /// Cache behind RowItemIndexes. It stays null until first read and is recomputed only when
        /// reset through that property's setter.
        /// </summary>
        private List<int> rowItemIndexes;
        /// <summary>
        /// Indexes into PivotFields in axis order, plus -2 for the data-field group. In this class,
        /// fields whose Axis is AxisRow are listed here and AxisCol fields are listed in
        /// RowAxisFields; ApplyFieldAxis, MoveTotals and RemoveStaleFields all follow that pairing.
        /// </summary>
        public List<int> ColAxisFields;
        public List<int> RowAxisFields;
        public List<CellLabel> PageFilters;
        public List<DataFieldModel> DataFields;
        /// <summary>
        /// Style ids and pivot areas recorded by CollectChanges. The styles they name are removed
        /// from the sheet style table at the start of the next CollectChanges.
        /// </summary>
        public List<PivotFormatModel> ChangedCells;
        /// <summary>
        /// Rebuilt by BuildSubtotalGroups: one entry for each conditional-format rule whose range
        /// lies inside the data body.
        /// </summary>
        public List<ConditionalFormat> SubtotalGroups;
        public List<PivotChartFormat> FormatRules;
        public List<PivotHierarchy> ValueFormats;
        public List<int> HiddenRowItems;
        public List<int> HiddenColItems;
        public string FilterLabel;
        public bool IsHiddenLayout;
        public bool IsCompactLayout;
        public bool ShowPageBreaks;
        public bool HasCustomSort;
        public bool KeepAlive;
        private PivotFilterCollection tracker;

        public object Tag
        {
            get { return tag; }
            set { tag = value; }
        }

        public NullableBoolPair Flags
        {
            get { return flags; }
            set { flags = value; }
        }

        /// <summary>
        /// Without a host manager this falls back to the stored CachedIndex. With one, it is the
        /// position of CacheDefinition in the workbook's tracked ranges, which IndexOf reports as
        /// -1 when the cache is absent.
        /// </summary>
        public int CacheIndex
        {
            get
            {
                if (this.Host == null)
                {
                    return CachedIndex;
                }
                return ((TableRangeTracker)this.Host.Worksheet.Workbook.ObjectHelper).TrackedRanges.IndexOf(this.CacheDefinition);
            }
        }

        public bool HasDataOnColumns
        {
            // The -2 marker stands for the data fields as a group. ApplyFieldAxis adds it to
            // RowAxisFields when a second data field arrives and removes it when one remains, and
            // MoveTotals moves it between the two lists.
            get { return this.ColAxisFields.Contains(-2); }
        }

        public Worksheet4 Sheet
        {
            get { return sheet; }
            set { sheet = value; }
        }

        public bool HasRefreshed
        {
            get { return hasRefreshed; }
        }

        public PivotTable2 Snapshot
        {
            get { return snapshot; }
        }

        public int DataPosition
        {
            // Checks ColAxisFields first through HasDataOnColumns, then RowAxisFields. The result
            // is -1 when neither list holds the marker, because IndexOf returns -1 in that case.
            get
            {
                int position = -1;
                if (this.HasDataOnColumns)
                {
                    position = this.ColAxisFields.IndexOf(-2);
                }
                else
                {
                    position = this.RowAxisFields.IndexOf(-2);
                }
                return position;
            }
        }

        public bool IsSnapshotActive
        {
            get { return snapshotActive; }
            // Turning snapshot mode on clones the current state. Turning it off copies every
            // setting CopySettings handles from the snapshot back into this table and drops the
            // snapshot, so changes made while the mode was on are replaced by the last snapshot.
            // Assigning the value it already has does nothing.
            set
            {
                if (snapshotActive != value)
                {
                    snapshotActive = value;
                    if (snapshotActive)
                    {
                        snapshot = this.Clone();
                        return;
                    }
                    if (snapshot != null)
                    {
                        CopySettings(this, snapshot);
                        snapshot = null;
                    }
                }
            }
        }

        internal bool Updating
        {
            get { return updating; }
            set { updating = value; }
        }

        public PivotTableManager Host
        {
            // The parent cast to PivotTableManager. It is null when the table has no parent or a
            // parent of another type, and CacheIndex relies on that null to pick its fallback.
            get { return (object)base.Parent as PivotTableManager; }
        }

        public IStyleCollection2 Workbook
        {
            get { return this.Host.StyleSet; }
        }

        public bool ShowFieldNames
        {
            get { return this.showFieldNames; }
            set
            {
                // Refreshes only when the value actually changes, so assigning the same value
                // again triggers no layout rebuild. The setters below follow the same pattern.
                if (this.showFieldNames != value)
                {
                    this.showFieldNames = value;
                    this.GetDescendants();
                }
            }
        }

        public int FilterPage
        {
            // FilterPage is one-based while filterPageIndex is zero-based: setting 1 stores 0, and
            // the getter adds 1 back.
            get { return this.filterPageIndex + 1; }
            set
            {
                if (this.filterPageIndex != value - 1)
                {
                    this.filterPageIndex = value - 1;
                    this.GetDescendants();
                }
            }
        }

        public bool CompactRows
        {
            get { return this.compactRows; }
            set
            {
                if (this.compactRows != value)
                {
                    this.compactRows = value;
                    this.GetDescendants();
                }
            }
        }

        public int Indent
        {
            get { return this.IndentLevel; }
            set
            {
                if (this.IndentLevel != value)
                {
                    this.IndentLevel = value;
                    this.GetDescendants();
                }
            }
        }

        public string Comment
        {
            get { return comment; }
            set
            {
                if (comment != value)
                {
                    comment = value;
                    this.GetDescendants();
                }
            }
        }

        public bool AutoResize
        {
            get { return this.AutoResizeOn; }
            set
            {
                if (this.AutoResizeOn != value)
                {
                    this.AutoResizeOn = value;
                    this.GetDescendants();
                }
            }
        }

        public string Separator
        {
            get { return this.separator; }
            set
            {
                if (this.separator != value)
                {
                    this.separator = value;
                    this.GetDescendants();
                }
            }
        }

        public bool ShowErrors
        {
            get { return this.ShowErrorValues; }
            set
            {
                if (this.ShowErrorValues != value)
                {
                    this.ShowErrorValues = value;
                    this.GetDescendants();
                }
            }
        }

        public int BodyStartCol
        {
            get
            {
                // Steps left of StartCol by RowLevelCount + 1 when there are row levels. For
                // example, StartCol 10 with RowLevelCount 2 gives 7; with no levels the result is
                // StartCol itself.
                int col = this.StartCol;
                if (this.RowLevelCount > 0)
                {
                    col -= this.RowLevelCount + 1;
                }
                return col;
            }
        }

        public int BodyEndCol
        {
            // Adds DataWidth to the anchor. For example, StartCol 4 and DataWidth 6 give 10.
            get { return this.StartCol + this.DataWidth; }
        }

        public int BodyStartRow
        {
            get { return this.StartRow; }
        }

        public int BodyEndRow
        {
            get
            {
                // With header levels, the end is at least two units per level below the start. For
                // example, StartRow 5, DataHeight 4 and ColLevelCount 3 give max(9, 11) = 11.
                if (this.ColLevelCount > 0)
                {
                    return Math.Max(this.StartRow + this.DataHeight, this.BodyStartRow + 2 * this.ColLevelCount);
                }
                return this.StartRow + this.DataHeight;
            }
        }

        public int StartCol
        {
            get { return startCol; }
            set { startCol = value; }
        }

        public int DataWidth
        {
            // RowLabelWidth plus the number of row items. Reading RowItems can trigger a refresh
            // when its list is null, and a list that is still null counts as zero.
            get { return this.RowLabelWidth + (this.RowItems != null ? this.RowItems.Count : 0); }
        }

        public int StartRow
        {
            get { return startRow; }
            set { startRow = value; }
        }

        public int DataHeight
        {
            get
            {
                // The count starts at the number of column items. Without MergeLabels it is raised
                // to the number of row-axis entries, and with an empty RowAxisFields it is
                // replaced by the data field count. For example, ColLabelHeight 2, 4 column items,
                // MergeLabels false and 6 row-axis entries give 2 + 6 = 8.
                int count = this.ColItems != null ? this.ColItems.Count : 0;
                if (!this.MergeLabels)
                {
                    count = Math.Max(count, this.RowAxisFields.Count);
                }
                if (this.RowAxisFields.Count == 0)
                {
                    count = this.DataFields.Count;
                }
                return this.ColLabelHeight + count;
            }
        }

        public CellRange4 Bounds
        {
            get
            {
                // Returns the full layout when both sizes are positive, a single cell when only
                // page filters exist, and otherwise a fixed 18 by 3 block at the anchor.
                if (this.DataWidth > 0 && this.DataHeight > 0)
                {
                    return new CellRange4(this.StartCol, this.StartRow, this.DataWidth, this.DataHeight);
                }
                if (this.PageFilters.Count > 0)
                {
                    return new CellRange4(this.StartCol, this.StartRow, 1, 1);
                }
                return new CellRange4(this.StartCol, this.StartRow, 18, 3);
            }
        }

        public RangeList Areas
        {
            get
            {
                // Adds the filter range first, and only when page filters exist, then the table
                // bounds, so callers see the filter area ahead of the body.
                RangeList areas = new RangeList();
                if (this.PageFilters.Count > 0)
                {
                    areas.Add(this.FilterRange);
                }
                areas.Add(this.Bounds);
                return areas;
            }
        }

        public CellRange4 FilterRange
        {
            get
            {
                // Stays the all-default range when there are no page filters. Otherwise it is
                // derived from the anchor and the level counts; for example, 2 column levels give
                // a ColumnCount of 2 * 3 - 1 = 5.
                CellRange4 range = default(CellRange4);
                if (this.PageFilters.Count > 0)
                {
                    range.Row = this.StartCol - this.RowLevelCount - 1;
                    range.Column = this.StartRow;
                    range.RowCount = this.RowLevelCount;
                    range.ColumnCount = this.ColLevelCount * 3 - 1;
                }
                return range;
            }
        }

        public CellRange4 DataBodyRange
        {
            get
            {
                // Starts past the label width and the header height and is sized by the item
                // counts. BuildSubtotalGroups uses it to keep only the conditional-format rules
                // that fall inside the body.
                return new CellRange4
                {
                    Row = this.StartCol + this.RowLabelWidth,
                    Column = this.StartRow + this.ColLabelHeight,
                    RowCount = this.RowItems != null ? this.RowItems.Count : 0,
                    ColumnCount = this.ColItems != null ? this.ColItems.Count : 0
                };
            }
        }

        public CellRange4 SubtotalRowRange
        {
            get
            {
                // Stays default unless ShowAxisData is set. The band is as wide as the data field
                // count when the marker is on RowAxisFields, otherwise 1, and it ends at the last
                // column item. For example, DataStartRow 6, 10 column items and 3 data fields put
                // it at 6 + 10 - 3 = 13 with size 3.
                CellRange4 range = default(CellRange4);
                if (ShowAxisData)
                {
                    int size = this.RowAxisFields.Contains(-2) ? this.DataFields.Count : 1;
                    range.Row = this.DataStartCol;
                    range.Column = this.DataStartRow + (this.ColItems != null ? this.ColItems.Count : 0) - size;
                    range.RowCount = this.RowItems != null ? this.RowItems.Count : 0;
                    range.ColumnCount = size;
                }
                return range;
            }
        }

        public CellRange4 SubtotalColRange
        {
            get
            {
                // Sized like SubtotalRowRange, but positioned one past StartCol instead of at
                // DataStartCol.
                CellRange4 range = default(CellRange4);
                if (ShowAxisData)
                {
                    int size = this.RowAxisFields.Contains(-2) ? this.DataFields.Count : 1;
                    range.Row = this.StartCol + 1;
                    range.Column = this.DataStartRow + (this.ColItems != null ? this.ColItems.Count : 0) - size;
                    range.RowCount = this.RowItems != null ? this.RowItems.Count : 0;
                    range.ColumnCount = size;
                }
                return range;
            }
        }

        public CellRange4 RowTotalsRange
        {
            get
            {
                // The band holds DataFields.Count entries when the marker is on ColAxisFields,
                // otherwise 1, and it ends at the last row item. For example, DataStartCol 3, 8
                // row items and 2 data fields give 3 + 8 - 2 = 9.
                CellRange4 range = default(CellRange4);
                if (ShowAxisData)
                {
                    int size = this.ColAxisFields.Contains(-2) ? this.DataFields.Count : 1;
                    range.Row = this.DataStartCol + (this.RowItems != null ? this.RowItems.Count : 0) - size;
                    range.Column = this.DataStartRow;
                    range.RowCount = size;
                    range.ColumnCount = this.ColItems != null ? this.ColItems.Count : 0;
                }
                return range;
            }
        }

        public CellRange4 ColTotalsRange
        {
            get
            {
                // Positioned like RowTotalsRange. Its other extent is 1 under SingleValueAxis,
                // otherwise the number of ColAxisFields entries, and 0 when that list is null.
                CellRange4 range = default(CellRange4);
                if (ShowAxisData)
                {
                    int size = this.ColAxisFields.Contains(-2) ? this.DataFields.Count : 1;
                    range.Row = this.DataStartCol + (this.RowItems != null ? this.RowItems.Count : 0) - size;
                    range.Column = this.DataStartRow;
                    range.RowCount = size;
                    if (SingleValueAxis)
                    {
                        range.ColumnCount = 1;
                    }
                    else
                    {
                        range.ColumnCount = this.ColAxisFields == null ? 0 : this.ColAxisFields.Count;
                    }
                }
                return range;
            }
        }

        public int DataStartCol
        {
            // First data position after the row labels. HitTest, DataBodyRange and
            // CollectAxisGroups use the same offset.
            get { return this.StartCol + this.RowLabelWidth; }
        }

        public int DataStartRow
        {
            get { return this.StartRow + this.ColLabelHeight; }
        }

        public CellRange4 RowLabelRange
        {
            get
            {
                // The size starts at the row item count.
                CellRange4 range = new CellRange4
                {
                    Row = this.DataStartCol,
                    Column = this.StartRow,
                    RowCount = this.RowItems != null ? this.RowItems.Count : 0,
                    ColumnCount = this.ColLabelHeight - this.StartRow
                };
                // When the marker is on ColAxisFields, the size drops by the data field count. For
                // example, 7 items with 3 data fields leave 4. The reduction is skipped when there
                // are no items at all.
                if (range.RowCount > 0 && this.ColAxisFields.Contains(-2))
                {
                    range.RowCount -= this.DataFields.Count;
                }
                return range;
            }
        }

        public CellRange4 ColLabelRange
        {
            get
            {
                CellRange4 range = new CellRange4
                {
                    Row = this.StartCol,
                    Column = this.DataStartRow,
                    ColumnCount = this.ColItems != null ? this.ColItems.Count : 0,
                    RowCount = this.RowLabelWidth - this.StartCol
                };
                // Mirror of RowLabelRange: column items are reduced by the data field count when
                // the marker is on RowAxisFields.
                if (range.ColumnCount > 0 && this.RowAxisFields.Contains(-2))
                {
                    range.ColumnCount -= this.DataFields.Count;
                }
                return range;
            }
        }

        public CellRange4 HeaderRange
        {
            get
            {
                return new CellRange4
                {
                    Row = this.StartCol,
                    Column = this.StartRow,
                    RowCount = this.RowLabelWidth - this.StartCol,
                    ColumnCount = this.ColLabelHeight - this.StartRow
                };
            }
        }

        public CellRange4 ColFieldRange
        {
            get
            {
                // Empty when no fields are on ColAxisFields. Otherwise the range is one unit deep
                // and either 1 or the field count long, depending on SingleValueAxis, which the
                // constructor turns on.
                if (this.ColAxisFields.Count == 0)
                {
                    return CellRange4.Empty;
                }
                return new CellRange4
                {
                    Row = this.StartCol + this.RowLabelWidth,
                    RowCount = this.ColAxisFields.Count > 0 ? 1 : 0,
                    Column = this.StartRow,
                    ColumnCount = SingleValueAxis ? 1 : this.ColAxisFields.Count
                };
            }
        }

        public CellRange4 RowFieldRange
        {
            get
            {
                // Same shape as ColFieldRange, built from RowAxisFields and placed below the
                // column labels.
                if (this.RowAxisFields.Count == 0)
                {
                    return CellRange4.Empty;
                }
                return new CellRange4
                {
                    Row = this.StartCol,
                    RowCount = this.RowAxisFields.Count > 0 ? 1 : 0,
                    Column = this.StartRow + this.ColLabelHeight,
                    ColumnCount = SingleValueAxis ? 1 : this.RowAxisFields.Count
                };
            }
        }

        public CellRange4 ItemRange
        {
            get
            {
                // Empty when RowAxisFields is empty. Otherwise the length is the column item count
                // minus 1 under SingleValueAxis, or minus the row-axis count. For example, 9 items
                // and 3 row-axis fields without SingleValueAxis give 6.
                if (this.RowAxisFields.Count == 0)
                {
                    return CellRange4.Empty;
                }
                return new CellRange4
                {
                    Row = this.StartCol,
                    RowCount = 1,
                    Column = this.DataStartRow,
                    ColumnCount = (this.ColItems != null ? this.ColItems.Count : 0) - (SingleValueAxis ? 1 : this.RowAxisFields.Count)
                };
            }
        }

        public int TopLeftWidth
        {
            get { return topLeftWidth; }
            set { topLeftWidth = value; }
        }

        public int RowLabelWidth
        {
            get { return rowLabelWidth; }
            set { rowLabelWidth = value; }
        }

        public int ColLabelHeight
        {
            get { return colLabelHeight; }
            set { colLabelHeight = value; }
        }

        public int RowLevelCount
        {
            get { return rowLevelCount; }
            set { rowLevelCount = value; }
        }

        public int ColLevelCount
        {
            get { return colLevelCount; }
            set { colLevelCount = value; }
        }

        public List<int> RowItemIndexes
        {
            get
            {
                // Gives each ColAxisFields entry a header level; an entry shares the previous
                // entry's level when the previous entry had merged set. Example: ColAxisFields [3,
                // -2, 5], field 3 with ShowTotalsRow false and DefaultExpand true. Entry 3 gets 0.
                // The marker gets 1 and sets merged from DefaultExpand. Entry 5 stays at 1. The
                // result is [0, 1, 1].
                if (this.rowItemIndexes == null)
                {
                    List<int> indexes = new List<int>();
                    bool merged = false;
                    int index = -1;
                    for (int i = 0; i < this.ColAxisFields.Count; i++)
                    {
                        if (!merged)
                        {
                            index++;
                        }
                        indexes.Add(index);
                        int fieldIndex = this.ColAxisFields[i];
                        if (fieldIndex == -2)
                        {
                            merged = DefaultExpand;
                        }
                        else
                        {
                            merged = this.PivotFields[fieldIndex].ShowTotalsRow;
                        }
                    }
                    // Cached until the setter assigns a new list. Later changes to ColAxisFields
                    // do not reset it on their own, so whoever changes that list must assign null
                    // here to force recomputation.
                    this.rowItemIndexes = indexes;
                }
                return this.rowItemIndexes;
            }
            set { this.rowItemIndexes = value; }
        }

        public List<PivotFieldSettings> RowItems
        {
            get
            {
                // Lazily filled by triggering a refresh. If refresh is suspended, snapshot mode is
                // on or Updating is set, the list can still be null, which is why callers check
                // for null.
                if (RowItemList == null)
                {
                    this.GetDescendants();
                }
                return RowItemList;
            }
            set { RowItemList = value; }
        }

        public List<PivotFieldSettings> ColItems
        {
            get
            {
                if (ColItemList == null)
                {
                    this.GetDescendants();
                }
                return ColItemList;
            }
            set { ColItemList = value; }
        }

        /// <summary>
        /// Sinks that Reset clears through ClearExtensionSeries and that AttachExtensions walks.
        /// The list is created in the constructor, and Clone does not copy it.
        /// </summary>
        public List<IPivotSink> Extensions
        {
            get { return extensions; }
        }

        public PivotFilterCollection Tracker
        {
            // Assigned once, at the end of the constructor.
            get { return this.tracker; }
            private set { this.tracker = value; }
        }

        public PivotTable2(Worksheet4 sheet)
        {
            // Sets the defaults before the sheet is stored. Each list field is allocated here, so
            // the rest of the class never has to check these lists for null.
            topLeftWidth = -1;
            listeners = new List<WeakReference>();
            extensions = new List<IPivotSink>();
            ShowGrandTotalsRow = true;
            ShowGrandTotalsCol = true;
            ShowRowHeaders = true;
            ShowColHeaders = true;
            ShowFieldButtons = true;
            DefaultIndex = -1;
            flags = new NullableBoolPair();
            PageOrder = -1;
            ShowAxisData = true;
            SingleValueAxis = true;
            DefaultExpand = true;
            PageSize = 5;
            AutoSort = true;
            ValuesCaption = "Values";
            ShowEmptyRows = true;
            ShowEmptyCols = true;
            FillBlankCells = true;
            this.IndentSpacing = 3;
            this.ShowDrillIndicators = true;
            this.MergeLabels = true;
            this.ShowEmptyItems = true;
            this.ShowSubtotalsAtTop = true;
            this.AllowMultipleFilters = true;
            this.ShowTotalRow = true;
            this.ShowTotalColumn = true;
            this.ShowRowGrandTotals = true;
            this.ShowColGrandTotals = true;
            this.ShowPageFieldList = true;
            this.ShowCaption = true;
            this.ShowDataCaption = true;
            this.ShowTitle = true;
            this.ShowAltText = true;
            this.ShowErrorValues = true;
            this.ShowBlankRows = true;
            this.MaxItemCount = 5;
            this.ShowEmptyHeaders = true;
            this.PrintTitles = true;
            this.EnableSort = true;
            this.PivotFields = new List<PivotField2>();
            this.ColAxisFields = new List<int>();
            this.RowAxisFields = new List<int>();
            this.PageFilters = new List<CellLabel>();
            this.DataFields = new List<DataFieldModel>();
            this.ChangedCells = new List<PivotFormatModel>();
            this.SubtotalGroups = new List<ConditionalFormat>();
            this.FormatRules = new List<PivotChartFormat>();
            this.ValueFormats = new List<PivotHierarchy>();
            this.HiddenRowItems = new List<int>();
            this.HiddenColItems = new List<int>();
            this.sheet = sheet;
            // The sheet must be assigned first, because the culture comes from its workbook.
            // NumberFormat and ValuesCaption are then replaced with localized text, so the literal
            // ValuesCaption set above never survives construction.
            CultureInfo culture = this.Sheet.Workbook.Culture.cc;
            NumberFormat = ResourceStrings.PivotGrandTotal(culture);
            ValuesCaption = ResourceStrings.PivotValues(culture);
            // The builders and tracker are created last and receive this table, so any state they
            // read during construction is already initialized.
            layoutBuilder = new PivotLayoutBuilder(this);
            styleRenderer = new TableStyleRenderer(this);
            this.Tracker = new PivotFilterCollection(this);
        }

        public void ShiftCells(CellRange4 source, int row, int column, Worksheet4 target)
        {
            // Reads the cell formats of source from this table's sheet and shifts them so that
            // source's origin lands on (row, column) in target. For example, source.Row 2 and row
            // 10 move every format by 8. Each format is then applied to its shifted ranges through
            // the target's cell values.
            IntervalList ranges = new IntervalList();
            ranges.AddRegion(source);
            RangeMap3<CellFormat3> formats = this.Sheet.GetCellData(ranges, false, true, true, false) as RangeMap3<CellFormat3>;
            formats.Ranges.OffsetRows(row - source.Row, column - source.Column);
            foreach (KeyValuePair<CellFormat3, IntervalList> pair in formats.ToDictionary())
            {
                ((IWorksheetRange)target.CellValues).SetCellStyle(pair.Value, pair.Key, true, false);
            }
        }

        public void Offset(int rows, int columns)
        {
            // Moves only the anchor. Every range property follows automatically, but nothing is
            // refreshed or re-rendered here.
            this.StartRow += rows;
            this.StartCol += columns;
        }

        public void GetDescendants()
        {
            // SuspendRefresh wins over everything. Refresh then runs only when neither snapshot
            // mode nor Updating is active.
            if (SuspendRefresh)
            {
                return;
            }
            if (!snapshotActive && !updating)
            {
                Refresh();
            }
        }

        public void CollectChanges()
        {
            // Records the cells whose style differs from the cached layout. The previous records
            // and their styles are removed first, then the builder's current matrix is compared
            // with CachedLayout over DataWidth by DataHeight.
            StyleSheet styles = ((WorkbookStyleManager)this.Sheet.Workbook.RenderContext).SheetStyleTable;
            int[,] current;
            foreach (PivotFormatModel format in this.ChangedCells)
            {
                styles.RemoveColumnStyle(format.DxfId);
            }
            this.ChangedCells.Clear();
            // The matrix is read only after the old styles are removed, so the comparison sees the
            // layout without this method's previous entries.
            current = layoutBuilder.GetCellIndexMatrix();
            for (int x = 0; x < this.DataWidth; x++)
            {
                for (int y = 0; y < this.DataHeight; y++)
                {
                    if (current[x, y] != CachedLayout[x, y])
                    {
                        CellFormat3 original = styles.GetCellStyle(CachedLayout[x, y]);
                        CellFormat3 changed = styles.GetCellStyle(current[x, y]);
                        // Only the part that Intersects leaves in the changed style is kept; a
                        // format with no applied flags left is not stored.
                        changed.Intersects(original);
                        if (changed.AppliedFlags != 0)
                        {
                            int styleIndex = styles.AddColumnStyle(changed);
                            // The changed cell is mapped back to a pivot area. A style is still
                            // added when HitTest returns null, but no record points to it.
                            FilterSettings area = HitTest(this.StartCol + x, this.StartRow + y);
                            if (area != null)
                            {
                                PivotFormatModel format = new PivotFormatModel();
                                format.DxfId = styleIndex;
                                format.PivotArea = area;
                                this.ChangedCells.Add(format);
                            }
                        }
                    }
                }
            }
        }

        internal void MoveTotals(PivotFieldAxis axis)
        {
            // Moves the -2 data marker between the axis lists and refreshes only when the marker
            // was actually present. AxisRow moves it from RowAxisFields to ColAxisFields, and
            // AxisCol moves it the other way.
            switch (axis)
            {
                case PivotFieldAxis.AxisRow:
                    if (this.RowAxisFields.Contains(-2))
                    {
                        this.RowAxisFields.Remove(-2);
                        this.ColAxisFields.Add(-2);
                        this.GetDescendants();
                    }
                    break;
                case PivotFieldAxis.AxisCol:
                    if (this.ColAxisFields.Contains(-2))
                    {
                        this.ColAxisFields.Remove(-2);
                        this.RowAxisFields.Add(-2);
                        this.GetDescendants();
                    }
                    break;
                case PivotFieldAxis.Hidden:
                    // Hidden takes the marker off both axes, clears every data field and every
                    // IsDataField flag, then refreshes unconditionally.
                    if (this.RowAxisFields.Contains(-2))
                    {
                        this.RowAxisFields.Remove(-2);
                    }
                    if (this.ColAxisFields.Contains(-2))
                    {
                        this.ColAxisFields.Remove(-2);
                    }
                    this.DataFields.Clear();
                    foreach (PivotField2 field in this.PivotFields)
                    {
                        if (field.IsDataField)
                        {
                            field.IsDataField = false;
                        }
                    }
                    this.GetDescendants();
                    break;
                default:
                    // Every other axis value, including AxisPage and AxisValues, is rejected.
                    throw new NotSupportedException();
            }
        }

        public void BuildSubtotalGroups()
        {
            // Rebuilds the list from scratch. With no data fields it stays empty, because there is
            // nothing for a rule's area to refer to.
            this.SubtotalGroups.Clear();
            if (this.DataFields.Count == 0)
            {
                return;
            }
            foreach (ConditionalFormatRule2 rule in ((SheetConditionalFormats)this.Sheet.ConditionalFormats).Rules)
            {
                // Only rules whose whole bounds sit inside DataBodyRange are converted. The range
                // is cloned before it is enumerated.
                IntervalList ranges = rule.Range.Clone();
                if (this.DataBodyRange.Contains(ranges.Bounds))
                {
                    ConditionalFormat group = new ConditionalFormat();
                    group.Rule = rule;
                    List<Dictionary<int, List<int>>> rowGroups = new List<Dictionary<int, List<int>>>();
                    List<Dictionary<int, List<int>>> colGroups = new List<Dictionary<int, List<int>>>();
                    // Outer spans are grouped against ColItems and their inner spans against
                    // RowItems; BuildFilterAreas then crosses the two sets of groups.
                    foreach (TextSpan span in ranges)
                    {
                        CollectAxisGroups(rowGroups, span.Start, span.Length, true);
                        foreach (IndexSpan inner in span.Formats)
                        {
                            CollectAxisGroups(colGroups, inner.Start, inner.Length, false);
                        }
                    }
                    group.PivotAreas = BuildFilterAreas(rowGroups, colGroups);
                    this.SubtotalGroups.Add(group);
                }
            }
        }

        private List<FilterSettings> BuildFilterAreas(List<Dictionary<int, List<int>>> rowGroups, List<Dictionary<int, List<int>>> colGroups)
        {
            // Turns groups into pivot areas. Every row group is paired with every column group,
            // and when only one side has groups each group becomes an area on its own. An area
            // that names no data field gets dataItem (data index 0) at the front.
            List<FilterSettings> areas = new List<FilterSettings>();
            // One shared instance is inserted into every area that lacks a -2 item, so changing it
            // later changes all of those areas.
            FilterItem dataItem = new FilterItem();
            dataItem.Position = -2;
            dataItem.IsVisible = false;
            dataItem.Values.Add(0);
            foreach (Dictionary<int, List<int>> rowGroup in rowGroups)
            {
                foreach (Dictionary<int, List<int>> colGroup in colGroups)
                {
                    FilterSettings area = new FilterSettings();
                    area.IsRepeated = true;
                    area.Index = 0;
                    bool hasData = false;
                    // Column-group items go in before row-group items. AddFilterItem moves -2
                    // items to the front, so the data item always leads the list.
                    foreach (KeyValuePair<int, List<int>> pair in colGroup)
                    {
                        hasData = AddFilterItem(area, hasData, pair);
                    }
                    foreach (KeyValuePair<int, List<int>> pair in rowGroup)
                    {
                        hasData = AddFilterItem(area, hasData, pair);
                    }
                    if (!hasData)
                    {
                        area.Items.Insert(0, dataItem);
                    }
                    else
                    {
                        // A group holding only the -2 key marks the area as collapsed on the
                        // column side or as a total on the row side.
                        if (colGroup.Count == 1 && colGroup.ContainsKey(-2))
                        {
                            area.IsCollapsed = true;
                        }
                        if (rowGroup.Count == 1 && rowGroup.ContainsKey(-2))
                        {
                            area.IsTotal = true;
                        }
                    }
                    areas.Add(area);
                }
            }
            // The cross product is empty when either side has no groups, so the non-empty side is
            // converted alone.
            if (rowGroups.Count == 0 && colGroups.Count != 0)
            {
                AddSingleAxisAreas(colGroups, areas, dataItem, true);
            }
            else if (rowGroups.Count != 0 && colGroups.Count == 0)
            {
                AddSingleAxisAreas(rowGroups, areas, dataItem, false);
            }
            // With no groups at all (for example, the rule spans whole axes), one area covering
            // the first data field is returned.
            if (areas.Count == 0)
            {
                FilterSettings area = new FilterSettings();
                area.IsRepeated = true;
                area.Index = 0;
                area.Items.Add(dataItem);
                areas.Add(area);
            }
            return areas;
        }

        private static void AddSingleAxisAreas(List<Dictionary<int, List<int>>> groups, List<FilterSettings> areas, FilterItem dataItem, bool isColumn)
        {
            foreach (Dictionary<int, List<int>> group in groups)
            {
                FilterSettings area = new FilterSettings();
                area.IsRepeated = true;
                area.Index = 0;
                bool hasData = false;
                foreach (KeyValuePair<int, List<int>> pair in group)
                {
                    hasData = AddFilterItem(area, hasData, pair);
                }
                if (!hasData)
                {
                    area.Items.Insert(0, dataItem);
                }
                else if (group.Count == 1 && group.ContainsKey(-2))
                {
                    if (isColumn)
                    {
                        area.IsCollapsed = true;
                    }
                    else
                    {
                        area.IsTotal = true;
                    }
                }
                areas.Add(area);
            }
        }

        private static bool AddFilterItem(FilterSettings area, bool hasData, KeyValuePair<int, List<int>> pair)
        {
            FilterItem item = new FilterItem();
            item.Position = pair.Key;
            item.IsVisible = false;
            item.Values.AddRange(pair.Value);
            if (pair.Key == -2)
            {
                hasData = true;
                area.Items.Insert(0, item);
            }
            else
            {
                area.Items.Add(item);
            }
            return hasData;
        }

        private void CollectAxisGroups(List<Dictionary<int, List<int>>> groups, int start, int length, bool isColumn)
        {
            Dictionary<int, List<int>> group = new Dictionary<int, List<int>>();
            // A span covering the whole axis adds no group at all, so an empty result on one side
            // means no restriction there.
            if (isColumn && length == this.ColItems.Count || !isColumn && length == this.RowItems.Count)
            {
                return;
            }
            int origin = isColumn ? this.StartRow + this.ColLabelHeight : this.StartCol + this.RowLabelWidth;
            List<PivotFieldSettings> items = isColumn ? this.ColItems : this.RowItems;
            int currentField = -1;
            bool dataAdded = false;
            // Absolute positions are turned into item indexes. For example, with an origin of 5, a
            // span starting at 7 with length 2 visits items 2 and 3.
            for (int index = start - origin; index < start + length - origin; index++)
            {
                PivotNode node = items[index].PivotField;
                List<int> values = null;
                if (node.sourceField != null)
                {
                    // The first item with a field opens the current group, and a change of field
                    // opens a fresh one.
                    if (currentField == -1)
                    {
                        groups.Add(group);
                        currentField = node.sourceField.FieldIndex;
                    }
                    else if (currentField != node.sourceField.FieldIndex)
                    {
                        group = new Dictionary<int, List<int>>();
                        groups.Add(group);
                        currentField = node.sourceField.FieldIndex;
                    }
                }
                else if (node.Parent == null)
                {
                    // A root node with no field is a data-only item. The first one gets its own -2
                    // group seeded with its LevelIndex, or 0 when that is negative; later ones
                    // append their LevelIndex to that group.
                    if (!dataAdded)
                    {
                        dataAdded = true;
                        group = new Dictionary<int, List<int>>();
                        groups.Add(group);
                        values = new List<int>();
                        int dataIndex = items[index].LevelIndex >= 0 ? items[index].LevelIndex : 0;
                        values.Add(dataIndex);
                        group.Add(-2, values);
                        continue;
                    }
                    if (group.TryGetValue(-2, out values))
                    {
                        values.Add(items[index].LevelIndex);
                    }
                    continue;
                }
                // Climbs from the item toward the root while a node has a field or a data group.
                // Each level's position is recorded once under its key, and a repeated position
                // under a data group node starts a new group.
                while (node.sourceField != null || node.group != null)
                {
                    int key = node.sourceField != null ? node.sourceField.FieldIndex : -2;
                    int position = node.position;
                    if (!group.TryGetValue(key, out values))
                    {
                        values = new List<int>();
                        values.Add(position);
                        group.Add(key, values);
                    }
                    else if (!values.Contains(position))
                    {
                        values.Add(position);
                    }
                    else if (node.group != null)
                    {
                        group = new Dictionary<int, List<int>>();
                        groups.Add(group);
                        values = new List<int>();
                        values.Add(position);
                        group.Add(key, values);
                    }
                    node = node.Parent;
                }
            }
        }

        public FilterSettings HitTest(int column, int row)
        {
            if (!this.Bounds.ContainsCell(row, column))
            {
                return null;
            }
            FilterSettings result = new FilterSettings();
            int col = column - this.StartCol;
            int line = row - this.StartRow;
            if (col >= this.RowLabelWidth)
            {
                // Data body: items from both item trees are merged and sorted by position, so the
                // -2 entry leads.
                if (line >= this.ColLabelHeight)
                {
                    col -= this.RowLabelWidth;
                    line -= this.ColLabelHeight;
                    List<FilterItem> items = CollectFilterItems(this.RowItems[col], 0);
                    items.AddRange(CollectFilterItems(this.ColItems[line], 0));
                    items.Sort(ComparePosition);
                    result.Items = items;
                    result.IsRepeated = true;
                    result.Index = 0;
                }
                else
                {
                    col -= this.RowLabelWidth;
                    return GetRowItemArea(col, line);
                }
            }
            else if (col >= this.TopLeftWidth)
            {
                // Header band between TopLeftWidth and the label width: below the header it
                // resolves to a column item, and on the last label unit it becomes a field button.
                if (line >= this.ColLabelHeight)
                {
                    col -= this.TopLeftWidth;
                    line -= this.ColLabelHeight;
                    return GetColItemArea(col, line);
                }
                if (col == this.RowLabelWidth - 1)
                {
                    result.Mode = PivotViewMode.Button;
                    result.IsEnabled = false;
                    result.IsHidden = true;
                    result.IsAutoSize = false;
                    result.Kind = PivotFieldAxis.AxisRow;
                    result.Index = line;
                    // The button's Depth is the ColAxisFields entry whose header level equals the
                    // offset. When several entries share that level, the first one wins.
                    for (int i = 0; i < this.RowItemIndexes.Count; i++)
                    {
                        if (this.RowItemIndexes[i] == line)
                        {
                            result.Depth = this.ColAxisFields[i];
                            break;
                        }
                    }
                }
            }
            else if (col == 0)
            {
                // First unit below the header: offsets within the row-axis count map to that
                // field's button; past them, the remaining offset is formatted as an address
                // caption.
                if (line >= this.ColLabelHeight)
                {
                    line -= this.ColLabelHeight;
                    if (line < this.RowAxisFields.Count)
                    {
                        result.Mode = PivotViewMode.Button;
                        result.IsEnabled = false;
                        result.IsHidden = true;
                        result.IsAutoSize = false;
                        result.Kind = PivotFieldAxis.AxisCol;
                        result.Index = line;
                        if (line < this.RowAxisFields.Count)
                        {
                            result.Depth = this.RowAxisFields[line];
                        }
                    }
                    else
                    {
                        line -= this.RowAxisFields.Count;
                        result.Mode = PivotViewMode.TopRight;
                        result.IsEnabled = false;
                        result.IsHidden = true;
                        result.IsAutoSize = false;
                        result.Index = 0;
                        result.Caption = ToCellAddress(0, line);
                    }
                }
                else if (line == 0)
                {
                    // The top-left corner cell is reported as the origin. Other cells in column 0
                    // of the header return an empty FilterSettings.
                    result.Mode = PivotViewMode.Origin;
                    result.IsEnabled = false;
                    result.IsHidden = true;
                    result.IsAutoSize = false;
                    result.Index = 0;
                }
            }
            return result;
        }

        private static int ComparePosition(FilterItem x, FilterItem y)
        {
            if (x.Position < y.Position)
            {
                return -1;
            }
            if (x.Position > y.Position)
            {
                return 1;
            }
            return 0;
        }

        public bool HasVisibleFields()
        {
            foreach (int fieldIndex in this.RowAxisFields)
            {
                if (fieldIndex >= 0 && this.PivotFields[fieldIndex].ShowTotalsRow)
                {
                    return true;
                }
            }
            return DefaultExpand;
        }

        private static string ToCellAddress(int row, int column)
        {
            // Appends the one-based number to the column name, so a row of 0 produces a trailing
            // 1.
            return CellAddressing.ToColumnName(column) + (row + 1).ToString();
        }

        private FilterSettings GetRowItemArea(int col, int row)
        {
            int index = col;
            PivotFieldSettings item = this.RowItems[index];
            FilterSettings area = new FilterSettings();
            area.IsEnabled = false;
            area.IsHidden = true;
            area.IsAutoSize = false;
            area.Index = 0;
            // With no header levels there is nothing to map, so a bare area is returned.
            if (this.RowItemIndexes.Count == 0)
            {
                return area;
            }
            // Steps back while the level lies above where the current item starts, which lands on
            // the item that owns that level.
            while (row < this.RowItemIndexes[item.Position])
            {
                index--;
                item = this.RowItems[index];
            }
            // When the cell lies after its owning item, the offset becomes 255 at the last item,
            // or when the next item starts at or above this level; otherwise it becomes the
            // distance to the owner.
            if (col > index)
            {
                if (col == this.RowItems.Count - 1 || col < this.RowItems.Count && this.RowItemIndexes[this.RowItems[col + 1].Position] <= row)
                {
                    col = 255;
                }
                else
                {
                    col -= index;
                }
            }
            int level = row;
            // The deepest level the owner covers is its start level plus its item count minus 1;
            // deeper levels are clamped to it.
            int lastLevel = this.RowItemIndexes[this.RowItems[index].Position] + this.RowItems[index].ItemIndexes.Count - 1;
            if (level > lastLevel)
            {
                level = lastLevel;
                if (row == this.ColLabelHeight - 1)
                {
                    row = 255;
                }
                else
                {
                    row -= level;
                }
            }
            int depth = level - item.Position;
            List<FilterItem> items = CollectFilterItems(item, depth);
            items.Sort(ComparePosition);
            area.Items = items;
            // Zero offsets are written as 255 once either offset is non-zero, and the pair is then
            // formatted as an address caption.
            if (col > 0 || row > 0)
            {
                if (col == 0)
                {
                    col = 255;
                }
                if (row == 0)
                {
                    row = 255;
                }
                area.Caption = ToCellAddress(col, row);
            }
            return area;
        }

        private FilterSettings GetColItemArea(int col, int row)
        {
            int index = row;
            PivotFieldSettings item = this.ColItems[index];
            while (col < item.Position)
            {
                index--;
                item = this.ColItems[index];
            }
            if (row > index)
            {
                if (row == this.ColItems.Count - 1 || row < this.ColItems.Count && this.ColItems[row + 1].Position <= col)
                {
                    row = 255;
                }
                else
                {
                    row -= index;
                }
            }
            int level = col;
            int lastLevel = this.ColItems[index].Position + this.ColItems[index].ItemIndexes.Count - 1;
            if (level > lastLevel)
            {
                level = lastLevel;
                if (col == this.RowLabelWidth - 1)
                {
                    col = 255;
                }
                else
                {
                    col -= level;
                }
            }
            int depth = level - item.Position;
            List<FilterItem> items = CollectFilterItems(item, depth);
            items.Sort(ComparePosition);
            FilterSettings area = new FilterSettings();
            area.Items = items;
            area.IsEnabled = false;
            area.IsHidden = true;
            area.IsAutoSize = false;
            area.Index = 0;
            if (col > 0 || row > 0)
            {
                if (col == 0)
                {
                    col = 255;
                }
                if (row == 0)
                {
                    row = 255;
                }
                area.Caption = ToCellAddress(col, row);
            }
            return area;
        }

        private List<FilterItem> CollectFilterItems(PivotFieldSettings settings, int depth = 0)
        {
            int level = settings.Position + depth;
            List<FilterItem> items = new List<FilterItem>();
            PivotNode node = settings.PivotField;
            while (node != null && node.level != level)
            {
                node = node.Parent;
            }
            while (node != null)
            {
                if (node.sourceField != null)
                {
                    FilterItem item = new FilterItem();
                    // Only the starting node, and only when its Placement is 0, is flagged as the
                    // last item.
                    if (node == settings.PivotField && settings.Placement == 0)
                    {
                        item.IsLast = true;
                    }
                    item.Position = node.sourceField.FieldIndex;
                    item.Values.Add(node.position);
                    items.Add(item);
                }
                else if (node.group != null)
                {
                    FilterItem item = new FilterItem();
                    item.Position = -2;
                    // Data group nodes are recorded under -2 with their index in DataFields, which
                    // is -1 if the group is no longer listed there.
                    item.Values.Add(this.DataFields.IndexOf(node.group));
                    items.Add(item);
                }
                node = node.Parent;
            }
            return items;
        }

        public bool RefreshData()
        {
            // Refreshes the cache, realigns the fields by source name, then refreshes the layout.
            // It always reports true.
            this.CacheDefinition.Refresh();
            SyncFields();
            this.GetDescendants();
            return true;
        }

        private void SyncFields()
        {
            // The old list is copied first because the axis lists still hold indexes into it;
            // RemapFieldIndexes uses that copy after the fields are rebuilt to translate them.
            List<PivotField2> oldFields = new List<PivotField2>();
            oldFields.AddRange(this.PivotFields);
            RemoveStaleFields();
            RebuildFields();
            RemapFieldIndexes(oldFields);
        }

        private void RemapFieldIndexes(List<PivotField2> oldFields)
        {
            foreach (CellLabel label in this.PageFilters)
            {
                int fieldIndex = label.Primary;
                if (fieldIndex >= 0)
                {
                    label.Primary = oldFields[fieldIndex].FieldIndex;
                }
            }
            // The loops run backward so RemoveAt does not skip the next entry.
            for (int i = this.ColAxisFields.Count - 1; i >= 0; i--)
            {
                int fieldIndex = this.ColAxisFields[i];
                if (fieldIndex >= 0)
                {
                    this.ColAxisFields[i] = oldFields[fieldIndex].FieldIndex;
                }
                else if (this.DataFields.Count < 2)
                {
                    this.ColAxisFields.RemoveAt(i);
                }
            }
            for (int i = this.RowAxisFields.Count - 1; i >= 0; i--)
            {
                if (this.RowAxisFields[i] >= 0)
                {
                    this.RowAxisFields[i] = oldFields[this.RowAxisFields[i]].FieldIndex;
                }
                else if (this.DataFields.Count < 2)
                {
                    this.RowAxisFields.RemoveAt(i);
                }
            }
            foreach (DataFieldModel dataField in this.DataFields)
            {
                if (dataField.FieldIndex >= 0)
                {
                    dataField.FieldIndex = oldFields[dataField.FieldIndex].FieldIndex;
                }
            }
        }

        private void RebuildFields()
        {
            List<PivotField2> fields = new List<PivotField2>();
            for (int i = 0; i < this.CacheDefinition.Fields.Count; i++)
            {
                PivotField cacheField = this.CacheDefinition.Fields[i];
                bool found = false;
                for (int j = 0; j < this.PivotFields.Count; j++)
                {
                    PivotField2 field = this.PivotFields[j];
                    if (cacheField.Name == field.SourceName)
                    {
                        found = true;
                        field.FieldIndex = i;
                        if (field.IsExpanded)
                        {
                            field.RebuildItems();
                        }
                        fields.Add(field);
                        break;
                    }
                }
                if (!found)
                {
                    fields.Add(new PivotField2(this, i));
                }
            }
            this.PivotFields = fields;
        }

        private void RemoveStaleFields()
        {
            for (int i = this.PivotFields.Count - 1; i >= 0; i--)
            {
                PivotField2 field = this.PivotFields[i];
                bool found = false;
                for (int j = 0; j < this.CacheDefinition.Fields.Count; j++)
                {
                    if (this.CacheDefinition.Fields[j].Name == field.SourceName)
                    {
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    this.PivotFields.RemoveAt(i);
                    // Each axis clears only the first matching entry. Hidden fields need no extra
                    // cleanup, and a value field is cleaned up only while IsDataField is set.
                    switch (field.Axis)
                    {
                        case PivotFieldAxis.AxisPage:
                            for (int j = this.PageFilters.Count - 1; j >= 0; j--)
                            {
                                if (this.PageFilters[j].Primary == field.FieldIndex)
                                {
                                    this.PageFilters.RemoveAt(j);
                                    break;
                                }
                            }
                            break;
                        case PivotFieldAxis.AxisRow:
                            this.ColAxisFields.Remove(field.FieldIndex);
                            break;
                        case PivotFieldAxis.AxisCol:
                            this.RowAxisFields.Remove(field.FieldIndex);
                            break;
                        case PivotFieldAxis.AxisValues:
                            if (field.IsDataField)
                            {
                                for (int j = this.DataFields.Count - 1; j >= 0; j--)
                                {
                                    if (this.DataFields[j].FieldIndex == field.FieldIndex)
                                    {
                                        this.DataFields.RemoveAt(j);
                                        break;
                                    }
                                }
                            }
                            break;
                    }
                }
            }
        }

        public void ResetFieldFlags()
        {
            // Updating is raised so that any GetDescendants call made while the field flags change
            // skips the refresh. Each field's total and drill flags are set from the table-wide
            // settings.
            if (this.PivotFields != null)
            {
                this.Updating = true;
                foreach (PivotField2 field in this.PivotFields)
                {
                    field.ShowTotalsRow = SingleValueAxis;
                    field.ColumnTotalsEnabled = this.ShowDrillIndicators;
                }
                this.Updating = false;
            }
        }

        public void TakeSnapshot()
        {
            // Replaces the snapshot regardless of whether snapshot mode is on.
            snapshot = this.Clone();
        }

        public void Refresh()
        {
            // Skips nested calls. The finally block clears the guard and marks the table as
            // refreshed, even when the rebuild throws.
            if (refreshing)
            {
                return;
            }
            refreshing = true;
            try
            {
                layoutBuilder.Rebuild();
                if (snapshotActive)
                {
                    // In snapshot mode, the snapshot is retaken after each rebuild, so turning the
                    // mode off restores the state of the last refresh.
                    TakeSnapshot();
                }
                this.NotifyListeners();
            }
            finally
            {
                refreshing = false;
                hasRefreshed = true;
            }
        }

        public void SetFieldAxis(int fieldIndex, int dataIndex, PivotFieldAxis axis, bool addData, bool removeOnly)
        {
            if (ApplyFieldAxis(fieldIndex, dataIndex, axis, addData, removeOnly))
            {
                this.GetDescendants();
            }
        }

        private bool ApplyFieldAxis(int fieldIndex, int dataIndex, PivotFieldAxis axis, bool addData, bool removeOnly)
        {
            bool changed = true;
            PivotField2 field = this.PivotFields[fieldIndex];
            // A field already last on the same page, row or column axis is left alone; value moves
            // always count as changes.
            if (field.Axis == axis)
            {
                switch (axis)
                {
                    case PivotFieldAxis.AxisPage:
                        if (this.PageFilters.Count > 0 && this.PageFilters[this.PageFilters.Count - 1].Primary == fieldIndex)
                        {
                            changed = false;
                        }
                        break;
                    case PivotFieldAxis.AxisRow:
                        if (this.ColAxisFields.Count > 0 && this.ColAxisFields[this.ColAxisFields.Count - 1] == fieldIndex)
                        {
                            changed = false;
                        }
                        break;
                    case PivotFieldAxis.AxisCol:
                        if (this.RowAxisFields.Count > 0 && this.RowAxisFields[this.RowAxisFields.Count - 1] == fieldIndex)
                        {
                            changed = false;
                        }
                        break;
                }
            }
            if (changed)
            {
                switch (axis)
                {
                    case PivotFieldAxis.AxisPage:
                        for (int i = 0; i < this.PageFilters.Count; i++)
                        {
                            if (this.PageFilters[i].Primary == fieldIndex)
                            {
                                this.PageFilters.RemoveAt(i);
                                break;
                            }
                        }
                        break;
                    case PivotFieldAxis.AxisRow:
                        for (int i = 0; i < this.ColAxisFields.Count; i++)
                        {
                            if (this.ColAxisFields[i] == fieldIndex)
                            {
                                this.ColAxisFields.RemoveAt(i);
                                break;
                            }
                        }
                        break;
                    case PivotFieldAxis.AxisCol:
                        for (int i = 0; i < this.RowAxisFields.Count; i++)
                        {
                            if (this.RowAxisFields[i] == fieldIndex)
                            {
                                this.RowAxisFields.RemoveAt(i);
                                break;
                            }
                        }
                        break;
                    case PivotFieldAxis.AxisValues:
                        // Values are removed by position in DataFields. When only one data field
                        // remains, the -2 marker is taken off both axes.
                        if (dataIndex >= 0)
                        {
                            this.DataFields.RemoveAt(dataIndex);
                            if (this.DataFields.Count == 1)
                            {
                                this.ColAxisFields.Remove(-2);
                                this.RowAxisFields.Remove(-2);
                            }
                        }
                        break;
                }
                // Only the first occurrence is removed above. The field is then appended, so it
                // ends up last on its new axis.
                if (!removeOnly)
                {
                    switch (field.Axis)
                    {
                        case PivotFieldAxis.AxisPage:
                            this.PageFilters.Add(new CellLabel { Primary = fieldIndex });
                            break;
                        case PivotFieldAxis.AxisRow:
                            this.ColAxisFields.Add(fieldIndex);
                            break;
                        case PivotFieldAxis.AxisCol:
                            this.RowAxisFields.Add(fieldIndex);
                            break;
                        case PivotFieldAxis.AxisValues:
                            if (addData)
                            {
                                DataFieldModel dataField = new DataFieldModel(this) { FieldIndex = fieldIndex };
                                dataField.Name = MakeUniqueName(dataField.Name);
                                this.DataFields.Add(dataField);
                                // A second data field brings the -2 marker onto RowAxisFields,
                                // unless either axis already has it.
                                if (this.DataFields.Count > 1 && !this.ColAxisFields.Contains(-2) && !this.RowAxisFields.Contains(-2))
                                {
                                    this.RowAxisFields.Add(-2);
                                }
                            }
                            break;
                    }
                }
            }
            // IsDataField becomes true exactly when any remaining data field still uses this
            // field.
            field.IsDataField = false;
            foreach (DataFieldModel dataField in this.DataFields)
            {
                if (dataField.FieldIndex == fieldIndex)
                {
                    field.IsDataField = true;
                    break;
                }
            }
            return changed;
        }

        internal string MakeUniqueName(string baseName)
        {
            string name = baseName;
            int suffix = 2;
            bool duplicate;
            do
            {
                duplicate = false;
                foreach (DataFieldModel dataField in this.DataFields)
                {
                    if (dataField.Name.Equals(name))
                    {
                        name = baseName + suffix.ToString();
                        duplicate = true;
                        suffix++;
                        break;
                    }
                }
            } while (duplicate);
            return name;
        }

        public void ClearLayoutCache()
        {
            // Delegates to the builder's dimension update; nothing is cleared here directly.
            layoutBuilder.UpdateLayoutDimensions();
        }

        public void SetFieldsExpanded(bool refresh = true)
        {
            // Calls Remove(false) on every field. The refresh can be skipped, as Reset does, when
            // more changes follow.
            foreach (PivotField2 field in this.PivotFields)
            {
                field.Remove(false);
            }
            if (refresh)
            {
                this.GetDescendants();
            }
        }

        public void Reset()
        {
            // Clears formats, extension series and the pivot area, resets each field, empties
            // every axis and item list, and sets the minimal sizes. It notifies listeners directly
            // instead of refreshing.
            this.FormatRules.Clear();
            this.ClearExtensionSeries();
            this.ClearCache();
            this.SetFieldsExpanded(false);
            foreach (PivotField2 field in this.PivotFields)
            {
                field.Reset();
            }
            this.ColAxisFields.Clear();
            this.RowAxisFields.Clear();
            this.PageFilters.Clear();
            this.DataFields.Clear();
            // The item getters run here; if a list is still null, they trigger a refresh first.
            this.RowItems.Clear();
            this.ColItems.Clear();
            this.ValueFormats.Clear();
            this.HiddenRowItems.Clear();
            this.HiddenColItems.Clear();
            this.TopLeftWidth = 1;
            this.RowLabelWidth = 1;
            this.ColLabelHeight = 0;
            this.NotifyListeners();
        }

        private void ClearExtensionSeries()
        {
            // Clears the series held by each registered extension.
            foreach (IPivotSink extension in this.Extensions)
            {
                extension.ClearSeries();
            }
        }

        internal void AttachExtensions()
        {
            // Calls Detach on each registered extension.
            foreach (IPivotSink extension in this.Extensions)
            {
                extension.Detach();
            }
        }

        public void ClearCache()
        {
            // Delegates to the builder's pivot-area clearing.
            layoutBuilder.ClearPivotArea();
        }

        public PivotTable2 Clone()
        {
            // The constructor runs again for the copy, creating its own builders, tracker and
            // localized captions before the settings are copied over. Listeners, extensions,
            // snapshot state, ChangedCells and SubtotalGroups are not copied.
            PivotTable2 copy = new PivotTable2(sheet);
            CopySettings(copy, this);
            return copy;
        }

        private static void CopySettings(PivotTable2 target, PivotTable2 source)
        {
            target.ShowGrandTotalsRow = source.ShowGrandTotalsRow;
            target.ShowGrandTotalsCol = source.ShowGrandTotalsCol;
            target.ShowRowHeaders = source.ShowRowHeaders;
            target.ShowColHeaders = source.ShowColHeaders;
            target.ShowFieldButtons = source.ShowFieldButtons;
            target.RepeatItemLabels = source.RepeatItemLabels;
            target.AutoFormat = source.AutoFormat;
            target.DefaultIndex = source.DefaultIndex;
            // CacheDefinition and FilterArea are shared by reference rather than cloned.
            target.CacheDefinition = source.CacheDefinition;
            target.CachedIndex = source.CachedIndex;
            target.PageOrder = source.PageOrder;
            target.ShowAxisData = source.ShowAxisData;
            target.DataCaption = source.DataCaption;
            target.ColLevelCount = source.ColLevelCount;
            target.RowAxisFields = new List<int>();
            target.RowAxisFields.AddRange(source.RowAxisFields);
            target.HiddenColItems = new List<int>();
            target.HiddenColItems.AddRange(source.HiddenColItems);
            // Reading the source item lists through their getters can trigger a refresh on the
            // source when a list is null.
            if (source.ColItems != null)
            {
                target.ColItems = new List<PivotFieldSettings>();
                foreach (PivotFieldSettings item in source.ColItems)
                {
                    target.ColItems.Add(item.Clone());
                }
            }
            target.SingleValueAxis = source.SingleValueAxis;
            target.DefaultExpand = source.DefaultExpand;
            target.PageSize = source.PageSize;
            target.AutoSort = source.AutoSort;
            target.ValuesCaption = source.ValuesCaption;
            target.DataFields = new List<DataFieldModel>();
            foreach (DataFieldModel dataField in source.DataFields)
            {
                // Data fields and pivot fields are cloned with target as their owner, so the
                // copies refer to the new table.
                target.DataFields.Add(dataField.Clone(target));
            }
            target.UseCustomSort = source.UseCustomSort;
            target.RepeatRowLabels = source.RepeatRowLabels;
            target.ShowEmptyRows = source.ShowEmptyRows;
            target.ShowEmptyCols = source.ShowEmptyCols;
            target.FillBlankCells = source.FillBlankCells;
            target.comment = source.Comment;
            target.EnableRefresh = source.EnableRefresh;
            target.EnableHighlight = source.EnableHighlight;
            target.PivotFields = new List<PivotField2>();
            foreach (PivotField2 field in source.PivotFields)
            {
                target.PivotFields.Add(field.CloneFor(target));
            }
            target.FilterArea = source.FilterArea;
            target.StartCol = source.StartCol;
            target.StartRow = source.StartRow;
            target.ColLabelHeight = source.ColLabelHeight;
            target.RowLabelWidth = source.RowLabelWidth;
            target.TopLeftWidth = source.TopLeftWidth;
            target.NumberFormat = source.NumberFormat;
            target.HasColumnHeaders = source.HasColumnHeaders;
            target.PrintTitles = source.PrintTitles;
            target.EnableSort = source.EnableSort;
            target.HasRowHeaders = source.HasRowHeaders;
            target.filterPageIndex = source.filterPageIndex;
            target.IsOutline = source.IsOutline;
            target.ShowButtonRow = source.ShowButtonRow;
            target.showFieldNames = source.ShowFieldNames;
            target.IndentSpacing = source.IndentSpacing;
            target.separator = source.Separator;
            target.AutoFit = source.AutoFit;
            target.DataHeader = source.DataHeader;
            target.ShowDrillIndicators = source.ShowDrillIndicators;
            target.MergeLabels = source.MergeLabels;
            target.PageFilters = new List<CellLabel>();
            foreach (CellLabel label in source.PageFilters)
            {
                target.PageFilters.Add(label.Clone());
            }
            target.compactRows = source.CompactRows;
            target.PageFieldCaption = source.PageFieldCaption;
            target.IndentLevel = source.Indent;
            target.ValueFormats = new List<PivotHierarchy>();
            foreach (PivotHierarchy format in source.ValueFormats)
            {
                target.ValueFormats.Add(format.Clone());
            }
            target.ShowEmptyItems = source.ShowEmptyItems;
            target.IsTabular = source.IsTabular;
            target.ShowRepeatedLabels = source.ShowRepeatedLabels;
            target.ColAxisFields = new List<int>();
            target.ColAxisFields.AddRange(source.ColAxisFields);
            target.ShowSubtotalsAtTop = source.ShowSubtotalsAtTop;
            target.SubtotalCaption = source.SubtotalCaption;
            target.HiddenRowItems = new List<int>();
            target.HiddenRowItems.AddRange(source.HiddenRowItems);
            if (source.RowItems != null)
            {
                target.RowItems = new List<PivotFieldSettings>();
                foreach (PivotFieldSettings item in source.RowItems)
                {
                    target.RowItems.Add(item.Clone());
                }
            }
            target.RowLevelCount = source.RowLevelCount;
            target.AllowMultipleFilters = source.AllowMultipleFilters;
            target.IsHiddenLayout = source.IsHiddenLayout;
            target.IsCompactLayout = source.IsCompactLayout;
            target.ShowTotalRow = source.ShowTotalRow;
            target.ShowTotalColumn = source.ShowTotalColumn;
            target.ShowRowGrandTotals = source.ShowRowGrandTotals;
            target.ShowColGrandTotals = source.ShowColGrandTotals;
            target.ShowPageFieldList = source.ShowPageFieldList;
            target.ShowCaption = source.ShowCaption;
            target.AutoResizeOn = source.AutoResize;
            target.ShowDataCaption = source.ShowDataCaption;
            target.ShowTitle = source.ShowTitle;
            target.ShowPageBreaks = source.ShowPageBreaks;
            target.ShowAltText = source.ShowAltText;
            target.ShowErrorValues = source.ShowErrors;
            target.ShowBlankRows = source.ShowBlankRows;
            target.HasCustomSort = source.HasCustomSort;
            target.KeepAlive = source.KeepAlive;
            target.FilterLabel = source.FilterLabel;
            target.ShowBlankCols = source.ShowBlankCols;
            target.DisplayName = source.DisplayName;
            target.MaxItemCount = source.MaxItemCount;
            target.IsMultiSelect = source.IsMultiSelect;
            target.EmptyCellText = source.EmptyCellText;
            target.ShowEmptyHeaders = source.ShowEmptyHeaders;
        }

        public List<int> SelectItems(string fieldName, List<string> captions)
        {
            List<int> selected = new List<int>();
            if (captions != null)
            {
                bool found = false;
                foreach (PivotField2 field in this.PivotFields)
                {
                    if (field.CustomName == fieldName)
                    {
                        foreach (PivotItem3 item in field.ItemCollection)
                        {
                            // Only items whose Source is Index are touched.
                            if (item.Source == PivotSubtotalType.Index)
                            {
                                // Refresh is suppressed on the item while its state changes, and
                                // the whole layout is refreshed once after the loop.
                                item.SuppressRefresh = true;
                                if (captions.Contains(item.Caption))
                                {
                                    item.Selected = false;
                                    selected.Add(item.Index);
                                }
                                else
                                {
                                    item.Selected = true;
                                }
                                item.SuppressRefresh = false;
                            }
                        }
                        found = true;
                        break;
                    }
                }
                if (found)
                {
                    this.GetDescendants();
                }
            }
            return selected;
        }

        public void RegisterListener(IPivotListener listener)
        {
            if (listener == null)
            {
                return;
            }
            for (int i = listeners.Count - 1; i >= 0; i--)
            {
                WeakReference reference = listeners[i];
                if (reference.IsAlive)
                {
                    if (reference.Target == (object)listener)
                    {
                        return;
                    }
                }
                else
                {
                    listeners.Remove(reference);
                }
            }
            listeners.Add(new WeakReference(listener));
        }

        public void NotifyListeners()
        {
            for (int i = listeners.Count - 1; i >= 0; i--)
            {
                WeakReference reference = listeners[i];
                if (reference.IsAlive)
                {
                    ((IPivotListener)reference.Target).Refresh();
                }
                else
                {
                    listeners.Remove(reference);
                }
            }
        }

        internal List<PivotSubtotalType> GetSubtotalFunctions(SubtotalType subtotals)
        {
            List<PivotSubtotalType> functions = new List<PivotSubtotalType>();
            if (subtotals.HasFlag(SubtotalType.Automatic))
            {
                functions.Add(PivotSubtotalType.Default);
            }
            if (subtotals.HasFlag(SubtotalType.Sum))
            {
                functions.Add(PivotSubtotalType.Sum);
            }
            if (subtotals.HasFlag(SubtotalType.Count))
            {
                functions.Add(PivotSubtotalType.CountA);
            }
            if (subtotals.HasFlag(SubtotalType.Average))
            {
                functions.Add(PivotSubtotalType.Avg);
            }
            if (subtotals.HasFlag(SubtotalType.Max))
            {
                functions.Add(PivotSubtotalType.Max);
            }
            if (subtotals.HasFlag(SubtotalType.Min))
            {
                functions.Add(PivotSubtotalType.Min);
            }
            if (subtotals.HasFlag(SubtotalType.Product))
            {
                functions.Add(PivotSubtotalType.Product);
            }
            if (subtotals.HasFlag(SubtotalType.CountNums))
            {
                functions.Add(PivotSubtotalType.Count);
            }
            if (subtotals.HasFlag(SubtotalType.StdDev))
            {
                functions.Add(PivotSubtotalType.StdDev);
            }
            if (subtotals.HasFlag(SubtotalType.StdDevP))
            {
                functions.Add(PivotSubtotalType.StdDevP);
            }
            if (subtotals.HasFlag(SubtotalType.Var))
            {
                functions.Add(PivotSubtotalType.Var);
            }
            if (subtotals.HasFlag(SubtotalType.VarP))
            {
                functions.Add(PivotSubtotalType.VarP);
            }
            return functions;
        }

        internal RangeMap3<CellFormat3> QueryCells(CellRange4 range)
        {
            return styleRenderer.GetCellFormats(range);
        }

        internal RunList<string> QueryStrings(CellRange4 range)
        {
            return styleRenderer.GetCellStyleNames(range);
        }

        internal RangeMap3<BorderLine2> QueryItems(CellRange4 range)
        {
            return styleRenderer.GetColumnBorders(range);
        }

        internal RangeMap3<BorderLine2> QueryValues(CellRange4 range)
        {
            return styleRenderer.GetRowBorders(range);
        }

        internal double? GetDataValue(string dataFieldName, Dictionary<string, string> itemsByField)
        {
            DataFieldModel dataField = null;
            foreach (DataFieldModel candidate in this.DataFields)
            {
                if (candidate.Name == dataFieldName)
                {
                    dataField = candidate;
                    break;
                }
            }
            if (dataField == null)
            {
                foreach (DataFieldModel candidate in this.DataFields)
                {
                    if (this.PivotFields[candidate.BaseField].CustomName == dataFieldName)
                    {
                        dataField = candidate;
                        break;
                    }
                }
            }
            if (dataField == null)
            {
                return null;
            }
            Dictionary<PivotField2, PivotItem3> selection = new Dictionary<PivotField2, PivotItem3>();
            Dictionary<string, int> indexByName = new Dictionary<string, int>();
            // Maps custom names to field indexes. Dictionary.Add throws ArgumentException if two
            // fields share a custom name.
            foreach (PivotField2 field in this.PivotFields)
            {
                indexByName.Add(field.CustomName, field.FieldIndex);
            }
            foreach (KeyValuePair<string, string> pair in itemsByField)
            {
                if (!indexByName.ContainsKey(pair.Key))
                {
                    return null;
                }
                PivotField2 field = this.PivotFields[indexByName[pair.Key]];
                PivotItem3 item = this.FindItem(field, pair.Value);
                if (item == null)
                {
                    return null;
                }
                selection.Add(field, item);
            }
            return this.ComputeDataValue(dataField, selection);
        }

        private PivotItem3 FindItem(PivotField2 field, string caption)
        {
            foreach (PivotItem3 item in field.ItemCollection)
            {
                if (item.Caption == caption)
                {
                    return item;
                }
            }
            return null;
        }

        private double? ComputeDataValue(DataFieldModel dataField, Dictionary<PivotField2, PivotItem3> selection)
        {
            bool checkColumns = true;
            if (this.ColAxisFields.Contains(-2))
            {
                checkColumns = false;
            }
            if (checkColumns)
            {
                foreach (PivotFieldSettings item in this.ColItems)
                {
                    if (item.LevelIndex >= 0)
                    {
                        _ = this.DataFields[item.LevelIndex];
                    }
                }
            }
            return null;
        }

        internal List<CellRange4> GetItemRanges(Dictionary<int, int> items, string dataFieldName)
        {
            return layoutBuilder.FindCellRanges(items, dataFieldName);
        }

        internal string GetCellText(int row, int column, bool relative)
        {
            return layoutBuilder.BuildGetPivotDataFormula(row, column, relative);
        }

        internal int GetItemIndex(string name)
        {
            return layoutBuilder.GetFieldIndexByName(name);
        }

        internal void Recalculate()
        {
            layoutBuilder.ApplyFormatting();
        }

        public void AddField()
        {
            PivotField2 field = new PivotField2(this, this.CacheDefinition.Fields.Count - 1);
            this.PivotFields.Add(field);
        }

        public void RemoveField(int fieldIndex)
        {
            PivotField2 field = this.PivotFields.Find(f => f.FieldIndex == fieldIndex);
            if (field == null)
            {
                return;
            }
            foreach (DataFieldModel dataField in this.DataFields.FindAll(d => d.FieldIndex == fieldIndex))
            {
                field.Axis = PivotFieldAxis.Hidden;
                PivotFieldAxis axis = dataField == null ? field.Axis : PivotFieldAxis.AxisValues;
                field.PivotTable.SetFieldAxis(field.FieldIndex, field.PivotTable.DataFields.IndexOf(dataField), axis, false, true);
            }
            this.PivotFields.Remove(field);
        }

        public List<PivotItem3> GetFieldItems(PivotField2 field)
        {
            List<int> usedFields = new List<int>();
            Dictionary<int, List<KeyValuePair<int, PivotItem2>>> itemsByField;
            List<KeyValuePair<int, PivotItem2>> entries;
            List<PivotItem3> result;
            foreach (DataFieldModel dataField in this.DataFields)
            {
                if (usedFields.Contains(dataField.FieldIndex))
                {
                    throw new NotSupportedException(ResourceStrings.ExceptionNotSupportCalculatedItem2);
                }
                usedFields.Add(dataField.FieldIndex);
            }
            itemsByField = this.CacheDefinition.ItemsByField;
            // A missing entry is added to the cache's shared map, so this call can change the
            // cache.
            if (!itemsByField.ContainsKey(field.FieldIndex))
            {
                itemsByField.Add(field.FieldIndex, new List<KeyValuePair<int, PivotItem2>>());
            }
            entries = this.CacheDefinition.ItemsByField[field.FieldIndex];
            result = new List<PivotItem3>();
            if (entries != null)
            {
                foreach (KeyValuePair<int, PivotItem2> entry in entries)
                {
                    // Each cache entry is matched to the field item with the same index; List.Find
                    // yields null when there is no match, and that null is kept in the result.
                    result.Add(field.ItemCollection.Find(item => item.Index == entry.Key));
                }
            }
            return result;
        }
    }
}
