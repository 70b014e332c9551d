using System;
using System.Diagnostics;
using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Dashboard;
using GrapeCity.QuaveRen.Rendering.Components.Sparkline;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	// Provides a convenient wrapper around the initial <see cref="ISparklineChart"/> implementation
    // to work with it in more appropriate way.
    internal class SparklineChartInfo
	{

		/// <summary>
		///     Initializes a new instance of the <see cref="SparklineChartInfo"/> class for the specified
		///     underlying instance of a Sparkline chart.
		/// </summary>
		/// <param name="chart">
		///     The initial instance of a Sparkline the <see cref="SparklineChartInfo"/> should be created for.
		/// </param>
		/// <exception cref="ArgumentNullException">
		///     The <paramref name="chart"/> argument is null.
		/// </exception>
		public SparklineChartInfo(ISparklineChart chart)
		{
			if (chart == null)
				throw new ArgumentNullException("chart");

			sparkline = chart;
		}

		// Gets the possible type of the chart that has been specified for this instance of the Sparkline chart.
		public SparklineType SparklineType
        {
			get { return sparkline.SparklineType; }
		}

		// Gets the Series object representing all the available data values in a single collection.
		public Series Series
        {
			get { return sparkline.Series; }
		}

		// Gets the number of slices that is necessary to split the Sparkline chart in. The number 
        // of slices depends on the type of the chart the Sparkline is being rendered to.
		public int SliceCount
		{
			get
			{
				// Zero doubles as "not computed yet"; the clamp below keeps the cached value at
				// one or more, so the count is worked out once per instance.
				if (sliceCount == 0)
				{
					switch (sparkline.SparklineType)
					{
					// Line and area charts join consecutive points, so n values make n - 1
					// segments: 5 values give 4 slices.
					case SparklineType.Line:
					case SparklineType.Area:
						sliceCount = sparkline.Series.Count - 1;
						break;
					// Columns, whiskers and stacked bars give every value its own slice, so 5
					// values give 5 slices.
					default:
						sliceCount = sparkline.Series.Count;
						break;
					}

					// Too few values (0, or 1 for line/area) would leave zero or negative slices,
					// and callers divide the width by this count; clamping to 1 keeps that
					// division finite.
					if (sliceCount <= 0)
					{
						Trace.TraceWarning("It's not enough data values for corresponding chart type.");
						sliceCount = 1;
					}
				}

				return sliceCount;
			}
		}

		// Gets a boolean value that indicates whether a marker is visible or not.
		public bool IsMarkerVisible
        {
			get { return sparkline.MarkerVisibility; }
		}

		// Gets the marker color that should be used for the Sparkline chart rendering.
		public Color MarkerColor
        {
			get { return sparkline.MarkerColor; }
		}

		// Gets the Range object representing the range that should be rendered for the Sparkline chart.
		public Range Range
        {
			get { return sparkline.Range; }
		}

		// Gets a value that indicates whether a range is currently visible or not.
		public bool IsRangeVisible
        {
			get { return sparkline.RangeVisibility; }
		}

		// Gets the line style of the Sparkline chart.
		public LineStyle LineStyle
        {
			get { return sparkline.LineStyle; }
		}

		// Gets the fill style of the Sparkline chart.
		public FillStyle FillStyle
        {
			get { return sparkline.FillStyle; }
		}

        /// <summary>
        /// Converted to twips so it can be compared and mixed with the bounds width that the
        /// renderer uses.
        /// </summary>
        public float MaxColumnWidth
        {
            get { return sparkline.MaximumColumnWidth.ToTwips(); }
        }

		private readonly ISparklineChart sparkline;
		/// <summary>
		/// Lazily cached by SliceCount; 0 means not yet computed.
		/// </summary>
		private int sliceCount;

	}

}
