/*
 * DataPointStyle pairs a series style and a marker for a data point. DataPointStyleAdapter picks
 * the style for point i from PerPointStyleOverrides when set, falling back to Default. Default is
 * never null, because setting null stores a new blank style, so the default accessors need no null
 * checks.
 */
namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Items
{
	internal class DataPointStyle
	{
		public DataPointStyle()
		{
		}

		public DataPointStyle( SeriesStyleBase seriesStyle, Marker marker )
			: this()
		{
			this.seriesStyle = seriesStyle;
			this.marker = marker;
		}

		private Marker marker = null;
		public Marker Marker
		{
			get { return marker; }
			set { marker = value; }
		}

		private SeriesStyleBase seriesStyle = null;
		public SeriesStyleBase SeriesStyle
		{
			get { return seriesStyle; }
			set { seriesStyle = value; }
		}

		/// <summary>
		/// ShowBeginEndMarkersOnly is not checked here, so a style with only that flag set still
		/// counts as blank and the indexer replaces it with Default.
		/// </summary>
		public bool IsBlank
		{
			get { return marker == null && seriesStyle == null; }
		}

		bool _showBeginEndMarkersOnly;

		public bool ShowBeginEndMarkersOnly
		{
			get { return _showBeginEndMarkersOnly; }
			set { _showBeginEndMarkersOnly = value; }
		}

	}//class DataPointStyle

	internal class DataPointStyleAdapter
	{
		#region Default style
		public DataPointStyleAdapter()
		{
			this.Default = null;
		}

		private DataPointStyle defaultPointStyle;

		public DataPointStyle Default
		{
			get { return defaultPointStyle; }
			// Null becomes a fresh blank style; the constructor relies on this to start with a
			// usable Default.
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
		#endregion//Default style


		public DataPointStyle this[int i]
		{
			get
			{
				DataPointStyle pointStyle = getPointStyle(i);
				// With no overrides, a null override result or a blank one, Default is returned.
				if (pointStyle != null && !pointStyle.IsBlank)
					return pointStyle;
				else
					return this.Default;
			}
		}

		public bool IsStyleSpecified( int i )
		{
			DataPointStyle pointStyle = getPointStyle(i);
			// True only when an override supplies a SeriesStyle; a marker alone does not count.
			return pointStyle != null && pointStyle.SeriesStyle != null;
		}

		IPerPointStyleOverrides perPointStyleOverrides;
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
			if (perPointStyleOverrides != null)
				return perPointStyleOverrides.GetPointStyle(i);
			else
				return null;
		}
	}//class DataPointStyleAdapter
	internal sealed class DataPointStyleCollection : DataPointStyleAdapter
	{
		public DataPointStyleCollection()
		{
		}
	}
}
