/*
 * Builds small rounded-rectangle paths and draws or fills them antialiased. DrawPath and FillPath
 * save the smoothing and pixel offset modes and switch both to HighQuality for one call. They
 * restore the saved modes in finally, so the caller's Graphics is left as it was even if drawing
 * throws.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
// ReSharper disable once CheckNamespace

namespace GrapeCity.QuaveRen.Viewer.Win.Views
{
	internal static class RenderingTools
	{
		public static void DrawPath(Graphics graphics, Pen pen, GraphicsPath path)
		{
			var oldSmoothingMode = graphics.SmoothingMode;
			var oldPixelOffsetMode = graphics.PixelOffsetMode;
			try
			{
				graphics.SmoothingMode = SmoothingMode.HighQuality;
				graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
				graphics.DrawPath(pen, path);
			}
			finally
			{
				graphics.SmoothingMode = oldSmoothingMode;
				graphics.PixelOffsetMode = oldPixelOffsetMode;
			}
		}

		public static void FillPath(Graphics graphics, Brush brush, GraphicsPath path)
		{
			var oldSmoothingMode = graphics.SmoothingMode;
			var oldPixelOffsetMode = graphics.PixelOffsetMode;
			try
			{
				graphics.SmoothingMode = SmoothingMode.HighQuality;
				graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
				graphics.FillPath(brush, path);
			}
			finally
			{
				graphics.SmoothingMode = oldSmoothingMode;
				graphics.PixelOffsetMode = oldPixelOffsetMode;
			}
		}

		/// <summary>
		/// Each corner is a quarter arc of radius 2 inside a 4x4 box. For (1,1,22,20) the boxes sit
		/// at (1,1), (19,1), (19,17) and (1,17), since Right 23 minus 4 is 19 and Bottom 21 minus 4
		/// is 17.
		/// </summary>
		public static GraphicsPath CreateRoundedRect(Rectangle rect)
		{
			const int rad = 2;
			const int dia = rad * 2;
			// The box moves clockwise around the corners, changing one coordinate per step.
			var arc = new Rectangle(rect.Location, new Size(dia, dia));
			var path = new GraphicsPath();
			// top left
			path.AddArc(arc, 180, 90);
			// top right
			arc.X = rect.Right - dia;
			// GDI+ measures angles clockwise from the positive x axis, so these 90-degree sweeps
			// chain the corners clockwise.
			path.AddArc(arc, 270, 90);
			// bottom right
			arc.Y = rect.Bottom - dia;
			path.AddArc(arc, 0, 90);
			// bottom left
			arc.X = rect.Left;
			path.AddArc(arc, 90, 90);
			// close
			path.CloseFigure();
			// The caller owns the returned path.
			return path;
		}
	}
}
