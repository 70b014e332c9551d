using System;
using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Dashboard;
using GrapeCity.QuaveRen.Rendering.Components.Sparkline;

namespace GrapeCity.QuaveRen.Dashboard.Rendering.Sparkline
{
	/// <summary>
	/// The <c>SparklineChart</c> internal class.
	/// </summary>
	internal class SparklineChartInternal
	{
		#region private members

		private readonly ISparklineChart _chart;
		private int _sliceCount;
		#endregion

		#region constructors
		/// <summary>
		/// Initializes a new instance of the <c>SparklineChartInternal</c> class.
		/// </summary>
		public SparklineChartInternal(ISparklineChart chart)
		{
			// The chart is required; every property reads through it.
			if (chart == null)
				throw new ArgumentNullException("chart");


			_chart = chart;
		}
		#endregion

		#region public properties

		/// <summary>
		/// Gets the type of the sparkline chart.
		/// </summary>
		public SparklineType SparklineType
		{
			get { return _chart.SparklineType; }
		}

		/// <summary>
		/// Gets the series displayed in a sparkline chart.
		/// </summary>
		public Series Series
		{
			get { return _chart.Series; }
		}

		/// <summary>
		/// Number of slices
		/// </summary>
		public int SliceCount
		{
			get
			{
				// Cached after the first read, since zero is never kept as a final value; a
				// changed series count after that is not picked up.
				if (_sliceCount == 0)
				{
					//in the 'bar' type slices count < points count
					if (_chart.SparklineType == SparklineType.Line || _chart.SparklineType == SparklineType.Area)
						_sliceCount = _chart.Series.Count - 1;
					else
						_sliceCount = _chart.Series.Count;

					//case for one point series
					if (_sliceCount <= 0)
						_sliceCount = 1;
				}
				return _sliceCount;
			}
		}

		/// <summary>
		/// Determines whether markers are visible in a sparkline chart.
		/// </summary>
		public bool IsMarkerVisible
		{
			get { return _chart.MarkerVisibility; }
		}

		public Color MarkerColor
		{
			get { return _chart.MarkerColor; }
		}

		/// <summary>
		/// Gets the cut-off points for the range of data in a sparkline chart.
		/// </summary>
		public Range Range
		{
			get { return _chart.Range; }
		}

		/// <summary>
		/// Determine whether the sparkline chart range is visible.
		/// </summary>
		public bool IsRangeVisible
		{
			get { return _chart.RangeVisibility; }
		}

		/// <summary>
		/// Gets the line style of a sparkline chart.
		/// </summary>
		public LineStyle LineStyle
		{
			get { return _chart.LineStyle; }
		}

		/// <summary>
		/// Gets the fill style of a sparkline chart.
		/// </summary>
		public FillStyle FillStyle
		{
			get { return _chart.FillStyle; }
		}

		/// <summary>
		/// Determine maximal column width in twips.
		/// </summary>
		public float MaxColumnWidth
		{
			// Converted to twips, in the same units as the chart area widths it is compared with.
			get { return (float)_chart.MaximumColumnWidth.ToTwips(); }
		}

		#endregion
	}
}
