/*
 * A user-defined legend entry holds text, a legend marker style and optional line, backdrop,
 * border and marker objects. A typed collection stores such entries and casts them back on read.
 */
using System;
using System.Collections;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Items {
	internal class CustomLegendItem : ICloneable {

		/// <summary>
		/// Starts as an empty string rather than null.
		/// </summary>
		private string text = String.Empty;
		private StdLegendMarkers style;
		private Graphics.Line line;
		private Backdrop backdrop;
		private Border border;
		private Marker marker;

		public string Text
		{
			get { return text; }
			set { text = value; }
		}

		public StdLegendMarkers Style
		{
			get { return this.style; }
			set { this.style = value; }
		}

		public Graphics.Line Line
		{
			get { return this.line; }
			set { this.line = value; }
		}

		public Backdrop Backdrop
		{
			get { return this.backdrop; }
			set { this.backdrop = value; }
		}

		public Border Border
		{
			get { return this.border; }
			set { this.border = value; }
		}

		public Marker Marker
		{
			get { return this.marker; }
			set { this.marker = value; }
		}

		/// <summary>
		/// MemberwiseClone copies only the fields, so the clone shares its line, backdrop, border
		/// and marker objects with the source.
		/// </summary>
		public object Clone()
		{
			return this.MemberwiseClone();
		}
	}

	internal class CustomLegendItemCollection : CollectionBase {
		public int Add(CustomLegendItem anObject) {
			return List.Add(anObject);
		}

		public void Remove(CustomLegendItem anObject) {
			List.Remove(anObject);
		}
		
		public CustomLegendItem Item(int index)
		{
			return (CustomLegendItem)List[index];
		}

		public int IndexOf(CustomLegendItem value)
		{ 
			return List.IndexOf(value); 
		}
	}
}
