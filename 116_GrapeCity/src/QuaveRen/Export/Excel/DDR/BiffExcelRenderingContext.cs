/*
 * Extends the shared Excel rendering context with a workbook for the Xls file format, set up from
 * the export settings. The base constructor runs first, so Settings is already assigned when the
 * workbook is built, and it holds the same object as the settings parameter.
 */
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.ExcelWrappers;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.Rendering;
using GrapeCity.QuaveRen.Export.Excel.Page;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.ToC;

namespace GrapeCity.QuaveRen.Export.Excel.DDR
{
	internal class BiffExcelRenderingContext : ExcelRenderingContext
	{
		public BiffExcelRenderingContext(ExcelExportSettings settings, ITextMetricsProvider metricsProvider, IRenderersFactory renderersFactory, GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal.PaperSizesProvider.PaperSizes paperSize, IBookmarkService bookmarkService = null)
			: base(settings, metricsProvider, renderersFactory, paperSize, bookmarkService)
		{
			Workbook = new ExcelWorkbook(Page.FileFormat.Xls, Settings.UseDefaultPalette, Settings.SheetName, settings.RightToLeft);
			Workbook.EnableToggles = settings.EnableToggles;
			var security = Settings.Security;
			// Passes the read password, write password, protecting name and read-only
			// recommendation together in one call.
			Workbook.SetSecuritySettings(security.Password, security.WritePassword, security.ProtectedBy, security.ReadOnlyRecommended);
		}

		public ExcelWorkbook Workbook { get; set; }
	}
}
