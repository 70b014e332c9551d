/*
 * Describes a chart data series as a chart element with trendlines, markers, labels and colors. It
 * also has a layout and a smooth setting, and each of these has a flag that its setter turns on to
 * record assignment.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
	internal class ChartDataSeries : ChartElement2
	{
		/// <summary>
		/// isSmooth starts true with hasSmooth false, so IsSmooth reads true even when nothing was
		/// assigned; check HasSmooth to tell the two cases apart.
		/// </summary>
		private bool isSmooth = true;

		private TrendlineList trendlines;

		private LineFormatState markers;

		private DataLabelFormat labels;

		private EdgeValues colors;

		private DragAxis layout;

		private bool hasLayout;

		private bool hasSmooth;

		public TrendlineList Trendlines
		{
			get
			{
				return trendlines;
			}
			set
			{
				trendlines = value;
			}
		}

		public LineFormatState Markers
		{
			get
			{
				return markers;
			}
			set
			{
				markers = value;
			}
		}

		public DataLabelFormat Labels
		{
			get
			{
				return labels;
			}
			set
			{
				labels = value;
			}
		}

		public EdgeValues Colors
		{
			get
			{
				return colors;
			}
			set
			{
				colors = value;
			}
		}

		public DragAxis Layout
		{
			get
			{
				return layout;
			}
			set
			{
				layout = value;
				this.hasLayout = true;
			}
		}

		public bool HasLayout
		{
			get
			{
				return this.hasLayout;
			}
			set
			{
				this.hasLayout = value;
			}
		}

		public bool IsSmooth
		{
			get
			{
				return this.isSmooth;
			}
			set
			{
				this.isSmooth = value;
				this.hasSmooth = true;
			}
		}

		public bool HasSmooth
		{
			get
			{
				return this.hasSmooth;
			}
			set
			{
				this.hasSmooth = value;
			}
		}

		public new ChartDataSeries Clone()
		{
			// After the base copy, trendlines, markers, labels and colors are replaced by their
			// own Clone results when present. Trendlines go through TrendlineList.Clone, which
			// builds a new list of cloned items.
			ChartDataSeries clone = (ChartDataSeries)base.Clone();
			if (trendlines != null)
			{
				clone.trendlines = trendlines.Clone();
			}
			if (markers != null)
			{
				clone.markers = markers.Clone();
			}
			if (labels != null)
			{
				clone.labels = labels.Clone();
			}
			if (colors != null)
			{
				clone.colors = colors.Clone();
			}
			return clone;
		}
	}
}
