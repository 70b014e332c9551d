// Stand-in for the spreadsheet UI control's data model (GrapeCity.Windows.SpreadSheet.Data) that the
// sample applications use: sheets of cell values, their text, and the charts added to them. It is
// not the product's spreadsheet engine: no formulas, styles or rendering of its own.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;

namespace GrapeCity.Windows.SpreadSheet.Data
{
    /// <summary>A sheet: cell values by row and column, and the charts placed on it.</summary>
    public class Worksheet
    {
        private readonly Dictionary<long, object> values = new Dictionary<long, object>();
        private readonly List<SpreadChart> charts = new List<SpreadChart>();

        public Worksheet(string name)
        {
            Name = name;
            Cells = new CellCollection(this);
        }

        public string Name { get; set; }

        public CellCollection Cells { get; private set; }

        public IList<SpreadChart> Charts { get { return charts.AsReadOnly(); } }

        /// <summary>Raised when a cell's value changes, so a view can redraw it.</summary>
        public event EventHandler<CellChangedEventArgs> CellChanged;

        public object GetValue(int row, int column)
        {
            object value;
            values.TryGetValue(Key(row, column), out value);
            return value;
        }

        public void SetValue(int row, int column, object value)
        {
            if (value == null)
                values.Remove(Key(row, column));
            else
                values[Key(row, column)] = value;

            CellChanged?.Invoke(this, new CellChangedEventArgs(row, column));
        }

        /// <summary>The cell's value as text in the current culture; empty for an empty cell.</summary>
        public string GetText(int row, int column)
        {
            return Convert.ToString(GetValue(row, column), CultureInfo.CurrentCulture) ?? string.Empty;
        }

        /// <summary>
        /// Adds a chart of the type over the data range (such as "Sheet1!$A$1:$D$7") at the given
        /// position and size, in pixels.
        /// </summary>
        public SpreadChart AddChart(string name, SpreadChartType chartType, string dataRange, double x, double y, double width, double height)
        {
            var chart = new SpreadChart(name, chartType, dataRange, x, y, width, height);
            charts.Add(chart);
            return chart;
        }

        private static long Key(int row, int column)
        {
            if (row < 0 || column < 0)
                throw new ArgumentOutOfRangeException(row < 0 ? "row" : "column");
            return ((long)row << 32) | (uint)column;
        }
    }

    /// <summary>The cells of a sheet by row and column.</summary>
    public class CellCollection
    {
        private readonly Worksheet sheet;

        internal CellCollection(Worksheet sheet)
        {
            this.sheet = sheet;
        }

        public Cell this[int row, int column] { get { return new Cell(sheet, row, column); } }
    }

    /// <summary>One cell; its value is kept by the sheet.</summary>
    public class Cell
    {
        private readonly Worksheet sheet;

        internal Cell(Worksheet sheet, int row, int column)
        {
            this.sheet = sheet;
            Row = row;
            Column = column;
        }

        public int Row { get; private set; }

        public int Column { get; private set; }

        public object Value
        {
            get { return sheet.GetValue(Row, Column); }
            set { sheet.SetValue(Row, Column, value); }
        }

        public string Text { get { return sheet.GetText(Row, Column); } }
    }

    public class CellChangedEventArgs : EventArgs
    {
        public CellChangedEventArgs(int row, int column)
        {
            Row = row;
            Column = column;
        }

        public int Row { get; private set; }

        public int Column { get; private set; }
    }

    public enum SpreadChartType
    {
        Column,
        Bar,
        Line,
        Pie,
        Area,
    }

    /// <summary>A chart placed on a sheet: its type, data range and place.</summary>
    public class SpreadChart
    {
        internal SpreadChart(string name, SpreadChartType chartType, string dataRange, double x, double y, double width, double height)
        {
            Name = name;
            ChartType = chartType;
            DataRange = dataRange;
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public string Name { get; private set; }
        public SpreadChartType ChartType { get; private set; }
        public string DataRange { get; private set; }
        public double X { get; private set; }
        public double Y { get; private set; }
        public double Width { get; private set; }
        public double Height { get; private set; }
    }

    /// <summary>The sheets of a spreadsheet control.</summary>
    public class WorksheetCollection : Collection<Worksheet>
    {
    }
}
