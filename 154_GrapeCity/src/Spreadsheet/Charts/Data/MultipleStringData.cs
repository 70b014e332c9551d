/*
 * Supplies multi-level category labels for a chart series from a worksheet formula that can span
 * several rows or columns. LoadFormulaBindings registers the formula with the calc engine. On
 * evaluation, OnCollectValues reads the referenced cells into a MultiLevelStringCache instead of
 * returning a flat array, and LevelCount, PointCount and GetValue read that cache after calling
 * EnsureEvaluated. An optional filter narrows the source to one level. The filter is either an
 * explicit range or a level number that is resolved to a concrete row or column during collection.
 * Import and Export move the formula, the cache and the filter to and from chart XML.
 */
using System;
using System.Xml;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.IO.OpenXml.Readers;

#nullable enable
namespace GrapeCity.Spreadsheet.Charts.Data
{
    internal class MultipleStringData : CellRangeDataSource<StringValue>
    {
        /// <summary>
        /// Set by SetOwner; DisplayHidden and ChartObject read it, so SetOwner must run before
        /// evaluation.
        /// </summary>
        private ChartObject _chartObj = null!;

        /// <summary>
        /// Formula direction of the Data source.
        /// </summary>
        private FormulaDirection _fomulaDirection;

        /// <summary>
        /// cached multi level values
        /// </summary>
        internal MultiLevelStringCache? _multiLvlStrCache;

        /// <summary>
        /// represents the reference of the filter result (the value of _filterLevel).
        /// </summary>
        private WorksheetReference FilterReference;

        /// <summary>
        /// Filter formula text held from construction or import until LoadFormulaBindings can parse
        /// it against a worksheet; set to null once parsed.
        /// </summary>
        private string? _filterRef;

        /// <summary>
        /// the level of labels for filtering
        /// </summary>
        private int _filterLevel;

        /// <summary>
        /// Both constructors start with no filter: an empty FilterReference and level -1.
        /// </summary>
        public MultipleStringData()
        {
            FilterReference = WorksheetReference.Empty;
            _filterLevel = -1;
        }

        public MultipleStringData(string formula, string? filterFormula = null)
        {
            _refersTo = formula;

            // filter ref will be handle at LoadFormulaBindings method
            _filterRef = filterFormula;
            FilterReference = WorksheetReference.Empty;
            _filterLevel = -1;
        }

        /// <summary>
        /// The clone shares the same cache object and copies the filter state, but the pending
        /// filter text in _filterRef is not carried over.
        /// </summary>
        override internal CellRangeDataSource<StringValue> Clone(bool cloneFormula)
        {
            MultipleStringData newInstance = (MultipleStringData)base.Clone(cloneFormula);
            newInstance._fomulaDirection = _fomulaDirection;
            newInstance._multiLvlStrCache = _multiLvlStrCache;
            newInstance._filterLevel = _filterLevel;
            newInstance.FilterReference = FilterReference;
            return newInstance;
        }

        /// <summary>
        /// Gets the formula direction of the Data source.
        /// </summary>
        internal FormulaDirection FormulaDirection
        {
            get => _fomulaDirection;
            // The source is marked dirty only on a real change, because the direction decides
            // whether columns or rows become levels.
            set
            {
                if (_fomulaDirection != value)
                {
                    _fomulaDirection = value;
                    SetDirty(false, false);
                }
            }
        }

        /// <summary>
        /// Set the level as filter source. The level index is relative to the base of the chart range.
        /// </summary>
        internal int FilterLevel
        {
            // Returns -1 for no filter, -3 for a filter on the series itself with no level chosen,
            // and otherwise a level number. An explicit filter range has _filterLevel below 0, so
            // its level is its offset from the series range.
            get
            {
                if (FilterReference.IsEmpty)
                    return -1;

                // valid filter has been set
                Reference range = FilterReference._range;
                if (range.IsEmpty() && _filterLevel < 0)
                    return -3;

                // its own data
                Reference thisRange = Reference._range;
                if (_filterLevel < 0)
                {
                    // With the Row direction each column is a level, so the column offset is used;
                    // otherwise the row offset is used. Example: the series starts at row 3 and
                    // the filter range at row 5, with a non-Row direction, which gives level 2.
                    bool isRow = _fomulaDirection != FormulaDirection.Row;
                    return isRow ? range.Row - thisRange.Row : range.Column - thisRange.Column;
                }

                return _filterLevel;
            }
            // -1 removes the filter, -2 is ignored, -3 sets the self-filter marker, and 0 or more
            // selects a level. Other negative values change nothing.
            set
            {
                switch (value)
                {
                    case -1:
                        FilterReference = WorksheetReference.Empty;
                        _filterLevel = -1;
                        SetDirty(false, false);
                        break;
                    case -2:
                        break;
                    case -3:
                        _filterLevel = -1;
                        FilterReference = new WorksheetReference(Reference.Worksheet, GrapeCity.Spreadsheet.Reference.Empty);
                        SetDirty(false, false);
                        break;
                    default:
                        if (value >= 0)
                        {
                            _filterLevel = value;
                            // The range is left empty so that OnCollectValues resolves this level
                            // to an actual row or column on the next evaluation.
                            FilterReference = new WorksheetReference(Reference.Worksheet, GrapeCity.Spreadsheet.Reference.Empty);
                            SetDirty(false, false);
                        }

                        break;
                }
            }
        }

        /// <summary>
        /// When a data change reaches this source and a level filter is active, the resolved range
        /// is emptied so the level is looked up again. An edit can change which row or column holds
        /// that level.
        /// </summary>
        private protected override bool SetDirty(ref CalcEngine.DependentCellsData dependentCellsData)
        {
            int index = dependentCellsData.ProcessingIndex;
            // The lower bound keeps index + 1 a valid, non-negative slot in ProcessingRanges.
            if (-1 <= index && (dependentCellsData.ProcessingRanges[index + 1].Flags & CalcEngine.DependentRangeTypes.Data) != 0)
            {
                // clear filter ref while value has been changed
                if (_filterLevel >= 0)
                {
                    FilterReference._range = GrapeCity.Spreadsheet.Reference.Empty;
                }
            }

            return base.SetDirty(ref dependentCellsData);
        }

        private protected override bool DisplayHidden => _chartObj.DisplayHidden;

        /// <summary>
        /// The formula may name several areas.
        /// </summary>
        private protected override bool AllowMultiRanges => true;

        /// <summary>
        /// Returns true only when the formula is non-empty and was registered with the workbook's
        /// names. Only then are the owner and the engine attachment set and the pending filter
        /// parsed.
        /// </summary>
        internal bool LoadFormulaBindings(Workbook workbook, ChartObject chartObj, bool isA1, ICellRangeDataSourceOwner<StringValue>? owner)
        {
            // A chart placed on a worksheet resolves the formula against that sheet; otherwise the
            // active sheet is used.
            Worksheet worksheet = chartObj.WorksheetDrawing != null ? chartObj.Worksheet! : workbook.ActiveSheet;

            string refersTo = _refersTo!;
            if (!string.IsNullOrEmpty(refersTo))
            {
                if (workbook._names.AddExternalVariable(worksheet, 0, 0, null, this, refersTo, isA1, null, false))
                {
                    SetOwner(chartObj, owner);
                    AttachToCalcEngine();
                    if (_filterRef != null)
                    {
                        // If the filter text cannot be parsed, it stays pending in _filterRef and
                        // FilterReference keeps whatever marker import set.
                        if (UI.UIHelper.ParseRangeReference(worksheet, 0, 0, _filterRef, true, true, out var range, out var rangeWorksheet))
                        {
                            FilterReference = new WorksheetReference(rangeWorksheet, range.Row, range.Column, range.Row2, range.Column2);
                            _filterRef = null;
                        }
                    }
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The owner defaults to the chart itself. The cache is cleared so values are collected
        /// again for the new owner.
        /// </summary>
        internal void SetOwner(ChartObject chartObj, ICellRangeDataSourceOwner<StringValue>? owner)
        {
            _chartObj = chartObj;
            this.SetOwner(owner ?? chartObj);
            this.ResetCache();
        }

        /// <summary>
        /// Reads the formula, a cached multi-level table and extension data from the children of
        /// the current element, stopping at its end tag.
        /// </summary>
        internal void Import(XmlReader reader, GrapeCity.IO.Packaging.PackagePart packagePart, ImportContext context)
        {
            if (reader.IsEmptyElement)
                return;

            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        switch (reader.LocalName)
                        {
                            case "f":
                                _refersTo = OpenXmlHelper.ReadContentText(reader);
                                break;
                            case "multiLvlStrCache":
                                // A fresh cache object replaces any earlier one before it reads
                                // its own subtree.
                                _multiLvlStrCache = new();
                                _multiLvlStrCache.Import(reader, packagePart, context);
                                break;
                            case "extLst":
                                ChartReader.ReadExtLst(reader, packagePart, context, ReadExt);
                                break;
                            default:
                                OpenXmlHelper.IgnoreReadingElement(reader);
                                break;
                        }
                        break;
                    case XmlNodeType.EndElement:
                        return;
                }
            }
        }

        /// <summary>
        /// Returns true when the extension carried a source formula, and false otherwise, leaving
        /// the fields untouched.
        /// </summary>
        private bool ReadExt(XmlReader reader, GrapeCity.IO.Packaging.PackagePart packagePart, ImportContext context, string uri)
        {
            if (ChartReader.ReadSourceExt(reader, packagePart, context, uri, out var formula, out string filterFormula))
            {
                _refersTo = formula;
                // The filter formula is kept for LoadFormulaBindings. Until then a "filter on
                // itself" marker is set, with an undefined worksheet and an empty range.
                _filterRef = filterFormula;
                FilterReference = new WorksheetReference(Worksheet.UndefinedWorksheet, GrapeCity.Spreadsheet.Reference.Empty);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Evaluates first so the count reflects current cells; returns 0 when no cache exists.
        /// </summary>
        internal int LevelCount
        {
            get
            {
                EnsureEvaluated();
                return _multiLvlStrCache == null ? 0 : _multiLvlStrCache.LevelCount;
            }
        }

        internal int PointCount
        {
            get
            {
                EnsureEvaluated();
                return _multiLvlStrCache == null ? 0 : _multiLvlStrCache.PointCount;
            }
        }

        internal ChartObject ChartObject => _chartObj;

        /// <summary>
        /// The level codes, including -1 and -2, are passed to MultiLevelStringCache.GetValue
        /// unchanged; returns null when no cache exists.
        /// </summary>
        internal StringValue? GetValue(int level, int index)
        {
            EnsureEvaluated();
            return _multiLvlStrCache?.GetValue(level, index);
        }

        /// <summary>
        /// Dropping the cache makes the next evaluation rebuild it in OnCollectValues.
        /// </summary>
        private protected override void ResetCache() => _multiLvlStrCache = null;

        private protected override CellRangeDataSource<StringValue> CreateInstance() => new MultipleStringData();

        /// <summary>
        /// Writes nothing when there is neither a formula nor a cache.
        /// </summary>
        internal void Export(XmlWriter writer, GrapeCity.IO.Packaging.PackagePart packagePart, ExportContext context, GraphicFrame parent, string prefix = "c")
        {
            string? refersTo = GetRefersTo(0, 0);
            if (string.IsNullOrEmpty(refersTo) && _multiLvlStrCache == null)
                return;

            // if filter source is one-level range, use str cache instead.
            if (!FilterReference.IsEmpty)
            {
                // A filtered series is written as a plain strRef whose formula is the filter
                // range, with the full series formula handed to ExportFilterSource.
                writer.WriteStartElement(prefix, "strRef", null);
                var filterRefersTo = GrapeCity.CalcEngine.FormulaEngine.UnparseA1Reference(
                    (GrapeCity.CalcEngine.RangeReference)FilterReference._range, FilterReference.WorksheetInternal, null);
                StringDataSource.ExportFilterSource(writer, filterRefersTo, refersTo!, prefix);

                // strCache holds a single level, so a cache is written only when exactly one level
                // exists.
                if (_multiLvlStrCache != null && _multiLvlStrCache.LevelCount == 1)
                    StringDataSource.ExportCache(writer, prefix, "strCache", "c", _multiLvlStrCache.GetLevelValues(0));
                writer.WriteEndElement();
                return;
            }

            // An unfiltered series keeps its multi-level form: an optional formula followed by the
            // cached levels.
            writer.WriteStartElement(prefix, "multiLvlStrRef", null);

            if (!string.IsNullOrEmpty(refersTo))
            {
                writer.WriteStartElement(prefix, "f", null);
                writer.WriteString(refersTo);
                writer.WriteEndElement();
            }

            _multiLvlStrCache?.Export(writer, packagePart, context, parent, "c");

            writer.WriteEndElement();
        }

        /// <summary>
        /// Resolves the filter first, then reads the chosen reference into _multiLvlStrCache. It
        /// returns null, so values reach callers through the cache and not through a returned
        /// array.
        /// </summary>
        private protected override StringValue[]? OnCollectValues(GrapeCity.CalcEngine.EvaluationContext context, GrapeCity.CalcEngine.Value result, StringValue emptyValue, bool skipHiddenCells)
        {
            if (!FilterReference.IsEmpty)
            {
                Reference range = FilterReference._range;
                // An empty filter range means the level has not been resolved yet, or that the
                // filter is the self marker.
                if (range.IsEmpty())
                {
                    // only applicable when it filters the serie itself
                    if (_filterLevel < 0)
                        return null;

                    // A level can only be resolved against a reference result. Any other result
                    // ends collection with nothing cached.
                    switch (result._valueType)
                    {
                        case GrapeCity.CalcEngine.ValueType.Reference:
                        case GrapeCity.CalcEngine.ValueType.MultiReference:
                            {
                                Reference refer = (Reference)result.GetAccessibleReference(context);
                                if ((result.ReferenceSource ?? context._contextRefSource) is WorksheetBase worksheet)
                                {
                                    // get specified level
                                    if (FormulaDirection == FormulaDirection.Row)
                                    {
                                        // With the Row direction levels are columns. Init gives
                                        // level 0, and each MoveNextNonEmptyColumn call moves one
                                        // level further across non-empty columns.
                                        ColumnDataJumper cdJumper = default;
                                        ColumnData cd = cdJumper.Init(worksheet, refer.Column, refer.Column2, refer.Row, refer.Row2, false, true);

                                        for (int i = 0; i < _filterLevel; i++)
                                        {
                                            cd = cdJumper.MoveNextNonEmptyColumn();
                                            if (cd == null)
                                                break;
                                        }

                                        // The range has fewer non-empty columns than the level
                                        // needs, so the filter is dropped and the whole series is
                                        // collected.
                                        if (cd == null)
                                        {
                                            _filterLevel = -1;
                                            FilterReference = WorksheetReference.Empty;
                                        }
                                        else
                                        {
                                            // Both the stored filter and the local range get the
                                            // column that was found, so the code below uses it
                                            // right away.
                                            range = FilterReference._range = new Reference(refer.Row, cd.ColumnIndex, refer.Row2, cd.ColumnIndex);
                                        }
                                    }
                                    else
                                    {
                                        // Levels are rows here. Empty rows are skipped, and the
                                        // loop stops on the row whose count of non-empty rows
                                        // before it equals _filterLevel. Example: rows 5 to 8 with
                                        // row 6 empty and _filterLevel 1 give row 7.
                                        int row = refer.Row;
                                        int row2 = refer.Row2;
                                        int col = refer.Column;
                                        int col2 = refer.Column2;
                                        int level = 0;
                                        for (; row <= row2; row++)
                                        {
                                            if (!worksheet._dataStorage.IsEmpty(row, col, row, col2))
                                            {
                                                if (level == _filterLevel)
                                                    break;

                                                level++;
                                            }
                                        }

                                        // The check row <= row2 tells a real match apart from the
                                        // loop running past the last row.
                                        if (level == _filterLevel && row <= row2)
                                        {
                                            range = FilterReference._range = new Reference(row, col, row, col2);
                                        }
                                        else
                                        {
                                            _filterLevel = -1;
                                            FilterReference = WorksheetReference.Empty;
                                        }
                                    }
                                }
                            }
                            break;
                        default:
                            return null;
                    }
                }

                // The series' own reference is swapped for the filter range on the filter's
                // worksheet, so only that row or column is read.
                if (!FilterReference.IsEmpty)
                {
                    result = new GrapeCity.CalcEngine.Value();
                    result.SetReference(range.Row, range.Column, range.Row2, range.Column2, FilterReference.WorksheetInternal);
                }
            }

            switch (result._valueType)
            {
                case GrapeCity.CalcEngine.ValueType.Reference:
                case GrapeCity.CalcEngine.ValueType.MultiReference:
                    {
                        Reference refer = (Reference)result.GetAccessibleReference(context);
                        GrapeCity.CalcEngine.IReferenceSource refSource = result.ReferenceSource ?? context._contextRefSource;

                        int pointCount;
                        // A single area starts numbering its points at 0.
                        var multiLevleValues = CollectRangeMultiLevelValue(context, refSource, refer, skipHiddenCells, 0, out pointCount);
                        if (multiLevleValues.Length > 0)
                        {
                            // The cache is replaced only when something was collected; otherwise
                            // it stays as it was.
                            _multiLvlStrCache = new MultiLevelStringCache(pointCount, multiLevleValues);
                        }

                    }
                    break;
                // Each area is collected with its point numbers offset by the points of the areas
                // before it. Each level's points therefore stay in ascending order for the binary
                // search in GetValue.
                case GrapeCity.CalcEngine.ValueType.Array:
                    {
                        int pointCount = 0;
                        GrapeCity.CalcEngine.DynamicArray<GrapeCity.CalcEngine.DynamicArray<StringValue>> levels;
                        levels = new GrapeCity.CalcEngine.DynamicArray<GrapeCity.CalcEngine.DynamicArray<StringValue>>(0);

                        GrapeCity.CalcEngine.IReferenceSource refSource = result._refSource ?? context._contextRefSource;

                        for (int i = 0, c = result.ReferenceCount; i < c; i++)
                        {
                            Reference refer = (Reference)result.GetAccessibleMultiReference(context, i);
                            var splitLevels = CollectRangeMultiLevelValue(context, refSource, refer, skipHiddenCells, pointCount, out var splitPointCount);
                            if (splitLevels.Length > 0)
                            {
                                MergeMultiLevelCache(ref levels, splitLevels);
                                pointCount += splitPointCount;
                            }
                        }

                        if (levels.Length > 0)
                        {
                            _multiLvlStrCache = new MultiLevelStringCache(pointCount, levels);
                        }
                    }
                    break;
            }

            return null;
        }

        /// <summary>
        /// Reads one area into levels of labelled points. With the Row direction each non-empty,
        /// visible column is a level and rows give point positions; otherwise rows are levels and
        /// columns give positions. Hidden rows or columns are skipped when skipHiddenCells is set.
        /// pointCount returns one past the highest position found, before offsetIndex is added.
        /// </summary>
        private GrapeCity.CalcEngine.DynamicArray<GrapeCity.CalcEngine.DynamicArray<StringValue>> CollectRangeMultiLevelValue(
            GrapeCity.CalcEngine.EvaluationContext context, 
            GrapeCity.CalcEngine.IReferenceSource source, 
            Reference range, 
            bool skipHiddenCells, int offsetIndex,
            out int pointCount)
        {
            if (source is WorksheetBase worksheet)
            {
                int row = range.Row;
                int row2 = range.Row2;
                int col = range.Column;
                int col2 = range.Column2;
                // Formulas in the area are calculated before GetTextCore reads their displayed
                // text.
                source.EnsureCalculated(context, row, col, row2, col2);
                if (!worksheet._dataStorage.IsEmpty(row, col, row2, col2))
                {
                    bool isRow = FormulaDirection == FormulaDirection.Row;
                    ColumnDataJumper cdJumper = default;
                    ColumnData? cd = cdJumper.Init(worksheet, col, col2, row, row2, false, true);
                    if (cd != null)
                    {
                        IndexBitmap? hiddenRows, hiddenCols;
                        if (skipHiddenCells)
                        {
                            LayoutManager layoutManager = worksheet._layoutManager;
                            hiddenRows = layoutManager.GetRowAxisVisibility();
                            hiddenCols = layoutManager.GetColumnAxisVisibility();
                        }
                        else
                        {
                            hiddenRows = hiddenCols = null;
                        }

                        // pointCount is set before any point is read and is raised by every
                        // non-empty label.
                        pointCount = 0;
                        var multiLevelCache = new GrapeCity.CalcEngine.DynamicArray<GrapeCity.CalcEngine.DynamicArray<StringValue>>(0);
                        
                        if (isRow)
                        {
                            int hiddenOffset = 0;
                            do
                            {
                                hiddenOffset = 0;
                                var array = new GrapeCity.CalcEngine.DynamicArray<StringValue>(0);
                                int colIndex = cdJumper.ColumnData.ColumnIndex;
                                // A hidden column is dropped as a level. continue goes to the loop
                                // condition with the next column already fetched.
                                if (skipHiddenCells && hiddenCols!.Get(colIndex))
                                {
                                    cd = cdJumper.MoveNextNonEmptyColumn();
                                    continue;
                                }

                                while (cdJumper.MoveNext())
                                {
                                    int rowIndex = cdJumper.RowIndex;
                                    // Each hidden row the jumper passes moves later points in this
                                    // column one position down, so hidden rows leave no gap.
                                    if (skipHiddenCells && hiddenRows!.Get(rowIndex))
                                    {
                                        ++hiddenOffset;
                                        continue;
                                    }

                                    string text = worksheet.GetTextCore(rowIndex, colIndex);
                                    if (!string.IsNullOrEmpty(text))
                                    {
                                        // Example: an area starting at row 2 with row 3 hidden; a
                                        // label in row 5 gets position 5 - 2 - 1 = 2, plus
                                        // offsetIndex.
                                        var nonHiddenPtIndex = rowIndex - row - hiddenOffset;
                                        array.Add(new StringValue(nonHiddenPtIndex + offsetIndex, text));

                                        pointCount = Math.Max(pointCount, nonHiddenPtIndex + 1);
                                    }
                                }
                                
                                if (array.Length > 0)
                                {
                                    // Inserting at the front makes the last column read level 0
                                    // and earlier columns higher levels. GetValue(-1) prints the
                                    // higher levels first.
                                    multiLevelCache.Insert(0, array);
                                }

                                cd = cdJumper.MoveNextNonEmptyColumn();
                            } while (cd != null);
                        }
                        else
                        {
                            int hiddenOffset = 0;
                            for (int i = row; i <= row2; i++)
                            {
                                hiddenOffset = 0;
                                var array = new GrapeCity.CalcEngine.DynamicArray<StringValue>(0);
                                // A hidden row is dropped as a level, with no effect on column
                                // positions.
                                if (skipHiddenCells && hiddenRows!.Get(i))
                                    continue;

                                if (!worksheet._dataStorage.IsEmpty(i, col, i, col2))
                                {
                                    // The jumper is restarted on row i alone, so the columns it
                                    // yields are the non-empty cells of that row.
                                    for (cd = cdJumper.Init(worksheet, col, col2, i, i, false, true); cd != null; cd = cdJumper.MoveNextNonEmptyColumn())
                                    {
                                        int colIndex = cd.ColumnIndex;
                                        if (skipHiddenCells && hiddenCols!.Get(colIndex))
                                        {
                                            ++hiddenOffset;
                                            continue;
                                        }

                                        string text = worksheet.GetTextCore(i, colIndex);
                                        if (!string.IsNullOrEmpty(text))
                                        {
                                            // Position counts from the area's first column, less
                                            // the hidden columns passed so far in this row.
                                            var nonHiddenPtIndex = colIndex - col - hiddenOffset;
                                            array.Add(new StringValue(nonHiddenPtIndex + offsetIndex, text));

                                            pointCount = Math.Max(pointCount, nonHiddenPtIndex + 1);
                                        }
                                    }
                                }

                                if (array.Length > 0)
                                {
                                    multiLevelCache.Insert(0, array);
                                }
                            }
                        }

                        return multiLevelCache;
                    }
                }
            }

            // A source that is not a worksheet, or an area with no data, returns the default
            // levels and a zero count. Callers check the length before using the result.
            pointCount = 0;
            return default;
        }
        /// <summary>
        /// Matches levels by index, so level 0, the last row or column of each area, lines up
        /// across areas. Example: 2 accumulated levels and 3 new ones append to levels 0 and 1 and
        /// add level 2.
        /// </summary>
        private void MergeMultiLevelCache(ref GrapeCity.CalcEngine.DynamicArray<GrapeCity.CalcEngine.DynamicArray<StringValue>> levels,
            GrapeCity.CalcEngine.DynamicArray<GrapeCity.CalcEngine.DynamicArray<StringValue>> splitLevels)
        {
            int levelCount = levels._size;
            int splitLevelCount = splitLevels._size;

            for (int i = 0, c = Math.Min(levelCount, splitLevelCount); i < c; i++)
            {
                GrapeCity.CalcEngine.DynamicArray<StringValue> array = splitLevels._innerArray[i];
                levels._innerArray[i].AppendArray(array._innerArray, array._size);
            }

            if (levelCount < splitLevelCount)
            {
                for (int i = levelCount; i < splitLevelCount; i++)
                {
                    levels.Add(splitLevels._innerArray[i]);
                }
            }
        }
    }
}
