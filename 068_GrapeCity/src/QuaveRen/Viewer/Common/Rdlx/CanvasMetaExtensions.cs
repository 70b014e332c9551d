/*
 * Exposes MetaCanvas.Draw as an extension on IDrawingCanvas, passing the stream, delayed content,
 * images, device kind and bookmark service through unchanged.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.ToC;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Drawing;
using System.IO;

namespace GrapeCity.QuaveRen.Viewer.Common.Rdlx
{
	internal static class CanvasMetaExtensions
	{
		public static void DrawMetaStream(this IDrawingCanvas canvas, Stream stream, MetaCanvas.DelayedContent delayedContent, MetaCanvas.Images images, TargetDeviceKind deviceKind, IBookmarkService bookmarkService)
			=> MetaCanvas.Draw(canvas, stream, delayedContent, images, deviceKind, bookmarkService);
	}
}
