using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using GrapeCity.QuaveRen.Drawing.Gdi;
using GrapeCity.QuaveRen.Export.Excel.Page;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.IO;
using Xunit;

namespace GrapeCity.QuaveRen.Tests
{
	// The page report Excel export (116 ExcelExport over the DDR layer) on PageReportRunTests' table: two customer groups,
	// a page break after each.
	public class ExcelExportTests
	{
		private static IReport RunBehindLicenceCheck(PageReport report)
		{
			report.ConfigurationProvider = new PageReportRunTests.HostConfiguration();
			report.ResourceLocator = new PageReportRunTests.MemoryLocator();
			var images = new Export.Image.Page.ImageRenderingExtension();
			Assert.Throws<LicenseException>(() => report.Document.Render(images, new MemoryStreamProvider()));
			return (IReport)typeof(Document.PageDocument).GetMethod("GetRenderableReport", BindingFlags.NonPublic | BindingFlags.Instance,
				null, new[] { typeof(bool), typeof(bool) }, null).Invoke(report.Document, new object[] { false, false });
		}

		private static string Text(SpreadsheetDocument doc, Cell cell)
		{
			var value = cell.CellValue?.Text;
			return cell.DataType?.Value == CellValues.SharedString
				? doc.WorkbookPart.SharedStringTablePart.SharedStringTable.Elements<SharedStringItem>().ElementAt(int.Parse(value)).InnerText
				: value;
		}

		[Fact]
		public void PageReportToXlsxWritesTheTableCellsWithNumbersAndOneSheetPerPageWhenAsked()
		{
			foreach (var mode in new[] { SheetMode.SingleSheet, SheetMode.PagePerSheet })
			using (var report = new PageReport(new StringReader(PageReportRunTests.Rdlx)))
			using (var metrics = new TextMetricsProvider())
			{
				var run = RunBehindLicenceCheck(report);
				var stream = new MemoryStream();
				new ExcelExport(metrics, new GdiRenderersFactory(null)).Export(run, stream, new ExcelExportSettings { SheetMode = mode, SheetName = "Orders" });

				stream.Position = 0;
				using (var doc = SpreadsheetDocument.Open(stream, false))
				{
					var sheets = doc.WorkbookPart.Workbook.Sheets.Elements<Sheet>().ToList();
					Assert.Equal(mode == SheetMode.PagePerSheet ? 2 : 1, sheets.Count);
					var cells = sheets.SelectMany(s => ((WorksheetPart)doc.WorkbookPart.GetPartById(s.Id)).Worksheet.Descendants<Cell>())
						.Where(c => c.CellValue != null).ToList();
					var texts = cells.Select(c => Text(doc, c)).ToList();
					foreach (var text in new[] { "Alice", "Bob", "Line" })
						Assert.Contains(text, texts);
					// The amounts are numbers in the sheet, not text.
					foreach (var number in new[] { "10", "20", "30", "50" })
						Assert.Contains(cells, c => Text(doc, c) == number && (c.DataType == null || c.DataType.Value == CellValues.Number));
				}
			}
		}

		[Fact]
		public void PageReportToXlsWritesABiff8WorkbookWithTheTableCells()
		{
			using (var report = new PageReport(new StringReader(PageReportRunTests.Rdlx)))
			using (var metrics = new TextMetricsProvider())
			{
				var run = RunBehindLicenceCheck(report);
				var stream = new MemoryStream();
				new ExcelExport(metrics, new GdiRenderersFactory(null)).Export(run, stream, new ExcelExportSettings { OutputFormat = ExcelOutputFormat.Biff });

				stream.Position = 0;
				var workbook = new NPOI.HSSF.UserModel.HSSFWorkbook(stream);
				var sheet = workbook.GetSheetAt(0);
				var cells = Enumerable.Range(sheet.FirstRowNum, sheet.LastRowNum - sheet.FirstRowNum + 1).Select(sheet.GetRow).Where(r => r != null)
					.SelectMany(r => r.Cells).ToList();
				foreach (var text in new[] { "Alice", "Bob", "Line" })
					Assert.Contains(cells, c => c.CellType == NPOI.SS.UserModel.CellType.String && c.StringCellValue == text);
				foreach (var number in new[] { 10.0, 20, 30, 50 })
					Assert.Contains(cells, c => c.CellType == NPOI.SS.UserModel.CellType.Numeric && c.NumericCellValue == number);
			}
		}
	}
}
