/*
 * Export canvas that draws images at the origin, ignoring x and y, and records the drawn size in
 * FinalWidth and FinalHeight so IFinalImageSize readers learn it.
 */
using System.Drawing;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.IntrinsicRenderers
{
	internal class GraphicsImageCanvas : GraphicsCanvas, Extensibility.Rendering.Drawing.IDrawingCanvas, IFinalImageSize
	{

		public GraphicsImageCanvas(Graphics graphics) : base(graphics)
		{
		}

		public float FinalWidth { get; set; }

		public float FinalHeight { get; set; }

		public void DrawImage(Extensibility.Rendering.Drawing.ImageEx image, float x, float y, float width, float height)
		{
			FinalWidth = width;
			FinalHeight = height;
			base.DrawImage(image, 0, 0, width, height);
		}

		/// <summary>
		/// No destination size is passed here, so the source rectangle's width and height become
		/// the final size.
		/// </summary>
		public void DrawImage(Extensibility.Rendering.Drawing.ImageEx image, float x, float y, Extensibility.Drawing.RectangleFEx srcRectangle, Extensibility.Drawing.GraphicsUnitEx srcUnit)
		{
			FinalWidth = FromRectangleFEx(srcRectangle).Width;
			FinalHeight = FromRectangleFEx(srcRectangle).Height;
			base.DrawImage(image, 0, 0, srcRectangle, srcUnit);
		}
	}
}
