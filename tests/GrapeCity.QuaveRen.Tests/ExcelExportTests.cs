using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using GrapeCity.QuaveRen.Export.Excel.Page;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.IO;
using GrapeCity.QuaveRen.Rendering.IO;
using Xunit;

namespace GrapeCity.QuaveRen.Tests
{
	// The page report Excel export: 128's ExcelRenderingExtension over 116's ExcelExport and its DDR layer, on
	// PageReportRunTests' table (two customer groups, a page break after each).
	public class ExcelExportTests
	{
		private static MemoryStream Export(NameValueCollection settings) => Export(PageReportRunTests.Rdlx, settings);

		private static MemoryStream Export(string rdlx, NameValueCollection settings)
		{
			using (var report = new PageReport(new StringReader(rdlx)))
			{
				report.ConfigurationProvider = new PageReportRunTests.HostConfiguration();
				report.ResourceLocator = new PageReportRunTests.MemoryLocator();
				var excel = new ExcelRenderingExtension();
				// Unlicensed, Render is refused; the run starts behind that check, with the step Render takes next.
				Assert.Throws<LicenseException>(() => report.Document.Render(excel, new MemoryStreamProvider(), settings));
				var run = (IReport)typeof(Document.PageDocument).GetMethod("GetRenderableReport", BindingFlags.NonPublic | BindingFlags.Instance,
					null, new[] { typeof(bool), typeof(bool) }, null).Invoke(report.Document, new object[] { false, false });
				var streams = new MemoryStreamProvider();
				excel.Render(run, streams, settings);
				return Primary(streams);
			}
		}

		// The data-only export of a report, behind the licence check as in DataOnlyExportWritesTheTableRegionToXlsxAndCsv.
		private static MemoryStreamProvider DataOnly(string rdlx, string fileFormat)
		{
			using (var report = new PageReport(new StringReader(rdlx)))
			{
				report.ConfigurationProvider = new PageReportRunTests.HostConfiguration();
				report.ResourceLocator = new PageReportRunTests.MemoryLocator();
				var device = new ExcelTransformationDevice();
				Assert.Throws<LicenseException>(() => report.Document.Render(device, new MemoryStreamProvider()));
				var run = (IReport)typeof(Document.PageDocument).GetMethod("GetRenderableReport", BindingFlags.NonPublic | BindingFlags.Instance,
					null, new[] { typeof(bool), typeof(bool) }, null).Invoke(report.Document, new object[] { false, false });
				var streams = new MemoryStreamProvider();
				device.Render(run, streams, new NameValueCollection { { "FileFormat", fileFormat } });
				return streams;
			}
		}

		private static MemoryStream Primary(MemoryStreamProvider streams)
		{
			var output = new MemoryStream();
			using (var stream = streams.GetPrimaryStream().OpenStream())
			{
				stream.Position = 0;
				stream.CopyTo(output);
			}
			output.Position = 0;
			return output;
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
			using (var doc = SpreadsheetDocument.Open(Export(new NameValueCollection { { "SheetMode", mode.ToString() } }), false))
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

		[Fact]
		public void PageReportToXlsWritesABiff8WorkbookWithTheTableCells()
		{
			var workbook = new NPOI.HSSF.UserModel.HSSFWorkbook(Export(new NameValueCollection { { "FileFormat", "Xls" }, { "SheetMode", "SingleSheet" } }));
			var sheet = workbook.GetSheetAt(0);
			var cells = Enumerable.Range(sheet.FirstRowNum, sheet.LastRowNum - sheet.FirstRowNum + 1).Select(sheet.GetRow).Where(r => r != null)
				.SelectMany(r => r.Cells).ToList();
			foreach (var text in new[] { "Alice", "Bob", "Line" })
				Assert.Contains(cells, c => c.CellType == NPOI.SS.UserModel.CellType.String && c.StringCellValue == text);
			foreach (var number in new[] { 10.0, 20, 30, 50 })
				Assert.Contains(cells, c => c.CellType == NPOI.SS.UserModel.CellType.Numeric && c.NumericCellValue == number);
		}

		[Fact]
		public void ASheetWhoseSettingsGiveNoPaperSizeTakesTheReportsPage()
		{
			// The report's page is the default 8.5 by 11 inches: Letter (Excel paper code 1), not the A4 of unset settings.
			using (var doc = SpreadsheetDocument.Open(Export(new NameValueCollection()), false))
			{
				var sheet = doc.WorkbookPart.Workbook.Sheets.Elements<Sheet>().First();
				Assert.Equal(1U, ((WorksheetPart)doc.WorkbookPart.GetPartById(sheet.Id)).Worksheet.GetFirstChild<PageSetup>().PaperSize.Value);
			}
			var workbook = new NPOI.HSSF.UserModel.HSSFWorkbook(Export(new NameValueCollection { { "FileFormat", "Xls" } }));
			Assert.Equal(1, workbook.GetSheetAt(0).PrintSetup.PaperSize);
		}

		[Fact]
		public void ASheetNameExcelRefusesIsAReportError()
		{
			foreach (var name in new[] { "Bad/Name", "'Quoted", new string('x', 32) })
				Assert.IsType<SheetNameValidationException>(Assert.Throws<ReportException>(() => Export(new NameValueCollection { { "SheetName", name } })).InnerException);
		}

		[Fact]
		public void DataOnlyExportWritesTheTableRegionToXlsxAndCsv()
		{
			using (var report = new PageReport(new StringReader(PageReportRunTests.Rdlx)))
			{
				report.ConfigurationProvider = new PageReportRunTests.HostConfiguration();
				report.ResourceLocator = new PageReportRunTests.MemoryLocator();
				var device = new ExcelTransformationDevice();
				Assert.Throws<LicenseException>(() => report.Document.Render(device, new MemoryStreamProvider()));
				var run = (IReport)typeof(Document.PageDocument).GetMethod("GetRenderableReport", BindingFlags.NonPublic | BindingFlags.Instance,
					null, new[] { typeof(bool), typeof(bool) }, null).Invoke(report.Document, new object[] { false, false });
				var lines = new[] { "Alice,10", "Line,20", "Bob,30", "Line,50", "Line,10" };

				var xlsx = new MemoryStreamProvider();
				device.Render(run, xlsx, new NameValueCollection { { "FileFormat", "Xlsx" } });
				var output = new MemoryStream();
				using (var stream = xlsx.GetPrimaryStream().OpenStream())
				{
					stream.Position = 0;
					stream.CopyTo(output);
				}
				using (var doc = SpreadsheetDocument.Open(output, false))
				{
					var sheet = doc.WorkbookPart.Workbook.Sheets.Elements<Sheet>().Single();
					var rows = ((WorksheetPart)doc.WorkbookPart.GetPartById(sheet.Id)).Worksheet.Descendants<Row>()
						.Select(r => string.Join(",", r.Elements<Cell>().Select(c => Text(doc, c)))).ToList();
					// Unlicensed: the evaluation banner row comes first.
					Assert.Equal(lines, rows.Skip(1));
				}

				// CSV: one file a table, as a secondary stream.
				var csv = new MemoryStreamProvider();
				device.Render(run, csv, new NameValueCollection { { "FileFormat", "Csv" } });
				using (var reader = new StreamReader(Assert.Single(csv.GetSecondaryStreams()).OpenStream()))
				{
					reader.BaseStream.Position = 0;
					Assert.Equal(lines, reader.ReadToEnd().Split(new[] { '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries));
				}
			}
		}

		[Fact]
		public void APasswordEncryptsTheWorkbook()
		{
			using (var report = new PageReport(new StringReader(PageReportRunTests.Rdlx)))
			{
				report.ConfigurationProvider = new PageReportRunTests.HostConfiguration();
				report.ResourceLocator = new PageReportRunTests.MemoryLocator();
				var excel = new ExcelRenderingExtension();
				Assert.Throws<LicenseException>(() => report.Document.Render(excel, new MemoryStreamProvider()));
				var run = (IReport)typeof(Document.PageDocument).GetMethod("GetRenderableReport", BindingFlags.NonPublic | BindingFlags.Instance,
					null, new[] { typeof(bool), typeof(bool) }, null).Invoke(report.Document, new object[] { false, false });
				foreach (var format in new[] { "Xlsx", "Xls" })
				{
					var settings = new ExcelRenderingExtensionSettings(new NameValueCollection { { "FileFormat", format } });
					settings.Security.Password = "secret";
					var streams = new MemoryStreamProvider();
					excel.Render(run, streams, settings, System.Threading.CancellationToken.None, null);
					var output = new MemoryStream();
					using (var stream = streams.GetPrimaryStream().OpenStream())
					{
						stream.Position = 0;
						stream.CopyTo(output);
					}
					output.Position = 0;
					if (format == "Xlsx")
					{
						// An encrypted package: a compound file holding the encryption info and the encrypted package.
						var storage = new NPOI.POIFS.FileSystem.POIFSFileSystem(output);
						Assert.True(storage.Root.HasEntry("EncryptionInfo") && storage.Root.HasEntry("EncryptedPackage"));
					}
					else
					{
						// BIFF8: the workbook stream has a FilePass record (0x002F) right after its BOF (RC4 encryption).
						var storage = new NPOI.POIFS.FileSystem.POIFSFileSystem(output);
						var workbook = storage.CreateDocumentInputStream("Workbook");
						var header = new byte[4];
						workbook.Read(header, 0, 4);
						workbook.Skip(header[2] | header[3] << 8);
						workbook.Read(header, 0, 4);
						Assert.Equal(0x002F, header[0] | header[1] << 8);
					}
				}
			}
		}

		private sealed class ReadOnlyStreams : StreamProvider
		{
			public bool CleanedUp;
			private StreamInfo _primary;
			private sealed class Info : StreamInfo
			{
				public Info() : base(new System.Uri("report.xlsx", System.UriKind.Relative), null) { }
				public override Stream OpenStream() => new MemoryStream(new byte[0], false);
			}
			public override StreamInfo CreatePrimaryStream(string mimeType, string suggestedFileExtension) => _primary = new Info();
			public override StreamInfo CreateSecondaryStream(string relativeName, string mimeType, string suggestedFileExtension) => null;
			public override StreamInfo GetPrimaryStream() => _primary;
			public override StreamInfo[] GetSecondaryStreams() => new StreamInfo[0];
			public override void CleanUpOnError() => CleanedUp = true;
		}

		[Fact]
		public void TheExtensionRefusesMissingArgumentsAReadOnlyStreamAndATooLongProtectedBy()
		{
			var excel = new ExcelRenderingExtension();
			Assert.Throws<System.ArgumentNullException>(() => excel.Render(null, new MemoryStreamProvider(), new NameValueCollection()));
			using (var report = new PageReport(new StringReader(PageReportRunTests.Rdlx)))
			{
				report.ConfigurationProvider = new PageReportRunTests.HostConfiguration();
				report.ResourceLocator = new PageReportRunTests.MemoryLocator();
				Assert.Throws<LicenseException>(() => report.Document.Render(excel, new MemoryStreamProvider()));
				var run = (IReport)typeof(Document.PageDocument).GetMethod("GetRenderableReport", BindingFlags.NonPublic | BindingFlags.Instance,
					null, new[] { typeof(bool), typeof(bool) }, null).Invoke(report.Document, new object[] { false, false });
				Assert.Throws<System.ArgumentNullException>(() => excel.Render(run, null, new NameValueCollection()));
				var readOnly = new ReadOnlyStreams();
				Assert.Throws<System.InvalidOperationException>(() => excel.Render(run, readOnly, new NameValueCollection()));
				Assert.True(readOnly.CleanedUp);
			}
			var settings = (ExcelRenderingExtensionSettings)excel.GetSupportedSettings();
			Assert.Throws<System.ArgumentOutOfRangeException>(() => settings.Security.ProtectedBy = new string('p', 53));
			Assert.Throws<System.ArgumentOutOfRangeException>(() => settings.Security.WritePassword = new string('p', 16));
		}

		[Fact]
		public void TheDesignersTemplateGeneratorWritesTheBlankWorkbookToAStreamAndAFile()
		{
#pragma warning disable CS0618 // the designer's "Excel template" command still calls it
			var generator = new Export.Excel.Page.ExcelTemplateGenerator.ExcelTemplateGenerator();
			using (var report = new PageReport(new StringReader(PageReportRunTests.Rdlx)))
			{
				var output = new MemoryStream();
				generator.GenerateTemplate(report, output);
				var file = new FileInfo(Path.GetTempFileName());
				generator.GenerateTemplate(report, file);
#pragma warning restore CS0618
				Assert.Equal(output.ToArray(), File.ReadAllBytes(file.FullName));
				file.Delete();
				output.Position = 0;
				var workbook = new NPOI.HSSF.UserModel.HSSFWorkbook(output);
				Assert.Equal(1, workbook.NumberOfSheets);
				Assert.Null(workbook.GetSheetAt(0).GetRow(0));
			}
		}

		[Fact]
		public void AHyperlinkAlreadyPercentEncodedKeepsItsAddress()
		{
			const string rdlx = @"<?xml version=""1.0"" encoding=""utf-8""?>
<Report xmlns=""http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition"">
  <Body><ReportItems>
    <Textbox Name=""LinkBox""><Top>0in</Top><Left>0in</Left><Height>0.25in</Height><Width>2in</Width><Value>=""Link""</Value>
      <Action><Hyperlink>http://example.com/a%20b</Hyperlink></Action></Textbox>
  </ReportItems><Height>1in</Height></Body>
  <Width>6.5in</Width>
</Report>";
			using (var doc = SpreadsheetDocument.Open(Export(rdlx, new NameValueCollection()), false))
			{
				var sheet = doc.WorkbookPart.Workbook.Sheets.Elements<Sheet>().First();
				var link = Assert.Single(((WorksheetPart)doc.WorkbookPart.GetPartById(sheet.Id)).HyperlinkRelationships);
				// The same address, not one whose percent sign is escaped again (a%2520b).
				Assert.Equal("http://example.com/a%20b", link.Uri.AbsoluteUri);
			}
		}

		[Fact]
		public void ADateFormatWithTheEraBecomesTheSpreadsheetsThreeLetterEra()
		{
			const string rdlx = @"<?xml version=""1.0"" encoding=""utf-8""?>
<Report xmlns=""http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition"">
  <Body><ReportItems>
    <Textbox Name=""EraBox""><Top>0in</Top><Left>0in</Left><Height>0.25in</Height><Width>2in</Width><Value>=Today()</Value>
      <Style><Format>gg yyyy</Format></Style></Textbox>
  </ReportItems><Height>1in</Height></Body>
  <Width>6.5in</Width>
</Report>";
			using (var doc = SpreadsheetDocument.Open(Export(rdlx, new NameValueCollection()), false))
			{
				var formats = doc.WorkbookPart.WorkbookStylesPart.Stylesheet.NumberingFormats.Elements<NumberingFormat>().Select(f => f.FormatCode.Value).ToList();
				// "gg" is the era, written "ggg", not expanded a second time to nine letters.
				Assert.Contains(formats, f => f.EndsWith("ggg yyyy") && !f.Contains("gggg"));
			}
		}

		[Fact]
		public void DataOnlyCsvDoublesTheQuotesOfAFieldThatAlsoHoldsADelimiter()
		{
			var csv = DataOnly(PageReportRunTests.Rdlx.Replace("<Value>=\"Line\"</Value>", "<Value>=\"Line, \"\"x\"\"\"</Value>"), "Csv");
			using (var reader = new StreamReader(Assert.Single(csv.GetSecondaryStreams()).OpenStream()))
			{
				reader.BaseStream.Position = 0;
				// The text Line, "x" is one quoted field with its quotes doubled.
				Assert.Contains("\"Line, \"\"x\"\"\",20", reader.ReadToEnd().Split(new[] { '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries));
			}
		}

		[Fact]
		public void DataOnlyXlsxGivesACustomNumberFormatAnIdPastTheBuiltInOnes()
		{
			var rdlx = PageReportRunTests.Rdlx.Replace("<Textbox Name=\"AmountBox\">", "<Textbox Name=\"AmountBox\"><Style><Format>0.000</Format></Style>");
			using (var doc = SpreadsheetDocument.Open(Primary(DataOnly(rdlx, "Xlsx")), false))
			{
				// Ids below 164 are Excel's built-in formats (1 is "0"), so a custom format takes 164 or more.
				var styles = doc.WorkbookPart.WorkbookStylesPart.Stylesheet;
				var format = Assert.Single(styles.NumberingFormats.Elements<NumberingFormat>(), f => f.FormatCode.Value == "0.000");
				Assert.True(format.NumberFormatId.Value >= 164, "numFmtId " + format.NumberFormatId.Value);
				var sheet = doc.WorkbookPart.Workbook.Sheets.Elements<Sheet>().Single();
				var cell = ((WorksheetPart)doc.WorkbookPart.GetPartById(sheet.Id)).Worksheet.Descendants<Cell>().First(c => Text(doc, c) == "20");
				var cellFormat = styles.CellFormats.Elements<DocumentFormat.OpenXml.Spreadsheet.CellFormat>().ElementAt((int)cell.StyleIndex.Value);
				Assert.Equal(format.NumberFormatId.Value, cellFormat.NumberFormatId.Value);
			}
		}

		[Fact]
		public void DataOnlyXlsxMirrorsARightToLeftMatrix()
		{
			const string matrix = @"<Matrix Name=""SalesMatrix""><DataSetName>OrderLines</DataSetName><LayoutDirection>RTL</LayoutDirection>
      <Corner><ReportItems><Textbox Name=""CornerBox""><Value>Who</Value></Textbox></ReportItems></Corner>
      <ColumnGroupings><ColumnGrouping><Height>0.25in</Height><StaticColumns>
        <StaticColumn><ReportItems><Textbox Name=""SumHead""><Value>Sum</Value></Textbox></ReportItems></StaticColumn>
        <StaticColumn><ReportItems><Textbox Name=""CountHead""><Value>Count</Value></Textbox></ReportItems></StaticColumn>
      </StaticColumns></ColumnGrouping></ColumnGroupings>
      <RowGroupings><RowGrouping><Width>1in</Width><DynamicRows>
        <Grouping Name=""ByCustomer""><GroupExpressions><GroupExpression>=Fields!Customer.Value</GroupExpression></GroupExpressions></Grouping>
        <ReportItems><Textbox Name=""CustomerBox""><Value>=Fields!Customer.Value</Value></Textbox></ReportItems>
      </DynamicRows></RowGrouping></RowGroupings>
      <MatrixColumns><MatrixColumn><Width>1in</Width></MatrixColumn><MatrixColumn><Width>1in</Width></MatrixColumn></MatrixColumns>
      <MatrixRows><MatrixRow><Height>0.25in</Height><MatrixCells>
        <MatrixCell><ReportItems><Textbox Name=""SumBox""><Value>=Sum(Fields!Amount.Value)</Value></Textbox></ReportItems></MatrixCell>
        <MatrixCell><ReportItems><Textbox Name=""CountBox""><Value>=Count(Fields!Amount.Value)</Value></Textbox></ReportItems></MatrixCell>
      </MatrixCells></MatrixRow></MatrixRows></Matrix>";
			var table = PageReportRunTests.Rdlx;
			var start = table.IndexOf("<Table ", System.StringComparison.Ordinal);
			var end = table.IndexOf("</Table>", System.StringComparison.Ordinal) + "</Table>".Length;
			using (var doc = SpreadsheetDocument.Open(Primary(DataOnly(table.Substring(0, start) + matrix + table.Substring(end), "Xlsx")), false))
			{
				var sheet = doc.WorkbookPart.Workbook.Sheets.Elements<Sheet>().Single();
				var rows = ((WorksheetPart)doc.WorkbookPart.GetPartById(sheet.Id)).Worksheet.Descendants<Row>()
					.Select(r => string.Join(",", r.Elements<Cell>().OrderBy(c => c.CellReference.Value.Length).ThenBy(c => c.CellReference.Value)
						.Select(c => Text(doc, c)))).ToList();
				// Right to left: the row headers and the corner are the last column, the columns in reverse order.
				Assert.Equal(new[] { "Count,Sum,Who", "1,10,Alice", "2,30,Bob" }, rows.Skip(1));
			}
		}
	}
}
