/*
 * Builds a System.Drawing font from a chart font by copying its name, size, style, unit and GDI
 * settings.
 */
using Native = GrapeCity.QuaveRen.Chart.Drawing;
using System.Drawing;

namespace GrapeCity.QuaveRen.Chart.Win.Descriptors
{
	static partial class ImageConverter
	{
		public static Font ToSystemFont(this Native.Font font)
		{
			return new Font(font.Name, font.Size, font.Style, font.Unit, font.GdiCharSet, font.GdiVerticalFont);
		}
	}
}
