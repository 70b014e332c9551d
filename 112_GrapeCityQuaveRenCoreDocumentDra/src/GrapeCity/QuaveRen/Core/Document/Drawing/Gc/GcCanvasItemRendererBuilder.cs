/*
 * Builds the canvas item renderer for a System.Drawing Graphics, together with images keyed by
 * int, a link callback and a font factory.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.Documents.Drawing;

namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gc
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public static class GcCanvasItemRendererBuilder
	{
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static ICanvasItemRenderer Create(
			Graphics graphics,
			IDictionary<int, IImage> images,
			Action<string, RectangleF> onLink,
			IDocumentFontsFactory fontCache
		)
		{
			// The Graphics is wrapped in GcGdiGraphics before it is handed to the renderer.
			return new GcCanvasItemRenderer(new GcGdiGraphics(graphics), images, onLink, fontCache);
		}
	}
}
