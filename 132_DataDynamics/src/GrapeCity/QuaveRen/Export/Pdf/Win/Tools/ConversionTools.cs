/*
 * Extension methods that convert fonts, font styles and dash styles between the Document.Drawing
 * section types and System.Drawing GDI types. Fonts are rebuilt field by field into a new object
 * on every call, while font styles pass through unchanged.
 */
namespace GrapeCity.QuaveRen.Export.Pdf.Win.Tools
{
	internal static class ConversionTools
	{
		// section -> gdi
		public static System.Drawing.Font ToGdi(this Document.Drawing.Font font)
		{
			return new System.Drawing.Font(font.Name, font.Size, font.Style, font.Unit, font.GdiCharSet, font.GdiVerticalFont);
		}

		// gdi -> section
		public static Document.Drawing.Font ToSection(this System.Drawing.Font font)
		{
			return new Document.Drawing.Font(font.Name, font.Size, font.Style, font.Unit, font.GdiCharSet, font.GdiVerticalFont);
		}
		
		// gdi -> section
		public static System.Drawing.FontStyle ToSection(this System.Drawing.FontStyle fontStyle)
		{
			// The section font's style is System.Drawing.FontStyle (Document.Drawing.Font.Style).
			return fontStyle;
		}

		// section -> gdi
		public static System.Drawing.FontStyle ToGdi(this System.Drawing.FontStyle fontStyle)
		{
			return fontStyle;
		}

		public static System.Drawing.Drawing2D.DashStyle ToGdi(this Document.Drawing.Drawing2D.DashStyle dashStyle)
		{
			// The cast maps by numeric value alone, with no range check.
			return (System.Drawing.Drawing2D.DashStyle) dashStyle;
		}
	}
}
