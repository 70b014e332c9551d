/*
 * Sets anti-aliased grid-fit text and bicubic interpolation on a Graphics, then wraps it in a
 * canvas. When a unit is given that differs from the current one, the PageUnit is switched and the
 * PageScale is set to one over GdiCanvas.GetTwipsPerUnit. On Windows the canvas is a GdiCanvas;
 * elsewhere it is a DpiScaledCanvas.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Core.Drawing.Gdi.Canvases;

namespace GrapeCity.QuaveRen.Drawing.Gdi
{
	public static class GraphicsCanvasFactory
	{
		/// <summary>
		/// Worked out once in the static constructor from the platform ID.
		/// </summary>
		internal static readonly bool IsWindows;

		static GraphicsCanvasFactory()
		{
			IsWindows = System.Environment.OSVersion.Platform == System.PlatformID.Win32NT;
		}

		public static IDrawingCanvas Create(Graphics graphics, GraphicsUnit? graphicsUnit = null)
		{
			graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
			graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Bicubic;

			// If the requested unit already matches the PageUnit, the existing PageScale is kept
			// as it is.
			if (graphicsUnit !=null && graphics.PageUnit != graphicsUnit)
			{
				graphics.PageUnit = graphicsUnit.Value;
				graphics.PageScale = 1f / GdiCanvas.GetTwipsPerUnit(graphics, graphicsUnit.Value);
			}
			return IsWindows ? (IDrawingCanvas)new GdiCanvas(graphics) : new DpiScaledCanvas(graphics);
		}
	}
}
