using DataDynamics.QuaveRen.Export.InternalC;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Document.Section.Document.Filters;

namespace GrapeCity.QuaveRen.Export.Excel.Internal
{
	/// <summary>
	/// The drawing state of <see cref="ExcelPageBuilder"/>: the export context of a filtered page. Written from its
	/// callers (its ResolveCurrentFontFamilyName is not written yet).
	/// </summary>
	internal sealed class RenderContext : ExportContext
	{
		private readonly IFontResolver _fontResolver;

		public RenderContext(IFilteredPage page, IFontResolver fontResolver, CompatibilityModes compatibilityMode)
			: base(page)
		{
			_fontResolver = fontResolver;
		}
	}
}
