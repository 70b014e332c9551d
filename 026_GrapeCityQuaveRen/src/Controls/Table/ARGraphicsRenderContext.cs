/*
 * Carries what a table needs to draw onto a design surface: the control site, the graphics cache,
 * and the offset to draw at. All three are set once in the constructor and exposed read-only.
 */
using GrapeCity.QuaveRen.Controls.Design;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Drawing.Gdi;
namespace GrapeCity.QuaveRen.Controls.Table
{
    internal class ARGraphicsRenderContext : IRenderContext
    {
        private IARControlSite surface;

        private System.Drawing.PointF offset;
        public System.Drawing.PointF Offset { get { return offset; } }

        private GraphicsCache graphics;
        public GraphicsCache Graphics { get { return graphics; } }

        public IARControlSite Surface
        {
            get { return surface; }
        }

        public ARGraphicsRenderContext(IARControlSite surface, GraphicsCache graphics, System.Drawing.PointF offset)
        {
            this.surface = surface;
            this.graphics = graphics;
            this.offset = offset;
        }
    }
}
