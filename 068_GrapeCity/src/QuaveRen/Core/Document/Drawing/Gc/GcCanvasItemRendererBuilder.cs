/*
 * Builds the canvas item renderer over a System.Drawing Graphics and picks its GDI adapter setup
 * by two things: whether the target is a raster printer, and which operating system is running.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.QuaveRen.Core.Document.Drawing.Gc.Adapters;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.Documents.Drawing;

namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gc
{
	public static class GcCanvasItemRendererBuilder
	{
		public static ICanvasItemRenderer Create(
			Graphics graphics,
			IDictionary<int, IImage> images,
			Action<string, RectangleF> onLink = null,
			string[] fallbackFonts = null
		)
		{
			bool isRender = GraphicsExtensions2.IsRasterPrinter(graphics);
			bool useGdi = (Environment.OSVersion.Platform
				== PlatformID.Win32NT) && (!isRender);

			// A raster printer gets an adapter with no text renderer. Otherwise a
			// GdiTextLayoutRenderer is attached only on Windows NT-family systems, and the
			// renderer is null everywhere else.
			var drawingContext = isRender
				? new GdiGraphicsAdapter(graphics, null, 100f)
				: new GdiGraphicsAdapter(
					graphics,
					useGdi ? new GdiTextLayoutRenderer() : null,
					null
				);

			return new GcCanvasItemRenderer(drawingContext, images, onLink, fallbackFonts);
		}
	}
}
