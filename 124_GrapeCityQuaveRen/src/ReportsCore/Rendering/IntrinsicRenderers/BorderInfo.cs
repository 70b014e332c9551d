/*
 * Holds one border edge's position, drawing attributes, corner radius and endpoints.
 */
using GrapeCity.QuaveRen.PageReportModel;
using System.Drawing;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.IntrinsicRenderers
{
	internal class BorderInfo
	{
		public BorderType Position { get; set; }
		public float Width { get; set; }
		public BorderDrawingStyle Style { get; set; }
		public Color Color { get; set; }
		public SizeF Radius { get; set; }
		public PointF From { get; set; }
		public PointF To { get; set; }

		/// <summary>
		/// Equality ignores position, radius and endpoints, so two edges with the same width, style
		/// and color count as equal.
		/// </summary>
		public override bool Equals(object obj)
		{
			var bi = obj as BorderInfo;
			return bi != null && Width == bi.Width && Style == bi.Style && Color == bi.Color;
		}
	}
}
