/*
 * Renders a data visualizer into an in-memory PNG of the requested pixel size and resolution, and
 * returns it as an ImageInfo with the stream rewound to its start.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Core;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
using GrapeCity.QuaveRen.Rendering.Tools;
using BackgroundRepeatOption = GrapeCity.QuaveRen.Rendering.GraphicalRenderers.BackgroundRepeatOption;

namespace GrapeCity.QuaveRen.ReportsCore.Tools
{
	/// <summary>
	/// Provides helping methods for <see cref="DataVisualizerInfo"/>
	/// </summary>
	public static class DataVisualizerInfoExtensions
	{
		/// <summary>
		/// Gets the <see cref="ImageInfo"/> for DataVisualizerInfo buffer.
		/// </summary>
		/// <param name="buffer">DataVisualizerInfo to transform</param>
		public static ImageInfo GetImage(this DataVisualizerInfo buffer, int width, int height, float dpiX, float dpiY, BackgroundRepeatOption? repeatOption = null)
		{
			// The stream is left open because it lives on inside the returned ImageInfo.
			var stream = new MemoryStream();
			using (Bitmap image = new Bitmap(width, height))
			{
				image.SetResolution(dpiX, dpiY);

				using (Graphics graphics = Graphics.FromImage(image))
				{
					IDrawingCanvas canvas = Drawing.Gdi.GraphicsCanvasFactory.Create(graphics, GraphicsUnit.Point);
					// The target rectangle scales pixels by 1440 over dpi; for example, 192 pixels
					// at 96 dpi gives a width of 2880. The canvas is disposed before the Graphics
					// that backs it.
					DataVisualizerRenderer.Render(buffer, canvas, new RectangleF(0, 0, width * 1440 / dpiX, height * 1440 / dpiY), repeatOption);
					(canvas as IDisposable)?.Dispose();
				}
				image.Save(stream, ImageFormat.Png);
			}
			stream.Position = 0;
			return new ImageInfo(stream, "image/png");
		}
	}
}
