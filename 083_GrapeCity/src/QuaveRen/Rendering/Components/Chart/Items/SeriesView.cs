using System;
using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Items
{
	/// <summary>
	/// Represents a series
	/// </summary>
	internal class SeriesView : CoreObject, IMouseHandler
	{
		#region fields

		private int _chartDataSeriesIndex;
		private DataProxyCollection dataProxyCollection = new DataProxyCollection();
		private DataPointStyleCollection pointStyle = new DataPointStyleCollection();
		private ChartLayer layer;
		private IDataPointNameProvider _pointLabelProvider = new EmptyPointNameProvider();
		private bool visible = true;

		#endregion fields

		#region constructors and destructor

		/// <summary>
		/// Constructs a new instance of the series
		/// </summary>
		/// <param name="chartDataSeriesIndex">index of the chart data series</param>
		public SeriesView(int chartDataSeriesIndex)
		{
			_chartDataSeriesIndex = chartDataSeriesIndex;
		}

		#endregion constructors and destructor

		#region properties

		public IMouseHandler ControlMouseHandler
		{
			get { return this; }
		}

		public int DataSeriesIndex
		{
			get { return this._chartDataSeriesIndex; }
		}

		/// <summary>
		/// Gets or sets visibility flag of series
		/// </summary>
		public bool Visible
		{
			get { return this.visible; }
			set { this.visible = value; }
		}

		/// <summary>
		/// Gets the collection of value lists of the series
		/// </summary>
		public DataProxyCollection SeriesSet
		{
			get { return this.dataProxyCollection; }
		}

		/// <summary>
		/// Gets first value list
		/// </summary>
		public SeriesDataProxy Series
		{
			// Throws if the collection is empty.
			get { return this.dataProxyCollection[0]; }
		}

		/// <summary>
		/// Return point count
		/// </summary>
		public int PointCount
		{
			get
			{
				// With no value lists the count is 0. Otherwise it is the shortest list, so every
				// index is valid in every list.
				if (this.dataProxyCollection.Count == 0) return 0;

				int result = int.MaxValue;
				foreach (SeriesDataProxy data in this.dataProxyCollection)
					result = Math.Min(result, data.Count);

				return result;
			}
		}

		/// <summary>
		/// Gets a Marker object to control default markers style 
		/// </summary>
		public Marker Marker
		{
			get { return pointStyle.DefaultMarker; }
		}

		public DataPointStyleCollection Point
		{
			get { return pointStyle; }
		}

		public IDataPointNameProvider PointLabelProvider
		{
			get { return _pointLabelProvider; }
			set { _pointLabelProvider = value; }
		}

		/// <summary>
		/// Gets series style
		/// </summary>
		public SeriesStyleBase Style
		{
			get { return pointStyle.DefaultSeriesStyle; }
		}

		/// <summary>
		/// Gets or sets show in legend 
		/// </summary>
		public bool DisplayInLegend
		{
			// Forwards to the default series style, which must not be null.
			get { return Style.DisplayInLegend; }
			set { Style.DisplayInLegend = value; }
		}

		/// <summary>
		/// Gets or sets text in legend
		/// </summary>
		public string LegendText
		{
			get { return Style.LegendText; }
			set { Style.LegendText = value; }
		}

		internal ChartLayer Layer
		{
			get { return this.layer; }
			set { this.layer = value; }
		}

		#endregion properties

		#region methods

		public Line GetPointBorderStyle(int pointIndex)
		{
			// A style set for the point wins over the series default. Styles not derived from
			// SeriesStyle give null.
			SeriesStyle style = ((this.Point != null && this.Point.IsStyleSpecified(pointIndex)) ?
				this.Point[pointIndex].SeriesStyle : this.Style) as SeriesStyle;

			// Null means no border should be drawn.
			if (style != null && !GraphicUtils.LineIsNullOrInvisible(style.BorderLine))
				return style.BorderLine;

			return null;
		}

		public Backdrop GetPointFillStyle(int pointIndex, RectangleF rectangleToFeet, bool invertY)
		{
			SeriesStyle style = ((this.Point != null && this.Point.IsStyleSpecified(pointIndex)) ?
				this.Point[pointIndex].SeriesStyle : this.Style) as SeriesStyle;

			if (style != null && style.Backdrop != null)
			{
				Backdrop result = style.Backdrop.GraphicsBackdrop;
				if (result != null)
				{
					// The backdrop returned by GraphicsBackdrop is set up for this rectangle and Y
					// direction in place; if it is a shared object, later calls overwrite these
					// settings.
					result.IsInvertedY = invertY;
					result.FitToRectangle(rectangleToFeet);
				}
				return result;
			}

			return null;
		}

		#endregion methods
	}
}
