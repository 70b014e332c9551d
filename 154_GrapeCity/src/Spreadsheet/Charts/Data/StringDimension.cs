/*
 * Holds a chart's category strings, which come from a cell-range formula and may span several
 * ranges and several label levels. Import reads an OpenXml strDim element (type attribute, an f
 * formula with optional dir, and lvl children), and Export writes the same shape back. When the
 * formula evaluates to several references, CollectMultiReferenceValues concatenates each
 * reference's values and splits them into StringLevel rows through AddStringLevelValues and
 * AddMultiLevelValues. The indexer reads 2-D data from those levels and otherwise searches the
 * flat Values by point index. The direction stays unspecified until it is given or until
 * DetectFormulaDirection picks it from the shape of the reference.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.IO.OpenXml;
using System;
using System.Xml;

namespace GrapeCity.Spreadsheet.Charts.Data
{
    /// <summary>
    /// Represents one or more string series.
    /// </summary>
    /// <remarks>
    /// Category is similar to Dimension.
    /// </remarks>
    internal class StringDimension : CombinedStringDataSource
    {
        /// <summary>
        /// Negative values cast into the enum act as markers outside its real directions: one for a
        /// direction not yet known, and one for a detection pass in progress.
        /// </summary>
        internal const FormulaDirection UnspecifiedDirection = (FormulaDirection)(-1);
        internal const FormulaDirection DetectingDirection = (FormulaDirection)(-2);
        /// <summary>
        /// The owning chart data, set by SetOwner; OnDirtied clears its cache, and it may be null
        /// before an owner is set.
        /// </summary>
        private ChartData _chartData;

        /// <summary>
        /// Label levels indexed as [level][position]: for column data the level follows the row,
        /// and for row data it follows the column.
        /// </summary>
        private DynamicArray<StringLevel> _lvl;
        private StringDimensionType _type;
        private FormulaDirection _dir;

        internal StringDimensionType Type
        {
            get { return _type; }
        }

        private protected override bool DisplayHidden
        {
            get { return false; }
        }

        public StringDimension(FormulaDirection dir = UnspecifiedDirection)
        {
            _lvl = new DynamicArray<StringLevel>(0);
            _dir = dir;
        }

        public StringDimension(StringDimensionType type, FormulaDirection dir = FormulaDirection.Column) : this(dir)
        {
            _type = type;
        }

        internal FormulaDirection Direction
        {
            get { return _dir; }
        }

        /// <summary>
        /// Returns an empty value with index 0 when either count is zero. 2-D data is read from the
        /// levels, or from the base indexer when there are none. A single row or column is searched
        /// by point index.
        /// </summary>
        internal override StringValue this[int row, int column]
        {
            get
            {
                var rowCount = RowCount; var columnCount = ColumnCount;
                if (rowCount != 0 && columnCount != 0)
                {
                    if (rowCount > 1 && columnCount > 1)
                    {
                        if (_lvl.Length > 0)
                        {
                            if (_dir == FormulaDirection.Row)
                            {
                                // Swapped so that the first index always selects the level,
                                // whichever way the data runs.
                                var tempIndex = column; column = row; row = tempIndex;
                            }
                            // A level past the end reads as an empty point instead of throwing.
                            if (row < _lvl.Length)
                                return _lvl._innerArray[row][column];
                            else
                                return new StringValue(0, null);
                        }
                        else
                            return base[row, column];
                    }
                    // The position along the data direction is the point index to look for.
                    var firstDirIndex = _dir == FormulaDirection.Row ? column : row;
                    var values = Values; // need to be collected in advance
                    var idx = ArrayHelper.BinarySearch(values, firstDirIndex, 0, values.Length);

                    // When no point has that index, an empty value still carries the requested
                    // index. For example, with Values indexed {0, 2} and row 1 in column
                    // direction, the result is StringValue(1, null).
                    if (idx < 0)
                        return new StringValue(firstDirIndex, null);
                    else
                        return values[idx];
                }
                else
                    return new StringValue(0, null);
            }
        }

        private protected override bool JoinLine
        {
            get { return false; }
        }

        private protected override bool AcceptVectorOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Ignores the range. Only Row is reported as Row; Column and both marker values are
        /// reported as Column.
        /// </summary>
        private protected override FormulaDirection? GetDataDirection(Reference range)
        {
            return _dir == FormulaDirection.Row ? FormulaDirection.Row : FormulaDirection.Column;
        }

        private protected override CellRangeDataSource<StringValue> CreateInstance()
        {
            return new StringDimension(UnspecifiedDirection);
        }

        internal override CellRangeDataSource<StringValue> Clone(bool cloneFormula)
        {
            // base.Clone copies the formula side. CopyTo then gives the copy this instance's
            // levels, type and direction.
            var strDim = (StringDimension)base.Clone(cloneFormula);
            CopyTo(strDim);
            return strDim;
        }

        private void CopyTo(StringDimension stringDimension)
        {
            stringDimension._lvl = _lvl.Clone();
            stringDimension._type = _type;
            stringDimension._dir = _dir;
        }

        /// <summary>
        /// When attached to the calc engine and ChartHelper can duplicate the defined name behind
        /// the expression, the copy refers to that new name instead of cloning the formula. In
        /// every other case the result is a full clone including the formula.
        /// </summary>
        internal StringDimension Duplicate()
        {
            if (IsAttachedToCalcEngine())
            {
                string name = ChartHelper.DuplicateDefinedName(_expression);
                if (name != null)
                {
                    StringDimension reference = new StringDimension(UnspecifiedDirection);
                    reference._refersTo = name;
                    CopyTo(reference);
                    return reference;
                }
            }
            return (StringDimension)Clone(true);
        }

        internal void SetOwner(ChartData data)
        {
            _chartData = data;
            base.SetOwner(data.ChartObject);
        }

        protected internal override void OnDirtied()
        {
            // The owner's cache is cleared before the base handling runs. It is skipped while no
            // owner is set.
            _chartData?.ResetCache();
            base.OnDirtied();
        }

        internal void Import(XmlReader reader)
        {
            // The type is read while the reader is still on the strDim start tag, before the loop
            // moves past it.
            _type = reader.GetAttribute("type").ParseStringDimensionType();
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        switch (reader.LocalName)
                        {
                            // The f element's dir attribute sets the direction: "col" gives Column
                            // and any other value gives Row. Its text is then attached as the
                            // formula.
                            case "f":
                                if (reader.MoveToFirstAttribute())
                                {
                                    do
                                    {
                                        switch (reader.LocalName)
                                        {
                                            case "dir":
                                                _dir = reader.Value == "col" ? FormulaDirection.Column : FormulaDirection.Row;
                                                break;
                                        }
                                    }
                                    while (reader.MoveToNextAttribute());
                                }
                                TryAttach(null, reader.ReadContentText(), true);
                                break;

                            // Levels are appended in document order, so their order in the file is
                            // their level order.
                            case "lvl":
                                StringLevel lvl = new StringLevel();
                                lvl.Import(reader);
                                _lvl.Add(lvl);
                                break;

                            default:
                                reader.IgnoreReadingElement();
                                break;
                        }
                        break;

                    // Each child element is consumed by its handler, so the first end tag reached
                    // here closes strDim.
                    case XmlNodeType.EndElement:
                        return;
                }
            }
        }

        internal void Export(XmlWriter writer, GrapeCity.IO.Packaging.PackagePart packagePart, ExportContext context, string prefix = "c")
        {
            writer.WriteStartElement(prefix, "strDim", null);
            writer.WriteAttributeString("type", _type.GetStringDimensionType());
            writer.WriteStartElement(prefix, "f", null);
            // dir is written only when the direction is known, so an unspecified direction
            // round-trips as absent.
            if (_dir != UnspecifiedDirection)
                writer.WriteAttributeString("dir", _dir == FormulaDirection.Column ? "col" : "row");
            string formula = GetRefersTo(0, 0,context);
            // The f element is always written, but it is left empty when there is no formula text.
            if (!String.IsNullOrEmpty(formula))
                writer.WriteString(formula);
            writer.WriteEndElement();

            for (int i = 0, length = _lvl.Length; i < length; i++)
            {
                _lvl._innerArray[i].Export(writer, packagePart, context, prefix);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Runs only while the direction is unspecified. While GetReference runs, the direction
        /// holds the detecting marker, and OnCollectValues returns null for it.
        /// </summary>
        internal void DetectFormulaDirection()
        {
            if (_dir == UnspecifiedDirection)
            {
                _dir = DetectingDirection;
                var reference = GetReference(true);
                // Taller than wide means Column, and anything else, ties included, means Row. For
                // example, A1:A5 gives 0 < 4, so Column; A1:E1 gives Row.
                _dir = reference.Column2 - reference.Column < reference.Row2 - reference.Row ? FormulaDirection.Column : FormulaDirection.Row;
                _calculateStatus = 0;
            }
        }

        private protected override StringValue[] OnCollectValues(EvaluationContext context, Value result, StringValue emptyValue, bool skipHiddenCells)
        {
            // Returns no values while a detection pass is in progress.
            if (_dir == DetectingDirection)
                return null;
            return base.OnCollectValues(context, result, emptyValue, skipHiddenCells);
        }

        /// <summary>
        /// Spreads flat values over levels. The first index is index + i / levelCount and the
        /// second is level + i % levelCount. With 6 values, levelCount 2 and index and level both
        /// 0, the pairs are (0,0), (0,1), (1,0), (1,1), (2,0), (2,1). Missing levels are created,
        /// and a level shorter than the second index is padded with empty points before the value
        /// is appended.
        /// </summary>
        private void AddMultiLevelValues(StringValue[] stringValues, int levelCount, int index, int level)
        {
            for (int i = 0, length = stringValues.Length; i < length; i++)
            {
                var firstIndex = index + i / levelCount;
                var secondIndex = level + i % levelCount;
                while (_lvl._size <= firstIndex)
                    _lvl.Add(new StringLevel());
                var stringLevel = _lvl._innerArray[firstIndex];
                while (stringLevel.Size < secondIndex)
                    stringLevel.Add(new StringValue(0, null));
                _lvl._innerArray[firstIndex].Add(stringValues[i]);
            }
        }

        /// <summary>
        /// RowCount and ColumnCount here belong to the reference just collected, while rowCount and
        /// columnCount are the running totals. A reference in the first reference's band adds new
        /// levels after the existing ones, starting at slot 0 if it begins where the first one
        /// does. Any other reference continues the existing levels from the last total position.
        /// </summary>
        private void AddStringLevelValues(StringValue[] stringValues, RangeReference firstReference, RangeReference reference, int rowCount, int columnCount)
        {
            int index, level;
            if (_dir == FormulaDirection.Row)
            {
                if (reference.IsRowIntersected(firstReference.Row, firstReference.Row2))
                {
                    level = firstReference.Row == reference.Row ? 0 : RowCount;
                    index = _lvl._size;
                }
                else
                {
                    level = rowCount - 1;
                    index = 0;
                }
                AddMultiLevelValues(stringValues, RowCount, index, level);
            }
            else
            {
                if (reference.IsColumnIntersected(firstReference.Column, firstReference.Column2))
                {
                    level = firstReference.Column == reference.Column ? 0 : ColumnCount;
                    index = _lvl._size;
                }
                else
                {
                    level = columnCount - 1;
                    index = 0;
                }
                AddMultiLevelValues(stringValues, ColumnCount, index, level);
            }
        }

        /// <summary>
        /// Rebuilds the levels from scratch on every call. Each reference is collected through the
        /// base method, which bypasses the detection check in this class's override, and references
        /// with no values or a zero size are skipped. At the end, RowCount and ColumnCount are
        /// overwritten with the combined totals.
        /// </summary>
        private protected override StringValue[] CollectMultiReferenceValues(EvaluationContext context, Value result, StringValue emptyValue, bool skipHiddenCells)
        {
            var list = new System.Collections.Generic.List<StringValue>();
            var eval = result.GetReferenceSource(context);
            Value v = context.AllocValue();
            int rowCount = 0, columnCount = 0;
            var firstReference = RangeReference.Empty;
            int referenceCount = result.ReferenceCount;
            _lvl = new DynamicArray<StringLevel>(0);
            // With row data, references sharing the first one's rows extend its width; with column
            // data, references sharing its columns extend its height.
            bool sameLevel = _dir == FormulaDirection.Row;
            for (int i = 0; i < referenceCount; i++)
            {
                // Example in column direction: A1:B3 then A4:B5. The first reference gives
                // rowCount 3, columnCount 2 and levels 0-2; the second shares columns A:B, so
                // rowCount becomes 5 and it fills levels 3-4.
                var reference = result.GetReference(context, i);
                if (i == 0) // only need to record the first one, others only has values not labels
                    firstReference = reference;
                v.SetReference(reference, eval);
                var strValues = base.OnCollectValues(context, v, emptyValue, skipHiddenCells);
                if (strValues != null && RowCount > 0 && ColumnCount > 0)
                {
                    list.AddRange(strValues);
                    if (sameLevel)
                    {
                        if (reference.IsRowIntersected(firstReference.Row, firstReference.Row2))
                        {
                            columnCount += ColumnCount;
                            if (i == 0)
                                rowCount = RowCount;
                        }
                        else
                        {
                            rowCount += RowCount;
                            // A reference outside the band adds rows, and the width becomes the
                            // widest seen so far.
                            columnCount = Math.Max(columnCount, ColumnCount);
                        }
                    }
                    else
                    {
                        if (reference.IsColumnIntersected(firstReference.Column, firstReference.Column2))
                        {
                            rowCount += RowCount;
                            if (i == 0)
                                columnCount = ColumnCount;
                        }
                        else
                        {
                            columnCount += ColumnCount;
                            rowCount = Math.Max(rowCount, RowCount);
                        }
                    }
                    AddStringLevelValues(strValues, firstReference, reference, rowCount, columnCount);
                }
            }

            // More than one label row (for row data) or label column (for column data) means the
            // dimension has multiple levels.
            IsMultipleLevels = sameLevel ? rowCount > 1 : columnCount > 1;
            // Releases the value allocated at the start of the method.
            context.DeallocValue();
            RowCount = rowCount;
            ColumnCount = columnCount;
            return list.ToArray();
        }
    }
}
