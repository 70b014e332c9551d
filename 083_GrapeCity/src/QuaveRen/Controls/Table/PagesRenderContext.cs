/*
 * Carries the page, graphics cache, offset, positions, bounds and background color that
 * CustomTableRenders reads while it builds a page table. The tag starts out null and is
 * overwritten as rendering moves from table to row to cell, holding first a section row and then a
 * cell's page.
 */
namespace GrapeCity.QuaveRen.Controls.Table
{
	using GrapeCity.QuaveRen.Document.Section;
	using System.Drawing;

	/// <summary>
	/// Keeps parameters for rendering pages
	/// </summary>
	internal struct PagesRenderContext : IRenderContext
	{
		public GraphicsCache cache;
		public Page page;
		///Offset needs to taken into account during rendering
		public PointF pageOffset;
		public float startPos;
		public float endPos;
		public RectangleF bounds;
		public object tag;
		public Color backColor;

		public PagesRenderContext(GraphicsCache cache, Page page, PointF pageOffset, float startPos, float endPos, RectangleF bounds, Color backColor)
		{
			this.cache = cache;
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
			return "\r\nPageoffSet: " + pageOffset + "\r\nStartPos: " + startPos + "\r\nEndPos: " + endPos;
		}
	}
}
