/*
 * Resolves the style for each point index from per-point overrides, falling back to a shared
 * default. Default is never null: its setter swaps null for a new empty DataPointStyle, and the
 * constructor goes through that setter. DefaultMarker and DefaultSeriesStyle rely on this.
 * DataPointStyleCollection adds nothing to the adapter.
 */
#region Using directives
using MessageRes = GrapeCity.QuaveRen.SectionDesigner.Properties.Resources;

#endregion

namespace GrapeCity.QuaveRen.Chart.Core.Objects
{
	/// Administrate styles sharing between series.
	internal class DataPointStyleAdapter 
	{
		public DataPointStyleAdapter()
		{
			Default = null;
		}

		private DataPointStyle defaultPointStyle;
		public DataPointStyle Default
		{
			get { return defaultPointStyle; }
			set { defaultPointStyle = value != null ? value : new DataPointStyle();  }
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
				DataPointStyle style = getPointStyle(i);
				// A missing or blank override falls back to Default, so with no overrides every
				// index returns Default.
				return (style != null && !style.IsBlank) ? style : Default;
			}
		}

		public bool IsStyleSpecified(int i)
		{
			DataPointStyle style = getPointStyle(i);
			// Stricter than the indexer: only a set series style counts, so an override carrying
			// only a marker returns false.
			return style != null && style.SeriesStyle != null;			
		}

		private IPerPointStyleOverrides perPointStyleOverrides;
		public IPerPointStyleOverrides PerPointStyleOverrides
		{
			get { return perPointStyleOverrides; }
			set { perPointStyleOverrides = value; }
		}


		public bool HasPerPointStyles
		{
			get
			{
				return perPointStyleOverrides != null;
			}
		}

		private DataPointStyle getPointStyle(int i)
		{
			return perPointStyleOverrides != null 
				? perPointStyleOverrides.GetPointStyle(i) 
				: null;	
		}

	}


	/// Point style forwarder also provides style collection,
	/// so this class mostly semantic
	internal class DataPointStyleCollection : DataPointStyleAdapter
	{
		public DataPointStyleCollection()
		: base()
		{	
		}
	}



}
