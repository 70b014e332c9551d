namespace GrapeCity.QuaveRen.Export.Pdf.Win.Tools
{
	internal static class ConversionTools
	{
		// section -> gdi
		public static System.Drawing.Font ToGdi(this Document.Drawing.Font font)
		{
			// Copies name, size, style, unit, charset and the vertical flag one to one.
			return new System.Drawing.Font(font.Name, font.Size, font.Style, font.Unit, font.GdiCharSet, font.GdiVerticalFont);
		}

		// gdi -> section
		public static Document.Drawing.Font ToSection(this System.Drawing.Font font)
		{
			return new Document.Drawing.Font(font.Name, font.Size, font.Style, font.Unit, font.GdiCharSet, font.GdiVerticalFont);
		}
		
		// gdi -> section
		public static Document.Drawing.FontStyle ToSection(this System.Drawing.FontStyle fontStyle)
		{
			// A direct numeric cast, so both enums must use the same member values.
			return (Document.Drawing.FontStyle)fontStyle;
		}

		// section -> gdi
		public static System.Drawing.FontStyle ToGdi(this Document.Drawing.FontStyle fontStyle)
		{
			return (System.Drawing.FontStyle)fontStyle;
		}

		public static System.Drawing.Drawing2D.DashStyle ToGdi(this Document.Drawing.Drawing2D.DashStyle dashStyle)
		{
			// A direct numeric cast, so the dash style members must line up value for value.
			return (System.Drawing.Drawing2D.DashStyle) dashStyle;
		}
	}
}
