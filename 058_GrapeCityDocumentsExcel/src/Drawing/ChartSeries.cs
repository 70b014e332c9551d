using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Excel.Drawing
{
	/// <summary>
	/// One series of a chart, as the chart object model holds it: its type and axis group, the
	/// name, value, category and bubble-size references with the values read from them, its
	/// formats, labels, points, trendlines and error bars. Written from its callers
	/// (ChartSeriesCollection, ChartGroup, ChartObject, the Series wrapper in ChartTitleBase.cs).
	/// </summary>
	internal class ChartSeries : ChartObjectHolder
	{
		private readonly ChartSeriesCollection collection;
		private ChartType chartType;
		private BarShape? barShape;
		private ShapeFormat chartFormat;
		private ShapeFormat markerFormat;
		private SeriesDataLabels dataLabels;
		private DataPointCollection dataPoints;
		private TrendlineCollection trendlines;
		private ErrorBarModel xErrorBars;
		private ErrorBarModel yErrorBars;

		/// <summary>
		/// A series of the collection; chartType and axisGroup null take the chart's own (a new
		/// series added through the collection), index -1 means no index read from the file.
		/// </summary>
		public ChartSeries(ChartSeriesCollection collection, ChartType? chartType, AxisGroup? axisGroup, int index)
		{
			this.collection = collection;
			this.chartType = chartType ?? (collection.Extension != null ? collection.Extension.ChartKind : ChartType.ColumnClustered);
			DisplayChartType = this.chartType;
			AxisGroup = axisGroup ?? AxisGroup.Primary;
			InitialIndex = index;
			ExplicitIndex = index;
			PlotOrder = index;
		}

		#region Owners
		/// <summary>The collection that holds the series (the Series wrapper's SeriesCollection).</summary>
		public ChartSeriesCollection ChartGroup => collection;

		public ChartObject Chart => collection.Extension;

		/// <summary>The sheet the chart stands on: references without a sheet name point there.</summary>
		public DrawingContext Worksheet => Chart != null && Chart.Owner != null ? Chart.Owner.OwnerSheet : null;
		#endregion

		#region Type and group
		public ChartType ChartType
		{
			get => chartType;
			set
			{
				chartType = value;
				DisplayChartType = value;
			}
		}

		/// <summary>
		/// Called when the chart's type changes: the series takes the given type (null: the
		/// chart's) and, when one is given, the axis group (the volume stock charts set both).
		/// </summary>
		public void ResetChartType(ChartType? type, AxisGroup? axisGroup)
		{
			ChartType = type ?? (Chart != null ? Chart.ChartKind : chartType);
			if (axisGroup.HasValue)
				AxisGroup = axisGroup.Value;
		}

		/// <summary>The type the series was loaded or last drawn with.</summary>
		public ChartType DisplayChartType { get; set; }

		public AxisGroup AxisGroup { get; set; }

		/// <summary>The series' own bar shape, else the chart's (Bar3DShape).</summary>
		public BarShape BarShape
		{
			get => barShape ?? (Chart != null ? Chart.Bar3DShape : BarShape.Box);
			set => barShape = value;
		}

		/// <summary>Drops the series' own bar shape: the chart's is set for all its series.</summary>
		public void ResetBarShape()
		{
			barShape = null;
		}

		/// <summary>The index written as c:idx (-1: none read, the position is used).</summary>
		public int ExplicitIndex { get; set; }

		/// <summary>The index the series was created with (-1 for a series added by code).</summary>
		public int InitialIndex { get; set; }

		/// <summary>The series' place in the drawing order (c:order).</summary>
		public int PlotOrder { get; set; }

		public uint GroupIndex { get; set; }

		public void SetPlotOrderIndex(int plotOrder)
		{
			PlotOrder = plotOrder;
		}

		/// <summary>The series' position in the chart's series list.</summary>
		public int SeriesIndex => collection.SeriesItems.IndexOf(this);

		/// <summary>A series with a plot order behind the removed one moves up by one.</summary>
		public void ShiftPlotOrder(int removedPlotOrder)
		{
			if (PlotOrder > removedPlotOrder)
				PlotOrder--;
		}

		public void Delete()
		{
			collection.RemoveSeries(this);
		}
		#endregion

		#region Data
		public string SeriesName { get; set; }

		public double?[] Values { get; set; }

		public object[] XValues { get; set; }

		public double?[] BubbleSizes { get; set; }

		/// <summary>The cell holding the series name, when the name is a reference.</summary>
		public CellReference? NameReference { get; set; }

		public List<CellReference> ValueReferences { get; set; }

		public List<CellReference> XValueReferences { get; set; }

		public List<CellReference> BubbleSizeReferences { get; set; }

		/// <summary>Values of hidden rows and columns are left out of the plot.</summary>
		public bool PlotVisibleOnly { get; set; }

		public int ValueLength => Values != null ? Values.Length : 0;

		/// <summary>The series' points: one a value.</summary>
		public int PointCount => ValueLength;

		public CellReference? GetNameCell() => NameReference;

		public List<CellReference> GetValueRanges() => ValueReferences;

		public List<CellReference> GetXValueRanges() => XValueReferences;

		/// <summary>
		/// The point's share of the series total (a fraction, shown as a percentage by the
		/// label's "0%" format); the total is taken over the absolute values, as a pie draws them.
		/// </summary>
		public double GetPercentOfTotal(int index)
		{
			if (Values == null || index < 0 || index >= Values.Length || !Values[index].HasValue)
				return 0;
			double total = Values.Where(value => value.HasValue).Sum(value => Math.Abs(value.Value));
			return total == 0 ? 0 : Math.Abs(Values[index].Value) / total;
		}

		/// <summary>No X values, or none but empty ones.</summary>
		public bool HasEmptyXValues()
		{
			return XValues == null || XValues.Length == 0 || XValues.All(value => value == null);
		}

		/// <summary>A formula as the user gives it, without its leading '='.</summary>
		public string StripFormulaPrefix(string formula)
		{
			if (!string.IsNullOrEmpty(formula) && formula[0] == '=')
				return formula.Substring(1);
			return formula;
		}

		/// <summary>Whether any of the references overlaps one of the changed ranges.</summary>
		public bool IntersectsRanges(List<CellReference> references, List<CellRange4> ranges)
		{
			if (references == null || ranges == null)
				return false;
			foreach (CellReference reference in references)
			{
				CellRange4 area = new CellRange4(reference.Row, reference.Column, reference.LastRow - reference.Row + 1, reference.LastColumn - reference.Column + 1);
				foreach (CellRange4 range in ranges)
				{
					if (area.Intersects(range))
						return true;
				}
			}
			return false;
		}
		#endregion

		#region Formats and parts
		public ShapeFormat ChartFormat => chartFormat ?? (chartFormat = new ShapeFormat(Chart));

		public ShapeFormat MarkerFormat => markerFormat ?? (markerFormat = new ShapeFormat(Chart));

		/// <summary>Drops the series' formats; they are made again, empty, on next use.</summary>
		public void ResetFormat()
		{
			chartFormat = null;
			markerFormat = null;
		}

		public SeriesDataLabels DataLabels => dataLabels ?? (dataLabels = new SeriesDataLabels(this));

		public bool HasDataLabels { get; set; }

		public DataPointCollection DataPoints => dataPoints ?? (dataPoints = new DataPointCollection(this));

		public TrendlineCollection Trendlines => trendlines ?? (trendlines = new TrendlineCollection(this));

		public ErrorBarModel XErrorBars => xErrorBars ?? (xErrorBars = new ErrorBarModel(this, ErrorBarDirection.X));

		public ErrorBarModel YErrorBars => yErrorBars ?? (yErrorBars = new ErrorBarModel(this, ErrorBarDirection.Y));

		public bool HasXErrorBars => xErrorBars != null;

		public bool HasYErrorBars => yErrorBars != null;

		/// <summary>Turning error bars on gives the series Y error bars; off drops both.</summary>
		public bool HasErrorBars
		{
			get => HasXErrorBars || HasYErrorBars;
			set
			{
				if (!value)
				{
					xErrorBars = null;
					yErrorBars = null;
				}
				else if (!HasErrorBars)
				{
					yErrorBars = new ErrorBarModel(this, ErrorBarDirection.Y);
				}
			}
		}

		public int Explosion { get; set; }

		public bool Has3DEffect { get; set; }

		public bool InvertIfNegative { get; set; }

		public int MarkerSize { get; set; }

		public MarkerStyle MarkerSymbol { get; set; }

		public DrawingPictureType PictureType { get; set; }

		public double PictureUnit { get; set; }

		public bool VaryColors { get; set; }

		public bool LegendVisible { get; set; }
		#endregion

		#region Box and whisker, waterfall, sunburst/treemap
		public bool ShowConnectorLines { get; set; }

		public bool ShowSubtotalPoints { get; set; }

		public bool HasTotalMarkers { get; set; }

		public bool ShowFirstTotal { get; set; }

		public bool IsOutlierInclusive { get; set; }

		public ParentDataLabelOptions ParentLabelOptions { get; set; }
		#endregion

		#region Histogram bins
		public BinsType Bins { get; set; }

		public long BinCount { get; set; }

		public double BinSize { get; set; }

		public double UpperBound { get; set; }

		public double LowerBound { get; set; }

		public bool IsUpperBoundAutoValue { get; set; }

		public bool IsLowerBoundAutoValue { get; set; }
		#endregion
	}
}
