using System;
using System.Diagnostics;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using GrapeCity.QuaveRen.PageReportModel;
using Xunit;
using X = DocumentFormat.OpenXml.Spreadsheet;

namespace GrapeCity.QuaveRen.Tests
{
	/// <summary>
	/// The Excel import (057) as the report converter program (048) runs it on an .xlsx of two sheets,
	/// with the CUPS printer "PDF" installed: the importer reads paper sizes from the printer.
	/// </summary>
	public class ExcelImportJobTests
	{
		private static readonly string Exe = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
			"../../../../../build/GrapeCity.QuaveRen.Imports/bin/Debug/net48/GrapeCity.QuaveRen.Imports.exe"));

		/// <summary>A workbook of two sheets with a stylesheet (without the optional list of named cell styles), a
		/// theme, shared strings, and per sheet its format, margins and (when given) page setup.</summary>
		private static void Workbook(string path, uint? paperSize)
		{
			using (var document = SpreadsheetDocument.Create(path, DocumentFormat.OpenXml.SpreadsheetDocumentType.Workbook))
			{
				WorkbookPart book = document.AddWorkbookPart();
				book.AddNewPart<WorkbookStylesPart>().Stylesheet = new X.Stylesheet(
					new X.Fonts(new X.Font(new X.FontSize { Val = 11 }, new X.FontName { Val = "DejaVu Sans" })),
					new X.Fills(new X.Fill(new X.PatternFill { PatternType = X.PatternValues.None })),
					new X.Borders(new X.Border()),
					new X.CellStyleFormats(new X.CellFormat { FontId = 0, FillId = 0, BorderId = 0 }),
					new X.CellFormats(new X.CellFormat { FontId = 0, FillId = 0, BorderId = 0, FormatId = 0 }));
				book.AddNewPart<ThemePart>().Theme = new DocumentFormat.OpenXml.Drawing.Theme { Name = "Office" };
				var strings = book.AddNewPart<SharedStringTablePart>().SharedStringTable = new X.SharedStringTable();
				var sheets = new X.Sheets();
				uint id = 1;
				foreach (var name in new[] { "Orders", "Totals" })
				{
					var part = book.AddNewPart<WorksheetPart>();
					var row = new X.Row { RowIndex = 1 };
					foreach (var column in new[] { "A", "B" })
					{
						strings.AppendChild(new X.SharedStringItem(new X.Text(name + column)));
						row.AppendChild(new X.Cell { CellReference = column + "1", DataType = X.CellValues.SharedString, CellValue = new X.CellValue(strings.Count() - 1) });
					}
					part.Worksheet = new X.Worksheet(new X.SheetFormatProperties { DefaultRowHeight = 15 }, new X.SheetData(row),
						new X.PageMargins { Left = 0.7, Right = 0.7, Top = 0.75, Bottom = 0.75, Header = 0.3, Footer = 0.3 });
					if (paperSize != null)
						part.Worksheet.AppendChild(new X.PageSetup { PaperSize = paperSize });
					sheets.AppendChild(new X.Sheet { Name = name, SheetId = id++, Id = book.GetIdOfPart(part) });
				}
				book.Workbook = new X.Workbook(sheets);
			}
		}

		/// <summary>Converts the workbook with the program; gives back its one page report (the sheets merged,
		/// named after the first) and what the program printed.</summary>
		private static Report Convert(uint? paperSize, out string output)
		{
			Assert.True(PrinterSettings.InstalledPrinters.Count > 0,
				"no printer is installed: the Excel import reads paper sizes from the printer (set up the CUPS printer \"PDF\")");
			var dir = Path.Combine(Path.GetTempPath(), "xlsx-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			Workbook(Path.Combine(dir, "book.xlsx"), paperSize);
			var info = new ProcessStartInfo("mono", "\"" + Exe + "\" -in:book.xlsx -out:out -format:rdlx")
			{
				UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true, WorkingDirectory = dir
			};
			info.EnvironmentVariables["MONO_IOMAP"] = "all";
			using (var process = Process.Start(info))
			{
				var text = process.StandardOutput.ReadToEndAsync();
				var error = process.StandardError.ReadToEndAsync();
				Assert.True(process.WaitForExit(300000), "the program did not end");
				output = text.Result + error.Result;
			}
			var file = Path.Combine(dir, "out", "Orders.rdlx");
			Assert.True(File.Exists(file), output);
			return new PageReport(new FileInfo(file)).Report;
		}

		private static void AssertSheetsCells(Report report, string output)
		{
			var pages = ((FixedPage)report.Body.ReportItems.Single()).Pages;
			Assert.Equal(2, pages.Count);
			foreach (var (page, sheet) in pages.Zip(new[] { "Orders", "Totals" }, (p, s) => (p, s)))
				Assert.Equal(new[] { sheet + "A", sheet + "B" }, page.ReportItems.OfType<TextBox>().Select(t => t.Value.Expression));
			Assert.Contains("Log_ConvertItemSuccess", output);
		}

		[Fact]
		public void SheetsOnA4ConvertToAPageReportOfTheirCellsOnA4()
		{
			string output;
			var report = Convert(9, out output);
			AssertSheetsCells(report, output);
			// A4 (210 x 297 mm) as the printer lists it, in hundredths of an inch
			Assert.Equal(8.27, report.PageWidth.ToInches(), 1);
			Assert.Equal(11.69, report.PageHeight.ToInches(), 1);
		}

		[Fact]
		public void SheetsWithoutPaperSizeTakeThePrintersDefaultPaper()
		{
			string output;
			var report = Convert(null, out output);
			AssertSheetsCells(report, output);
			var paper = new PrinterSettings().DefaultPageSettings.PaperSize;
			Assert.Equal(paper.Width / 100.0, report.PageWidth.ToInches(), 2);
			Assert.Equal(paper.Height / 100.0, report.PageHeight.ToInches(), 2);
		}
	}
}
