using System.Drawing;
using DataDynamics.QuaveRen.Export.InternalC;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Document.Section.Document.Filters;

namespace GrapeCity.QuaveRen.Export.Excel.Internal
{
	/// <summary>
	/// The drawing state of <see cref="ExcelPageBuilder"/>: the export context of a filtered page, whose selected font
	/// is kept under a family the font resolver holds. Written from its callers.
	/// </summary>
	internal sealed class RenderContext : ExportContext
	{
		private readonly IFontResolver _fontResolver;

		public RenderContext(IFilteredPage page, IFontResolver fontResolver, CompatibilityModes compatibilityMode)
			: base(page)
		{
			_fontResolver = fontResolver;
		}

		/// <summary>
		/// A font whose named family the resolver doesn't hold takes the family GDI+ gave for that name.
		/// </summary>
		public void ResolveCurrentFontFamilyName()
		{
			var font = Font;
			if (font == null || _fontResolver == null || string.IsNullOrEmpty(font.OriginalFontName) || font.OriginalFontName == font.Name)
				return;
			var fonts = _fontResolver.GetFonts(font.OriginalFontName, font.Bold, font.Italic);
			if (fonts == null || fonts.Count == 0)
				Font = new Font(font.FontFamily, font.Size, font.Style, font.Unit, font.GdiCharSet, font.GdiVerticalFont);
		}
	}
}
