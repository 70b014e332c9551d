using System.Drawing;
using System.Linq;
using Rectangle = System.Drawing.Rectangle;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// An instance of the <b>EmptyPointLabelProvider</b> class that is used to generate point labels.
	/// This class is derived from the <b>DataPointLabelProviderBase</b> class.
	/// </summary>
	internal class EmptyPointLabelProvider : DataPointLabelProviderBase
	{
		/// <summary>
		/// Returns "empty" if the series (pointNo parameter)
		/// contains an item that is <b>null</b>.
		/// </summary>
		/// <param name="pointNo">Series number.</param>
		/// <returns><b>Empty</b> if the series (pointNo parameter)
		/// contains an item that is <b>null</b>.</returns>
		public object GetPointName( int pointNo )
		{
			// Returns the same text for every point, and the point number is ignored.
			return "<empty>";
		}
	}

	/// <summary>
	/// A data point marker for a chart series.
	/// This class is designed to store the data representing a single series.
	/// </summary>
	internal class SeriesPointStyle
	{
		private LegendMarker pointMarker;
		private SeriesStyle2 pointSeriesStyle;
		private bool showBeginEndOnly;

		public SeriesPointStyle()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <b>SeriesPointStyle</b> class with specified data point marker and series plot rendering style.
		/// </summary>
		/// <param name="seriesStyle">Series plot rendering style.</param>
		/// <param name="marker">Data point marker.</param>
		public SeriesPointStyle( SeriesStyle2 seriesStyle, LegendMarker marker ) : this()
		{
			pointSeriesStyle = seriesStyle;
			pointMarker = marker;
		}

		/// <summary>
		/// Specifies the <b>StdMarker</b> object used to display the marker for the data point.
		/// </summary>
		public LegendMarker Marker
		{
			get
			{
				return pointMarker;
			}
			set
			{
				pointMarker = value;
			}
		}

		/// <summary>
		/// Defines the drawing attributes to use to draw the associated data point as a marker or segment.
		/// </summary>
		public SeriesStyle2 SeriesStyle
		{
			get
			{
				return pointSeriesStyle;
			}
			set
			{
				pointSeriesStyle = value;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the current instance is "empty" (no marker and style were specified).
		/// </summary>
		public bool IsBlank
		{
			get
			{
				// An instance with neither a marker nor a style is treated as absent, so the style
				// table falls back to its default.
				return pointMarker == null && pointSeriesStyle == null;
			}
		}

		/// <summary>
		/// Specifies whether the marker for the data point is displayed
		/// only if the point is the first or the last data point of the chart series.
		/// </summary>
		public bool ShowBeginEndMarkersOnly
		{
			get
			{
				return showBeginEndOnly;
			}
			set
			{
				this.showBeginEndOnly = value;
			}
		}
	}

	/// <summary>
	/// An object that controls the display of the style of the marker for a data point.
	/// </summary>
	internal class SeriesStyleTable
	{
		private SeriesPointStyle defaultStyle;

		public SeriesStyleTable()
		{
			// Routed through the setter so that Default is never null. DefaultMarker and
			// DefaultSeriesStyle depend on this.
			Default = null;
		}

		/// <summary>
		/// <p class="Body">Gets or sets the default data point marker.</p>
		/// </summary>
		public SeriesPointStyle Default
		{
			get
			{
				return this.defaultStyle;
			}
			set
			{
				defaultStyle = value == null ? new SeriesPointStyle() : value;
			}
		}

		/// <summary>
		/// Specifies the <b>StdMarker</b> object used to display the default marker.
		/// </summary>
		public LegendMarker DefaultMarker
		{
			get
			{
				return defaultStyle.Marker;
			}
			set
			{
				defaultStyle.Marker = value;
			}
		}

		/// <summary>
		/// Defines the drawing attributes to use to draw the default plot.
		/// </summary>
		public SeriesStyle2 DefaultSeriesStyle
		{
			get
			{
				return defaultStyle.SeriesStyle;
			}
			set
			{
				defaultStyle.SeriesStyle = value;
			}
		}

		private ChartRendererBase overrides;

		/// <summary>
		/// Gets the marker for the data point.
		/// </summary>
		/// <param name="i">Marker identifier.</param>
		public SeriesPointStyle this[int i]
		{
			get
			{
				SeriesPointStyle pointStyle = this.GetOverride( i );
				// Blank overrides fall through to the default, so an override that sets only
				// ShowBeginEndMarkersOnly has no effect.
				if (pointStyle != null && !pointStyle.IsBlank)
				{
					return pointStyle;
				}
				return Default;
			}
		}

		public bool IsStyleSpecified(int i)
		{
			var pointStyle = this.GetOverride( i );
			// Only an override that carries a series style counts. A marker-only override does
			// not.
			return pointStyle != null && pointStyle.SeriesStyle != null;
		}

		/// <summary>
		/// Gets or sets per point styles.
		/// </summary>
		public ChartRendererBase PerPointStyleOverrides
		{
			get
			{
				return overrides;
			}
			set
			{
				this.overrides = value;
			}
		}
		
		public bool HasPerPointStyles
		{
			get
			{
				return this.overrides != null;
			}
		}
		
		private SeriesPointStyle GetOverride( int i )
		{
			// Without an override table, every index uses the default style.
			if (overrides != null)
				return overrides.GetPointStyle( i );

			return null;
		}
	}

	/// <summary>
	/// An object that controls the display of the style of the markers for data points of a data series.
	/// </summary>
	internal sealed class DefaultSeriesStyleTable : SeriesStyleTable
	{
		public DefaultSeriesStyleTable()
		{
		}
	}
}
