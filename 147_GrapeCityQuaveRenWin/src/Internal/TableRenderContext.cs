/*
 * Bundles what a table render pass draws with: the target canvas, its offset, start and end
 * positions, bounds and background color.
 */
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Document.Section;
using System.Drawing;

namespace GrapeCity.QuaveRen.Win.Internal
{
	internal struct TableRenderContext : GrapeCity.QuaveRen.Core.Document.JaldaFen.Table.IRenderContext
	{
		public DrawCanvas page;
		public PointF pageOffset;
		public float startPos;
		public float endPos;
		public RectangleF bounds;
		public object tag;
		public Color backColor;

		public TableRenderContext(DrawCanvas page, PointF pageOffset, float startPos, float endPos, RectangleF bounds, Color backColor)
		{
			this.page = page;
			this.pageOffset = pageOffset;
			this.startPos = startPos;
			this.endPos = endPos;
			this.bounds = bounds;
			this.backColor = backColor;
			// tag has no constructor parameter, so it starts null for callers to set.
			tag = null;
		}

		/// <summary>
		/// Leaves out bounds, color and tag, and puts each value on its own line.
		/// </summary>
		public override string ToString() => "\r\nPageoffSet: " + pageOffset.ToString() + "\r\nStartPos: " + startPos.ToString() + "\r\nEndPos: " + endPos.ToString();
	}
}
