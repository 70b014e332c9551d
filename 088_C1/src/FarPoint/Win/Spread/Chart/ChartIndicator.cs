using System.Collections.Generic;
using System.Linq;
using FarPoint.Win.Chart;

namespace FarPoint.Win.Spread.Chart
{
    /// <summary>The cells a chart or series takes its data from, as the sheet marks them for a selected chart.</summary>
    public interface IIndicator
    {
        SheetCellRange SeriesName { get; }

        SheetCellRange Category { get; }

        /// <summary>The cells of each value field (a field not over cells: null).</summary>
        SheetCellRange[] Data { get; }
    }

    /// <summary>The cells of one series: of its name, its categories (or x values) and its value fields.</summary>
    public class SeriesIndicator : IIndicator
    {
        internal SeriesIndicator(Series series)
        {
            SeriesName = RangeOf(series.SeriesNameDataSource);
            var data = new List<SheetCellRange>();
            object category = null;
            foreach (var property in series.GetType().GetProperties())
            {
                object values = property.GetValue(series);
                if (values is StringCollection names)
                    category = names.DataSource;
                else if (values is DoubleCollection numbers)
                {
                    if (property.Name == "XValues" && category == null && !(series is YSeries))
                        category = numbers.DataSource;
                    else
                        data.Add(RangeOf(numbers.DataSource));
                }
            }
            Category = RangeOf(category);
            Data = data.ToArray();
        }

        public SheetCellRange SeriesName { get; }

        public SheetCellRange Category { get; }

        public SheetCellRange[] Data { get; }

        /// <summary>The first block of cells of a data field, or null.</summary>
        internal static SheetCellRange RangeOf(object dataSource)
            => (dataSource as SeriesDataField)?.Segments.OfType<SheetCellRange>().FirstOrDefault();

        /// <summary>The one block the ranges make together in order, or null when they don't make one.</summary>
        internal static SheetCellRange Combine(IEnumerable<SheetCellRange> ranges)
        {
            SheetCellRange result = null;
            foreach (SheetCellRange range in ranges)
            {
                if (range == null)
                    continue;
                result = result == null ? range.Clone() : result.Combine(range);
                if (result == null)
                    return null;
            }
            return result;
        }
    }

    /// <summary>The cells of all a chart's series: their names, categories and values, each as one block where they make one.</summary>
    public class ChartIndicator : IIndicator
    {
        internal ChartIndicator(IEnumerable<SeriesIndicator> series)
        {
            var all = series.ToList();
            SeriesName = SeriesIndicator.Combine(all.Select(s => s.SeriesName));
            Category = all.Select(s => s.Category).FirstOrDefault(c => c != null);
            Ranges = all.SelectMany(s => s.Data).ToArray();
            Data = SeriesIndicator.Combine(Ranges);
        }

        public SheetCellRange SeriesName { get; }

        public SheetCellRange Category { get; }

        /// <summary>All the series' values as one block, or null where they make none.</summary>
        public SheetCellRange Data { get; }

        internal SheetCellRange[] Ranges { get; }

        SheetCellRange[] IIndicator.Data => Ranges;
    }

    /// <summary>Makes the indicator of one series and reads its blocks.</summary>
    public class SeriesIndicatorAdapter
    {
        private readonly Series series;
        private SeriesIndicator indicator;

        public SeriesIndicatorAdapter(Series series)
        {
            this.series = series;
        }

        public IIndicator CreateIndicator() => indicator = new SeriesIndicator(series);

        private SeriesIndicator Indicator => indicator ?? new SeriesIndicator(series);

        public SheetCellRange GetSeriesName() => Indicator.SeriesName;

        public SheetCellRange GetCategory() => Indicator.Category;

        /// <summary>The series' values as one block, or null.</summary>
        public SheetCellRange CombineData() => SeriesIndicator.Combine(Indicator.Data);

        public void DestoryIndicator()
        {
            indicator = null;
        }
    }

    /// <summary>Makes the indicator of a chart (all its series holding data) and reads its blocks.</summary>
    public class ChartIndicatorAdapter
    {
        private readonly SpreadChart chart;
        private ChartIndicator indicator;

        public ChartIndicatorAdapter(SpreadChart chart)
        {
            this.chart = chart;
        }

        public IIndicator CreateIndicator() => indicator = Make();

        private ChartIndicator Indicator => indicator ?? Make();

        private ChartIndicator Make() => new ChartIndicator(chart.SeriesContainsData.Select(series => new SeriesIndicator(series)));

        public SheetCellRange GetSeriesName() => Indicator.SeriesName;

        public SheetCellRange GetCategory() => Indicator.Category;

        public SheetCellRange CombineData() => Indicator.Data;

        /// <summary>
        /// Whether the series' values make one block with a series a column (swapRowColumn) or a row: each series'
        /// cells one column (row) wide, side by side (one under the other). False when no series is over cells.
        /// </summary>
        public bool CanCombine(bool swapRowColumn)
        {
            var ranges = Indicator.Ranges.Where(range => range != null).ToList();
            if (ranges.Count == 0)
                return false;
            if (ranges.Any(range => swapRowColumn ? range.ColumnCount != 1 : range.RowCount != 1))
                return false;
            return SeriesIndicator.Combine(ranges) != null;
        }

        public void DestoryIndicator()
        {
            indicator = null;
        }
    }
}
