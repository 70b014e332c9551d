/*
 * Holds one border edge's position, width, drawing style, color, corner radius and endpoints.
 * Equality compares only the stroke.
 */
using System.Drawing;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal class BorderEdge2
	{
		public BorderType Position { get; set; }
		public float Width { get; set; }
		public BorderDrawingStyle Style { get; set; }
		public Color Color { get; set; }
		public SizeF Radius { get; set; }
		public PointF From { get; set; }
		public PointF To { get; set; }

		/// <summary>
		/// Position, Radius, From and To are not compared, so edges on different sides with the
		/// same width, style and color count as equal.
		/// </summary>
		public override bool Equals(object obj)
		{
			var other = obj as BorderEdge2;
			if (other == null)
			{
				return false;
			}
			
			if (Width != other.Width)
			{
				return false;
			}

			if (Style != other.Style)
			{
				return false;
			}

			if (Color != other.Color)
			{
				return false;
			}
			
			return true;
		}
	}
}
