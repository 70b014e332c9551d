/*
 * Copies a font's name, size, unit, GDI charset and vertical flag into a new Font with another
 * style.
 */
using System.Drawing;

namespace GrapeCity.Win.Views.Drawing
{
	static class FontHelper
	{
        public static Font CreateFont(Font prototype, FontStyle newStyle)
        {
            return new Font(prototype.Name, prototype.Size, newStyle, prototype.Unit, prototype.GdiCharSet, prototype.GdiVerticalFont);
        }
	}
}
