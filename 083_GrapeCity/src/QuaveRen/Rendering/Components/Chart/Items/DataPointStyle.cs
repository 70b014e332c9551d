/*
 * DataPointStyle holds the marker and series style for one point. DataPointStyleAdapter resolves
 * the style of point i by asking the per-point override source first and falling back to a default
 * style that is never null. EmptyPointNameProvider returns the same fixed text for every point.
 */
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Items
{
	internal class EmptyPointNameProvider : IDataPointNameProvider
	{
		#region IDataPointNameProvider Members

		public object GetPointName(int pointNo)
		{
			return "<empty>";
		}

		#endregion
	}

	/// <summary>
	/// Holds information about properties of how to draw a data point or line (for example)
	/// </summary>
	internal class DataPointStyle
	{
		private Marker marker;

		private SeriesStyleBase seriesStyle;
		private bool _showBeginEndMarkersOnly;

		public DataPointStyle()
		{}

		public DataPointStyle(SeriesStyleBase seriesStyle, Marker marker) : this()
		{
			this.seriesStyle = seriesStyle;
			this.marker = marker;
		}

		public Marker Marker
		{
			get { return marker; }
			set { marker = value; }
		}

		public SeriesStyleBase SeriesStyle
		{
			get { return seriesStyle; }
			set { seriesStyle = value; }
		}

		public bool IsBlank
		{
			// A blank style counts as no override, so the adapter's indexer falls back to Default.
			get { return marker == null && seriesStyle == null; }
		}

		public bool ShowBeginEndMarkersOnly
		{
			get { return _showBeginEndMarkersOnly; }
			set { _showBeginEndMarkersOnly = value; }
		}
	}

	internal class DataPointStyleAdapter
	{
		private DataPointStyle defaultPointStyle;

		public DataPointStyleAdapter()
		{
			// Null goes through the setter, so Default starts as a new blank style.
			Default = null;
		}

		public DataPointStyle Default
		{
			get { return defaultPointStyle; }
			// Null is replaced with a new blank style, which keeps DefaultMarker and
			// DefaultSeriesStyle from dereferencing null.
			set { defaultPointStyle = value == null ? new DataPointStyle() : value; }
		}

		public Marker DefaultMarker
		{
			get { return defaultPointStyle.Marker; }
			set { defaultPointStyle.Marker = value; }
		}

		public SeriesStyleBase DefaultSeriesStyle
		{
			get { return defaultPointStyle.SeriesStyle; }
			set { defaultPointStyle.SeriesStyle = value; }
		}

		public DataPointStyle this[int i]
		{
			get 
			{ 
			    var dataPointStyle = getPointStyle(i);
                // Example: with no override source, or an override with neither marker nor series
                // style, point i gets Default.
                return dataPointStyle != null && !dataPointStyle.IsBlank ? dataPointStyle : Default;
			}
		}

		public bool IsStyleSpecified(int i)
		{
			var dataPointStyle = getPointStyle(i);
            // Only a series style counts as specified; a marker alone does not.
            return dataPointStyle != null && dataPointStyle.SeriesStyle != null;
        }

		private IPerPointStyleOverrides perPointStyleOverrides;
		public IPerPointStyleOverrides PerPointStyleOverrides
		{
			get { return perPointStyleOverrides; }
			set { perPointStyleOverrides = value; }
		}

		public bool HasPerPointStyles
		{
			get { return perPointStyleOverrides != null; }
		}

		private DataPointStyle getPointStyle(int i)
		{
		    // Null when no override source is set.
		    return perPointStyleOverrides != null ? 
                perPointStyleOverrides.GetPointStyle(i) : 
                null;
		}
	}

	internal sealed class DataPointStyleCollection : DataPointStyleAdapter
	{
	}
}
