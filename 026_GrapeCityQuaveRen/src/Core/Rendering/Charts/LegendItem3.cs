/*
 * Holds the text, legend marker style, line, backdrop, border and marker that describe one legend
 * entry, and can produce a shallow copy of itself.
 */
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// Legend symbol - graphical representation of the chart item type and item label.
	/// </summary>
	internal class LegendItem3 : System.ICloneable
	{
		public string Text
		{
			get
			{
				return m_Text;
			}
			set
			{
				m_Text = value;
			}
		}
		/// <summary>
		/// Starts as an empty string, so Text is non-null until a caller assigns null.
		/// </summary>
		private string	m_Text = string.Empty;
		public StdLegendMarkers Style
		{
			get
			{
				return m_Style;
			}
			set
			{
				 m_Style = value;
			}
		}
		private StdLegendMarkers	m_Style;
		public StrokeStyle Line
		{
			get
			{
				return lineLine;
			}
			set
			{
				 lineLine = value;
			}
		}
		private StrokeStyle	lineLine;
		public BackdropElement Backdrop
		{
			get
			{
				return m_Backdrop;
			}
			set
			{
				 m_Backdrop = value;
			}
		}
		private BackdropElement	m_Backdrop;
		public ShadowedBorder Border
		{
			get
			{
				return m_Border;
			}
			set
			{
				 m_Border = value;
			}
		}
		private ShadowedBorder	m_Border;
		public LegendMarker Marker
		{
			get
			{
				return markerParams;
			}
			set
			{
				 markerParams = value;
			}
		}
		private LegendMarker	markerParams;

		/// <summary>
		/// MemberwiseClone copies fields shallowly, so the clone shares the same StrokeStyle,
		/// BackdropElement, ShadowedBorder and LegendMarker instances and a change to one of them
		/// shows in both items.
		/// </summary>
		public	object	Clone()
		{
			return MemberwiseClone();
		}
	}
}
