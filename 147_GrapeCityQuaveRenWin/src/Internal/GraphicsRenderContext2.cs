/*
 * Wraps a Graphics surface and a point offset, both fixed at construction, and exposes them
 * through IRenderContext for rendering code.
 */
using System.ComponentModel;
using GrapeCity.QuaveRen.Core.Document.JaldaFen.Table;
using System.Drawing;
using GrapeCity.QuaveRen.Document.Section;

namespace GrapeCity.QuaveRen.Win.Internal
{
	/// <summary>
	/// Hides the type from editor IntelliSense listings.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal sealed class GraphicsRenderContext2 : IRenderContext
	{
		private readonly Graphics _graphics;
		private readonly PointF _offset;

		#region ctor

		/// <summary>
		/// Stores both arguments unchanged; the readonly fields keep them for the context's
		/// lifetime.
		/// </summary>
		public GraphicsRenderContext2(Graphics graphics, PointF offset)
		{
			_graphics = graphics;
			_offset = offset;
		}

		#endregion

		#region IRenderContext impl

		public Graphics Graphics => _graphics;

		public PointF Offset => _offset;

		#endregion
	}
}
