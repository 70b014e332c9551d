using System;
using System.Collections;
using System.Collections.Generic;

using GrapeCity.SharpCells;
using ss=GrapeCity.SharpCells.Implementation;
using GrapeCity.SharpCells.Implementation;
using System.Linq;

using GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal;
namespace GrapeCity.SharpCells
{
    using MS = GrapeCity.SharpCells.MSApi;

    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class Range : System.Collections.IEnumerable
    {
        #region Fields
        internal MS.Range impl;
        #endregion
        #region Construction
        internal Range(MS.Range impl)
        {
            this.impl = impl;
        }

        public bool IsEmpty()
        {
            return impl == null;
        }
        /// <summary>
        /// Init an instance of Range, the parameters are index-based, first row index is 1, first column index is 1.
        /// </summary>
        public Range(GrapeCity.SharpCells.Implementation.WorksheetData workSheetData, int startRowNumber, int endRowNumber, int startColumnNumber, int endColumnNumber)
        {
            // The public constructor takes 1-based numbers and converts them to the 0-based
            // indices the underlying range uses, so row 1, column 1 becomes row 0, column 0.
            impl = GrapeCity.SharpCells.MSApi.Range.GetRange(workSheetData, startRowNumber - 1, startColumnNumber - 1, endRowNumber - 1, endColumnNumber - 1);
        }
        #endregion

        #region Methods
        public void Group()
        {
            impl.Group();
        }
        public void Ungroup()
        {
            impl.Ungroup();
        }
        public void Merge(bool across)
        {
            impl.Merge(across);
        }
        public void Merge()
        {
            impl.Merge(false);
        }
        public void Unmerge()
        {
            impl.Unmerge();
        }
        internal string Address(bool rowAbsolute,
            bool columnAbsolute,
            ReferenceStyle referenceStyle,
            bool external,
            Range relativeTo)
        {
            // The relative-to range must not be null here, because its underlying range is read
            // directly.
            return impl.Address(rowAbsolute, columnAbsolute, referenceStyle, external, relativeTo.impl);
        }
        public string Address(bool rowAbsolute,
            bool columnAbsolute,
            ReferenceStyle referenceStyle,
            bool external)
        {
            return impl.Address(rowAbsolute, columnAbsolute, referenceStyle, external, null);
        }
        #endregion

        #region Properties
        public bool AllowEdit
        {
            get { return impl.AllowEdit; }
        }
        internal Areas Areas
        {
            get { return new Areas(impl.Areas); }
        }
        public Borders Borders
        {
            get { return new Borders(impl.Borders); }
        }
        public Range Cells
        {
            get { return new Range(impl.Cells); }
        }
        public int Column
        {
            // The underlying column index is 0-based; adding 1 gives the 1-based number, so index
            // 0 is reported as column 1.
            get { return impl.Column + 1; }
        }
        public double ColumnWidth
        {
            get { return impl.ColumnWidth; }
            set { impl.ColumnWidth = value; }
        }
        public Range Columns
        {
            get { return new Range(impl.Columns); }
        }
        public int Count
        {
            get { return impl.Count; }
        }
        public Range CurrentRegion
        {
            get { return new Range(impl.CurrentRegion); }
        }
        public Range EntireColumn
        {
            get { return new Range(impl.EntireColumn); }
        }
        public Range EntireRow
        {
            get { return new Range(impl.EntireRow); }
        }
        public Font Font
        {
            get { return new Font(impl.Font); }
        }
        public string Formula
        {
            get { return impl.Formula; }
            set { impl.Formula = value; }
        }
        internal BooleanWrapper FormulaHidden
        {
            get { return impl.FormulaHidden; }
            set { impl.FormulaHidden = value; }
        }
        public string FormulaR1C1
        {
            get { return impl.FormulaR1C1; }
            set { impl.FormulaR1C1 = value; }
        }
        internal BooleanWrapper HasFormula
        {
            get { return impl.HasFormula; }
        }
        public int Height
        {
            get { return impl.Height; }
        }
        internal BooleanWrapper Hidden
        {
            get { return impl.Hidden; }
            set { impl.Hidden = value; }
        }
        public HAlign HorizontalAlignment
        {
            get { return impl.HorizontalAlignment; }
            set { impl.HorizontalAlignment = value; }
        }
        internal ReadingOrder Direction
        {
            get { return impl.Direction; }
            set { impl.Direction = value; }
        }
        internal Hyperlinks Hyperlinks
        {
            get { return new Hyperlinks(this); }
        }

        public void Insert()
        {
            // Inserting with no arguments shifts existing cells to the right and does not copy the
            // origin's formatting.
            impl.Insert(ShiftDirection.Right, false, false);
        }

        internal void Insert(ShiftDirection shift)
        {
            impl.Insert(shift, false, false);
        }

        internal void Insert(ShiftDirection shift, bool copyOrigin)
        {
            impl.Insert(shift, copyOrigin, false);
        }

        public void InsertRangeOnly(ShiftDirection shift)
        {
            // Range-only inserts always pass true for copying the origin and true for the
            // range-only flag; only the shift direction and skip flag vary.
            impl.Insert(shift, true, true);
        }
        public void InsertRangeOnly(ShiftDirection shift, bool skipShift)
        {
            impl.Insert(shift, true, true, skipShift);
        }

        public void CopyStyle(Range origin)
        {
            impl.CopyStyle(origin.impl);
        }
        public void RemoveStyle()
        {
            impl.RemoveStyle();
        }

        public void Clear()
        {
            impl.Clear();
        }
        
        /// <summary>0~15 level</summary>
        public int IndentLevel
        {
            get { return impl.IndentLevel; }
            set { impl.IndentLevel = value; }
        }
        public Interior Interior
        {
            get { return new Interior(impl.Interior); }
        }
        public Range this[int rowIndex, int columnIndex]
        {
            // The indexer takes 1-based positions relative to this range, so [1, 1] maps to [0,
            // 0], the range's own top-left cell.
            get { return new Range(impl[rowIndex - 1, columnIndex - 1]); }
        }
        public Range this[string address]
        {
            get { return new Range(impl[address]); }
        }
        public int ListHeaderRows
        {
            get { return impl.ListHeaderRows; }
        }
        internal BooleanWrapper Locked
        {
            get { return impl.Locked; }
            set { impl.Locked = value; }
        }
        public Range MergeArea
        {
            get { return new Range(impl.MergeArea); }
        }
        internal BooleanWrapper MergeCells
        {
            get { return impl.MergeCells; }
            set { impl.MergeCells = value; }
        }
        internal MS.Name Name
        {
            get { return impl.Name; }
        }
        public string NumberFormat
        {
            get { return impl.NumberFormat; }
            set { impl.NumberFormat = value; }
        }
        public IntegerWrapper Orientation
        {
            get { return impl.Orientation; }
            set { impl.Orientation = value; }
        }
        public int OutlineLevel
        {
            get { return impl.OutlineLevel; }
            set { impl.OutlineLevel = value; }
        }
        internal PageBreak PageBreak
        {
            get { return impl.PageBreak; }
            set { impl.PageBreak = value; }
        }
        internal ReadingOrder ReadingOrder
        {
            get { return impl.ReadingOrder; }
            set { impl.ReadingOrder = value; }
        }
        public Range Resize(int h, int w)
        {
            return new Range(impl.Resize(h, w));
        }
        public int Row
        {
            // Reported 1-based; an underlying row index of 4 is row 5.
            get { return impl.Row + 1; }
        }
        public double RowHeight
        {
            get { return impl.RowHeight; }
            set { impl.RowHeight = value; }
        }
        public Range Rows
        {
            get { return new Range(impl.Rows); }
        }
        public bool ShowDetail
        {
            get { return impl.ShowDetail; }
            set { impl.ShowDetail = value; }
        }
        internal BooleanWrapper ShrinkToFit
        {
            get { return impl.ShrinkToFit; }
            set { impl.ShrinkToFit = value; }
        }
        public object Style
        {
            get { return new Style(impl.Style); }
            set
            {
                // Only a style name string changes anything; any other value type is ignored, and
                // a null value throws on the type check.
                if (value.GetType() == typeof(string))
                {
                    // The name must exist in the workbook style table, and the cell's parent
                    // format becomes that style's format record.
                    impl.SetParent(impl.Worksheet.Workbook.StyleTable[(string)value].StyleXf);
                }
            }
        }
        internal BooleanWrapper Summary
        {
            get { return impl.Summary; }
        }
        public string Text
        {
            get { return impl.Text; }
        }
        internal BooleanWrapper UseStandardHeight
        {
            get { return impl.UseStandardHeight; }
            set { impl.UseStandardHeight = value; }
        }
        internal BooleanWrapper UseStandardWidth
        {
            get { return impl.UseStandardWidth; }
            set { impl.UseStandardWidth = value; }
        }
        public object Value
        {
            get { return impl.Value; }
            set { impl.Value = value; }
        }
        public VAlign VerticalAlignment
        {
            get { return impl.VerticalAlignment; }
            set { impl.VerticalAlignment = value; }
        }
        public int Width
        {
            get { return impl.Width; }
        }
        public Worksheet Worksheet
        {
            get { return new Worksheet(impl.Worksheet); }
        }
        public BooleanWrapper WrapText
        {
            get { return impl.WrapText; }
            set { impl.WrapText = value; }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        public IEnumerator GetEnumerator()
        {
            // Each item yielded is a fresh Range over one cell or one block, built on this range's
            // worksheet.
            return new Enumerator(this.impl.Worksheet, impl.GetEnumerator());
        }
        private class Enumerator : IEnumerator
        {
            private WorksheetData ws;
            private IEnumerator enumerator;
            public Enumerator(WorksheetData ws, IEnumerator enumerator)
            {
                this.ws = ws;
                this.enumerator = enumerator;
            }
            object IEnumerator.Current
            {
                get
                {
                    // The underlying enumerator yields either single cells or sub-ranges; a cell
                    // becomes a one-cell range at its own row and column.
                    if (enumerator.Current.GetType() == typeof(ss.Cell))
                    {
                        ss.Cell cell = (ss.Cell)enumerator.Current;
                        return new Range(MS.Range.GetRange(ws, cell.Row, cell.Column, cell.Row, cell.Column));
                    }
                    else
                    {
                        // A sub-range is rebuilt from its corner and size; a range at row 2,
                        // column 3 with height 4 and width 2 spans rows 2 to 5 and columns 3 to 4.
                        MS.Range range = (MS.Range)enumerator.Current;
                        return new Range(MS.Range.GetRange(ws, range.Row, range.Column, 
                            range.Row + range.Height - 1, range.Column + range.Width - 1));
                    }
                }
            }
            bool IEnumerator.MoveNext()
            {
                return enumerator.MoveNext();
            }
            void IEnumerator.Reset()
            {
                enumerator.Reset();
            }
        }
        internal FormatConditions FormatConditions
        {
            get
            {
                return new FormatConditions(new MS.FormatConditions(this.Worksheet.wsImpl, impl.CellReferences));
            }
        }

        #endregion

        public Range Offset(int rowOffset, int columnOffset)
        {
            return new Range(impl.Offset(rowOffset, columnOffset));
        }

        internal void Delete(ShiftDirection direction)
        {
            impl.Delete(direction);
        }

        public static Range FindNamedRange(string sheetName, string rangeName, Worksheet ws)
        {
            // The lookup goes through the whole workbook's named ranges, not only the given
            // worksheet's.
            return new Range(MSApi.Range.FindNamedRange(sheetName, rangeName, new MSApi.WorkbookNames(ws.wsImpl.Workbook)));
        }

        public static bool ContainsNamedRange(string rangeName, Worksheet ws)
        {
            return new MSApi.WorkbookNames(ws.wsImpl.Workbook).Contains(rangeName);
        }
    }
}
// The chart series, series collection and legend entry wrappers below are another version of
// Series, SeriesCollection and the legend classes beside this file (same members over the chart
// engine under other names); nothing calls them, so they stay out of the build.
#if CHART_SERIES_WRAPPERS
namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    internal class ChartSeriesWrapper
    {
        private readonly ChartSeriesData series;

        internal ChartSeriesWrapper(ChartSeriesData series)
        {
            this.series = series;
        }

        public AxisGroup AxisGroup
        {
            get { return this.series.AxisGroup; }
            set { this.series.AxisGroup = value; }
        }

        public BarShape BarShape
        {
            get { return this.series.BarShape; }
            set { this.series.BarShape = value; }
        }

        public Border Border
        {
            get { return new Border(this.series.Border); }
        }

        public object BubbleSizes
        {
            get 
            {
                // When the sizes are tied to a formula, the cached list is rebuilt from the
                // current cell values; the formula text has its leading '=' removed before
                // parsing.
                if (this.series.sizeFormula != null)
                {
                    Range range = new Range(MS.Range.Parse(this.series.chartPart.ChartSpace.Workbook, this.series.sizeFormula.ToString().Substring(1), CellAddress2.Cell.TopLeft));
                    this.series.BubbleSizeValues = new System.Collections.ArrayList();
                    foreach (Range cell in range)
                    {
                        this.series.BubbleSizeValues.Add(cell.Value);
                    }
                }
                return this.series.BubbleSizeValues; 
            }
            set
            {
                // A Range value stores both its cell values and an absolute external A1 reference,
                // so later reads follow the cells; any other collection stores a plain copy, and
                // other values are ignored.
                if (value is Range)
                {
                    Range range = (Range)value;
                    this.series.BubbleSizeValues = new System.Collections.ArrayList();
                    foreach (Range cell in range)
                    {
                        this.series.BubbleSizeValues.Add(cell.Value);
                    }
                    // The leading '=' is added back so the text parses as a formula expression.
                    this.series.sizeFormula = FormulaExpression.Parse("=" + range.Address(true, true, ReferenceStyle.A1, true, range.Worksheet.Range["A1"]), range.Worksheet.wsImpl.Workbook, range.Worksheet.wsImpl, ReferenceStyle.A1, 0, 0);
                }
                else if (value is System.Collections.ICollection)
                {
                    // A plain collection replaces the cached values and drops any earlier formula,
                    // so a later read returns these values.
                    System.Collections.ICollection enumerable = (System.Collections.ICollection)value;
                    this.series.sizeFormula = null;
                    this.series.BubbleSizeValues = new System.Collections.ArrayList();
                    foreach (object item in enumerable)
                    {
                        this.series.BubbleSizeValues.Add(item);
                    }
                }
            }
        }

        public ChartType ChartType
        {
            get { return this.series.ChartType; }
            set { this.series.ChartType = value; }
        }

        public long Explosion
        {
            get { return this.series.Explosion; }
            set { this.series.Explosion = value; }

        }

        public bool Has3DEffect
        {
            get { return this.series.Has3DEffect; }
            set { this.series.Has3DEffect = value; }
        }

        public bool HasLeaderLines
        {
            get { return this.series.HasLeaderLines; }
            set { this.series.HasLeaderLines = value; }
        }

        public Interior Interior
        {
            get { return new Interior(this.series.Interior); }
        }

        public bool InvertIfNegative
        {
            get { return this.series.InvertIfNegative; }
            set { this.series.InvertIfNegative = value; }
        }

        public System.Drawing.Color MarkerBackgroundColor
        {
            get { return this.series.MarkerBackgroundColor; }
            set { this.series.MarkerBackgroundColor = value; }
        }

        public int MarkerBackgroundColorIndex
        {
            get { return this.series.MarkerBackgroundColorIndex; }
            set { this.series.MarkerBackgroundColorIndex = value; }
        }

        public System.Drawing.Color MarkerForegroundColor
        {
            get { return this.series.MarkerForegroundColor; }
            set { this.series.MarkerForegroundColor = value; }
        }

        public int MarkerForegroundColorIndex
        {
            get { return this.series.MarkerForegroundColorIndex; }
            set { this.series.MarkerForegroundColorIndex = value; }
        }

        public long MarkerSize
        {
            get { return this.series.MarkerSize; }
            set { this.series.MarkerSize = value; }
        }

        public GrapeCity.SharpCells.Common.MarkerStyle MarkerStyle
        {
            get { return this.series.MarkerStyle; }
            set { this.series.MarkerStyle = value; }
        }

        public object Name
        {
            get 
            {
                // A bound name is reread from the referenced cell, and it throws if that cell's
                // value is null.
                if (this.series.nameFormula != null)
                {
                    Range range = new Range(MS.Range.Parse(this.series.chartPart.ChartSpace.Workbook, this.series.nameFormula.ToString().Substring(1), CellAddress2.Cell.TopLeft));
                    this.series.Name = range.Value.ToString();
                }
                return this.series.Name;
            }
            set
            {
                // A Range sets the name from its first value and binds the name to the cell's
                // reference; any other value is stored as text only.
                if (value is Range)
                {
                    Range range = (Range)value;
                    this.series.Name = range.Value.ToString();
                    this.series.nameFormula = FormulaExpression.Parse("=" + range.Address(true, true, ReferenceStyle.A1, true, range.Worksheet.Range["A1"]), range.Worksheet.wsImpl.Workbook, range.Worksheet.wsImpl, ReferenceStyle.A1, 0, 0);
                }
                else
                {
                    this.series.Name = value.ToString();
                }
            }
        }

        public bool Shadow
        {
            get { return this.series.Shadow; }
            set { this.series.Shadow = value; }
        }

        public bool Smooth
        {
            get { return this.series.Smooth; }
            set { this.series.Smooth = value; }
        }
        public long Type
        {
            get { return this.series.Type; }
            set { this.series.Type = value; }
        }



        public object Values
        {
            get
            {
                // Same rule as the bubble sizes: a bound formula wins over the cached list on
                // every read.
                if (this.series.valuesFormula != null)
                {
                    Range range = new Range(MS.Range.Parse(this.series.chartPart.ChartSpace.Workbook, this.series.valuesFormula.ToString().Substring(1), CellAddress2.Cell.TopLeft));
                    this.series.ValuesNumbers = new System.Collections.ArrayList();
                    foreach (Range cell in range)
                    {
                        this.series.ValuesNumbers.Add(cell.Value);
                    }
                }
                return this.series.ValuesNumbers;
            }
            set
            {
                if (value is Range)
                {
                    Range range = (Range)value;
                    this.series.ValuesNumbers = new System.Collections.ArrayList();
                    foreach (Range cell in range)
                    {
                        this.series.ValuesNumbers.Add(cell.Value);
                    }
                    this.series.valuesFormula = FormulaExpression.Parse("=" + range.Address(true, true, ReferenceStyle.A1, true, range.Worksheet.Range["A1"]), range.Worksheet.wsImpl.Workbook, range.Worksheet.wsImpl, ReferenceStyle.A1, 0, 0);
                }
                else if (value is System.Collections.ICollection)
                {
                    System.Collections.ICollection enumerable = (System.Collections.ICollection)value;
                    this.series.valuesFormula = null;
                    this.series.ValuesNumbers = new System.Collections.ArrayList();
                    foreach (object item in enumerable)
                    {
                        this.series.ValuesNumbers.Add(item);
                    }
                }
            }
        }

        public object XValues
        {
            get 
            {
                // Same rule as the bubble sizes: a bound formula wins over the cached list on
                // every read.
                if (this.series.xValuesFormula != null)
                {
                    Range range = new Range(MS.Range.Parse(this.series.chartPart.ChartSpace.Workbook, this.series.xValuesFormula.ToString().Substring(1), CellAddress2.Cell.TopLeft));
                    this.series.XValuesNumbers = new System.Collections.ArrayList();
                    foreach (Range cell in range)
                    {
                        this.series.XValuesNumbers.Add(cell.Value);
                    }
                }
                return this.series.XValuesNumbers; 
            }
            set
            {
                if (value is Range)
                {
                    Range range = (Range)value;
                    this.series.XValuesNumbers = new System.Collections.ArrayList();
                    foreach (Range cell in range)
                    {
                        this.series.XValuesNumbers.Add(cell.Value);
                    }
                    this.series.xValuesFormula = FormulaExpression.Parse("=" + range.Address(true, true, ReferenceStyle.A1, true, range.Worksheet.Range["A1"]), range.Worksheet.wsImpl.Workbook, range.Worksheet.wsImpl, ReferenceStyle.A1, 0, 0);
                }
                else if (value is System.Collections.ICollection)
                {
                    System.Collections.ICollection enumerable = (System.Collections.ICollection)value;
                    this.series.xValuesFormula = null;
                    this.series.XValuesNumbers = new System.Collections.ArrayList();
                    foreach (object item in enumerable)
                    {
                        this.series.XValuesNumbers.Add(item);
                    }
                }
            } 
        }

        public void ClearFormats()
        {
            this.series.ClearFormats();
        }

        public void Delete()
        {
            this.series.Delete();
        }

        public SeriesPointCollection Points
        {
            get { return new SeriesPointCollection(this.series.Points); }
        }


        public TrendlineCollection Trendlines
        {
            get { return new TrendlineCollection(this.series.Trendlines); }
        }
    }

    internal class ChartSeriesCollectionWrapper : System.Collections.IEnumerable
    {
        private ChartSeriesDataCollection seriesCollection;
        internal ChartSeriesCollectionWrapper(ChartSeriesDataCollection seriesCollection)
        {
            this.seriesCollection = seriesCollection;
        }

        public long Count
        {
            get { return this.seriesCollection.Count; }
        }

        public void Add(object source, RowCol rowCol, object seriesLabels, object categoryLabels, object replace)
        {
            this.seriesCollection.Add(source, rowCol, seriesLabels, categoryLabels, replace);
        }

        public ChartSeriesWrapper this[int index]
        {
            // Takes a 1-based index; series 1 is element 0 of the underlying collection.
            get { return new ChartSeriesWrapper(this.seriesCollection[index - 1]); }
        }

        public ChartSeriesWrapper NewSeries()
        {
            return new ChartSeriesWrapper(this.seriesCollection.NewSeries());
        }

        public IEnumerator GetEnumerator()
        {
            return new SeriesEnumerator(this.seriesCollection.GetEnumerator());
        }

        private class SeriesEnumerator : System.Collections.IEnumerator
        {
            private IEnumerator parentEnumerator;
            public SeriesEnumerator(IEnumerator parentEnumerator)
            {
                this.parentEnumerator = parentEnumerator;
            }
            #region IEnumerator Members

            public void Reset()
            {
                this.parentEnumerator.Reset();
            }

            public object Current
            {
                get { return new ChartSeriesWrapper((ChartSeriesData)this.parentEnumerator.Current); }
            }

            public bool MoveNext()
            {
                return this.parentEnumerator.MoveNext();
            }
            #endregion
        }

    }

    internal class LegendEntryWrapper
    {
        private LegendEntryData legendEntry;

        internal LegendEntryWrapper(LegendEntryData legendEntry)
        {
            this.legendEntry = legendEntry;
        }

        public Border Border
        {
            get { return new Border(this.legendEntry.Border); }
        }

        public string Name
        {
            get { return this.legendEntry.Name; }
        }

        public void Delete()
        {
            this.legendEntry.Delete();
        }

    }

}
#endif
