/*
 * Wraps a Graphics surface and a drawing offset, both fixed at construction, and exposes them
 * through IRenderContext.
 */
using System.Drawing;

namespace GrapeCity.QuaveRen {
	internal sealed class GraphicsRenderContext : IRenderContext {
		private readonly Graphics _graphics;
		private readonly PointF _offset;

		public GraphicsRenderContext(Graphics graphics, PointF offset) {
			_graphics = graphics;
			_offset = offset;
		}

		public Graphics Graphics {
			get { return _graphics; }
		}

		public PointF Offset {
			get { return _offset; }
		}
	}
}
