/*
 * Carries the canvas, page offset, start and end positions, bounds, background color and a free
 * tag used when rendering onto pages. The constructor leaves the tag null, and ToString prints
 * only the offset and the two positions, each on its own line.
 */
using GrapeCity.QuaveRen.Core.Document.JaldaFen.Table;
using GrapeCity.QuaveRen.Document.Section; 
using System.Drawing;

namespace GrapeCity.QuaveRen.Controls.Table
{
	internal struct PagesRenderContext : IRenderContext
	{
		public DrawCanvas page;
		public PointF pageOffset;
		public float startPos;
		public float endPos;
		public RectangleF bounds;
		public object tag;
		public Color backColor;

		public PagesRenderContext(DrawCanvas page, PointF pageOffset, float startPos, float endPos, RectangleF bounds, Color backColor)
		{
			this.page = page;
			this.pageOffset = pageOffset;
			this.startPos = startPos;
			this.endPos = endPos;
			this.bounds = bounds;
			this.backColor = backColor;
			this.tag = null;
		}

		public override string ToString()
		{
			return "\r\nPageoffSet: " + pageOffset.ToString() + "\r\nStartPos: " + startPos.ToString() + "\r\nEndPos: " + endPos.ToString();
		}
	}
}
