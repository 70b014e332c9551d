/*
 * Extension methods that convert fonts both ways between System.Drawing and Document.Drawing,
 * copying name, size, style, unit, character set and vertical flag, plus a dash-style conversion.
 */
using GrapeCity.QuaveRen.Document.Drawing;
using GdiDrawing = System.Drawing;
using DrawingEx = GrapeCity.QuaveRen.Document.Drawing;

namespace GrapeCity.QuaveRen.Win.Tools
{
	internal static class ConversionTools
	{
		public static GdiDrawing.Font ToGdi(this DrawingEx.Font font)
		{
			return new GdiDrawing.Font(font.Name, font.Size, font.Style, font.Unit, font.GdiCharSet, font.GdiVerticalFont);
		}

		public static DrawingEx.Font ToSection(this GdiDrawing.Font font)
		{
			return new DrawingEx.Font(font.Name, font.Size, font.Style, font.Unit, font.GdiCharSet, font.GdiVerticalFont);
		}

		public static GdiDrawing.Drawing2D.DashStyle ToGdi(this DrawingEx.Drawing2D.DashStyle dashStyle)
		{
			// A plain numeric cast, so the two enums must share member values.
			return (GdiDrawing.Drawing2D.DashStyle)dashStyle;
		}
	}
}
