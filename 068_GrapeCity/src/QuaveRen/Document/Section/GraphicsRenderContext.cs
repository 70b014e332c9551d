using System.ComponentModel;
using System.Drawing;
using GrapeCity.QuaveRen.Core.Document.JaldaFen.Table;

namespace GrapeCity.QuaveRen.Document.Section
{
    /// <summary>
    /// Helper class for implementing Draw method of IRenderable interface.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class GraphicsRenderContext : IRenderContext
    {
        /// <summary>
        /// The Graphics is borrowed, not owned; this context never disposes it, so the caller keeps
        /// its lifetime.
        /// </summary>
        private readonly Graphics _graphics;
        /// <summary>
        /// The offset is fixed when the context is created; a different origin needs a new context.
        /// </summary>
        private readonly PointF _offset;

        /// <summary>
        /// Initializes a new GraphicsRenderContext instance from provided Graphics and location source offset.
        /// </summary>
        public GraphicsRenderContext(Graphics graphics, PointF offset)
        {
            _graphics = graphics;
            _offset = offset;
        }

        /// <summary>
        /// Provides Graphics of current render target.
        /// </summary>
        public Graphics Graphics
        {
            get { return _graphics; }
        }

        /// <summary>
        /// Provides measurement unit offset of current coordinate system based source or parent container.
        /// </summary>
        public PointF Offset
        {
            get { return _offset; }
        }
    }
}
