/*
 * Adds a brush, a width defaulting to 1 and a spacing defaulting to 10 to the inherited line
 * style. Both numeric setters turn negatives into 0.
 */
using System;
using System.Drawing;
namespace GrapeCity.QuaveRen.Chart.Rendering
{
	internal class OutlineStyle : LineStyle3
	{
		public BackdropElement Brush
		{
			get { return brush; }
			set { brush = value; }
		}
		private BackdropElement brush;

		public float Width
		{
			get { return width; }
			set { width = Math.Max(0, value); }
		}
		private float width = 1;

		public float Spacing
		{
			get { return spacing; }
			set { spacing = Math.Max(0, value); }
		}
		private float spacing = 10;
	}
}
