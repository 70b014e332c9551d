using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using FarPoint.CalcEngine;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread.Chart
{
    using CellRange = FarPoint.Win.Spread.Model.CellRange; // not 154's global CellRange

    /// <summary>A part of a chart data field: cells of a sheet, constants or a text, read value by value.</summary>
    public interface ISegmentData
    {
        int Count { get; }

        object GetValue(int index);
    }

    /// <summary>A segment over cells (SheetCellRange is one).</summary>
    public interface CellRangeSegmentData : ISegmentData
    {
    }

    /// <summary>What a data field's values are taken as.</summary>
    public enum SegmentDataType
    {
        Double,
        String,
        Text,
        CellRange,
        Category,
        DataPoint,
        Index
    }

    /// <summary>The order a block of cells is read in: along its rows (Horizontal) or down its columns (Vertical).</summary>
    public enum DataOrientation
    {
        Horizontal,
        Vertical
    }

    /// <summary>How a chart takes its cells: whether hidden rows and columns still give data.</summary>
    public class ChartDataSetting
    {
        public bool ShowHiddenData { get; set; }
    }

    /// <summary>A block of cells of a sheet (a row or column of -1: whole columns or rows), read as a segment of chart data.</summary>
    public class SheetCellRange : CellRange, CellRangeSegmentData
    {
        public SheetCellRange(SheetView sheetView, int row, int column, int rowCount, int columnCount)
            : base(row, column, rowCount, columnCount)
        {
            SheetView = sheetView;
        }

        public SheetView SheetView { get; }

        /// <summary>Whether the values are read down the columns (else along the rows).</summary>
        public bool Vertical { get; set; }

        private int Rows => Row < 0 ? SheetView?.RowCount ?? 0 : RowCount;

        private int Columns => Column < 0 ? SheetView?.ColumnCount ?? 0 : ColumnCount;

        public int Count => Rows * Columns;

        public object GetValue(int index)
        {
            int rows = Rows, columns = Columns;
            int r = Vertical ? index % rows : index / columns, c = Vertical ? index / rows : index % columns;
            return SheetView?.GetValue(Math.Max(Row, 0) + r, Math.Max(Column, 0) + c);
        }

        public SheetCellRange Clone() => new SheetCellRange(SheetView, Row, Column, RowCount, ColumnCount) { Vertical = Vertical };

        /// <summary>The block both make together when they lie side by side or one above the other with the same extent, else null.</summary>
        public SheetCellRange Combine(SheetCellRange other)
        {
            if (other == null || other.SheetView != SheetView)
                return null;
            if (Row == other.Row && RowCount == other.RowCount
                && (Column + ColumnCount == other.Column || other.Column + other.ColumnCount == Column))
                return new SheetCellRange(SheetView, Row, Math.Min(Column, other.Column), RowCount, ColumnCount + other.ColumnCount);
            if (Column == other.Column && ColumnCount == other.ColumnCount
                && (Row + RowCount == other.Row || other.Row + other.RowCount == Row))
                return new SheetCellRange(SheetView, Math.Min(Row, other.Row), Column, RowCount + other.RowCount, ColumnCount);
            return null;
        }
    }

    /// <summary>Constant values of a chart data field ({1;2;3}).</summary>
    public class ArraySegmentData : ISegmentData
    {
        private readonly object[] values;

        public ArraySegmentData(IList values)
        {
            this.values = values.Cast<object>().ToArray();
        }

        public int Count => values.Length;

        public object GetValue(int index) => values[index];
    }

    /// <summary>A text of a chart data field ("text").</summary>
    public class StringSegmentData : ISegmentData
    {
        public StringSegmentData(string value)
        {
            Value = value;
        }

        public string Value { get; }

        public int Count => 1;

        public object GetValue(int index) => Value;
    }

    /// <summary>
    /// One field of a series' data: a formula over cells, constants or a text (Sheet1!$B$2:$B$5), read as its
    /// segments' values one after another. A chart model's values or names bound to it (their DataSource) take
    /// its values, again each time it tells of a change (FireDataChanged).
    /// </summary>
    public class SeriesDataField : IEnumerable, INotifyCollectionChanged
    {
        private string formula;
        private DataOrientation dataOrientation;

        public SeriesDataField(RalraNo spread, string fieldName, string formula)
            : this(spread, fieldName, formula, SegmentDataType.Double, null)
        {
        }

        public SeriesDataField(RalraNo spread, string fieldName, string formula, SegmentDataType dataType)
            : this(spread, fieldName, formula, dataType, null)
        {
        }

        public SeriesDataField(RalraNo spread, string fieldName, string formula, SegmentDataType dataType, ChartDataSetting dataSetting)
        {
            Spread = spread;
            FieldName = fieldName;
            DataType = dataType;
            DataSetting = dataSetting;
            Formula = formula;
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>The grid whose sheets the formula's sheet names are looked up in (a reference with no sheet name: its active sheet).</summary>
        public RalraNo Spread { get; set; }

        public string FieldName { get; set; }

        public SegmentDataType DataType { get; set; }

        public ChartDataSetting DataSetting { get; set; }

        /// <summary>Whether any of the field's cells shows (the chart leaves out fields wholly hidden unless its setting shows hidden data).</summary>
        public bool Visible { get; set; } = true;

        public List<ISegmentData> Segments { get; } = new List<ISegmentData>();

        /// <summary>The formula; setting it reads it into segments (a malformed formula or unknown sheet throws a FormatException).</summary>
        public string Formula
        {
            get { return formula; }
            set
            {
                Segments.Clear();
                formula = value;
                if (!string.IsNullOrEmpty(value))
                    AddSegments(new Parser().ParseChartDataSource(value, 0, 0, false, null, null, DataModels()));
                DataOrientation = dataOrientation;
            }
        }

        /// <summary>The order blocks of cells are read in.</summary>
        public DataOrientation DataOrientation
        {
            get { return dataOrientation; }
            set
            {
                dataOrientation = value;
                foreach (SheetCellRange range in Segments.OfType<SheetCellRange>())
                    range.Vertical = value == DataOrientation.Vertical;
            }
        }

        public int Count => Segments.Sum(segment => segment.Count);

        public object GetValue(int index)
        {
            foreach (ISegmentData segment in Segments)
            {
                if (index < segment.Count)
                    return segment.GetValue(index);
                index -= segment.Count;
            }
            throw new ArgumentOutOfRangeException(nameof(index));
        }

        public IEnumerator GetEnumerator()
        {
            for (int index = 0; index < Count; index++)
                yield return GetValue(index);
        }

        /// <summary>Tells the values bound to the field to read it again.</summary>
        public void FireDataChanged()
        {
            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public SeriesDataField Clone() => new SeriesDataField(Spread, FieldName, Formula, DataType, DataSetting) { DataOrientation = DataOrientation, Visible = Visible };

        private ArrayList DataModels()
        {
            var models = new ArrayList();
            if (Spread != null)
                foreach (SheetView sheet in Spread.Sheets)
                    models.Add(sheet.Models.Data);
            return models;
        }

        private void AddSegments(Expression expression)
        {
            switch (expression)
            {
                case BinaryOperatorExpression union when union.Operator is UnionOperatorInfo:
                    AddSegments(union.Arg0);
                    AddSegments(union.Arg1);
                    break;
                case ExternalRangeExpression range:
                    Segments.Add(new SheetCellRange(SheetOf(range.Source), range.Row, range.Column, range.RowCount, range.ColumnCount));
                    break;
                case ExternalReferenceExpression cell:
                    Segments.Add(new SheetCellRange(SheetOf(cell.Source), cell.Row, cell.Column, 1, 1));
                    break;
                case ArrayExpression array:
                    Segments.Add(new ArraySegmentData(array.Values.Cast<object>().ToArray()));
                    break;
                case StringExpression text:
                    Segments.Add(new StringSegmentData(text.Value));
                    break;
                case DoubleExpression number:
                    Segments.Add(new ArraySegmentData(new object[] { number.Value }));
                    break;
            }
        }

        private SheetView SheetOf(object model) => model is DefaultSheetDataModel data ? data.Sheet : Spread?.ActiveSheet;
    }

    /// <summary>The data of one series: its name, its categories (or x values) and its value fields.</summary>
    public class SeriesDataSource
    {
        public SeriesDataSource(ChartDataSetting dataSetting, SeriesDataField seriesName, SeriesDataField category, IEnumerable<SeriesDataField> data)
        {
            DataSetting = dataSetting;
            SeriesName = seriesName;
            Category = category;
            Data = new List<SeriesDataField>(data ?? Enumerable.Empty<SeriesDataField>());
        }

        public ChartDataSetting DataSetting { get; set; }

        public SeriesDataField SeriesName { get; set; }

        public SeriesDataField Category { get; set; }

        public List<SeriesDataField> Data { get; }

        public void AddData(SeriesDataField field) => Data.Add(field);

        public void InsertData(int index, SeriesDataField field) => Data.Insert(index, field);

        /// <summary>The first name DataFieldValue0, DataFieldValue1 ... that no value field has.</summary>
        public string GetAvailableDataFieldName()
        {
            return "DataFieldValue" + Enumerable.Range(0, Data.Count + 1).First(i => !Data.Any(field => field?.FieldName == "DataFieldValue" + i));
        }

        /// <summary>The number of points: the most values a value field has.</summary>
        public int GetDataPointCount() => Data.Where(field => field != null).Select(field => field.Count).DefaultIfEmpty(0).Max();

        /// <summary>Tells the values bound to the fields to read them again (refresh: also when nothing is known to have changed).</summary>
        public void FireDataChanged(bool refresh)
        {
            SeriesName?.FireDataChanged();
            Category?.FireDataChanged();
            foreach (SeriesDataField field in Data)
                field?.FireDataChanged();
        }

        /// <summary>Reads the fields' blocks of cells down their columns (true) or along their rows.</summary>
        public void SetVerticalForCellRangeSegment(bool vertical)
        {
            foreach (SeriesDataField field in new[] { SeriesName, Category }.Concat(Data))
                if (field != null)
                    field.DataOrientation = vertical ? DataOrientation.Vertical : DataOrientation.Horizontal;
        }

        public SeriesDataSource Clone() => new SeriesDataSource(DataSetting, SeriesName?.Clone(), Category?.Clone(), Data.Select(field => field?.Clone()));
    }
}
