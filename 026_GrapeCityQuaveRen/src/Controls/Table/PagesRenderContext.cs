/*
 * Carries the state for drawing a table onto report pages: graphics cache, page, page offset,
 * start and end positions, bounds and back color. It is a struct with public fields, so each copy
 * is independent. `tag` starts null and is left for callers to set.
 */
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Drawing.Gdi;

namespace GrapeCity.QuaveRen.Controls.Table
{
    internal struct PagesRenderContext : IRenderContext
    {
        public GraphicsCache cache;
        public Page page;
        public System.Drawing.PointF pageOffset;
        public float startPos;
        public float endPos;
        public System.Drawing.RectangleF bounds;
        public object tag;
        public System.Drawing.Color backColor;

        public PagesRenderContext(GraphicsCache cache, Page page, System.Drawing.PointF pageOffset, float startPos, float endPos, System.Drawing.RectangleF bounds, System.Drawing.Color backColor)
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
            // Only the page offset and the start and end positions are shown, each on its own
            // line.
            return "\r\nPageoffSet: " + pageOffset + "\r\nStartPos: " + startPos.ToString() + "\r\nEndPos: " + endPos.ToString();
        }
    }
}
