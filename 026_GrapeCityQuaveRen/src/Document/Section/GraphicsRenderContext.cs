/*
 * Carries a Graphics surface and a drawing offset to renderers through IRenderContext; it neither
 * creates nor disposes the Graphics, so the caller keeps ownership of it.
 */
using System.ComponentModel;
using System.Drawing;

namespace GrapeCity.QuaveRen.Document.Section
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class GraphicsRenderContext : IRenderContext
    {
        private readonly Graphics _graphics;
        private readonly PointF _offset;

        public GraphicsRenderContext(Graphics graphics, PointF offset)
        {
            _graphics = graphics;
            _offset = offset;
        }

        #region IRenderContext Members

        public Graphics Graphics => _graphics;

        public PointF Offset => _offset;

        #endregion
    }
}
