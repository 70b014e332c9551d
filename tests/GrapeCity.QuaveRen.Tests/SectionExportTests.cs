using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Text;
using GrapeCity.QuaveRen.Export;
using GrapeCity.QuaveRen.Export.Excel.Section;
using GrapeCity.QuaveRen.Export.Word.Section;
using GrapeCity.QuaveRen.Export.Xml.Section;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Tools;
using Xunit;

namespace GrapeCity.QuaveRen.Tests
{
	/// <summary>
	/// The section document exports (text, HTML) of a made-up section report run behind the licence check, as
	/// SectionReportTests does; the exports are created as the viewer's export creates them, by name.
	/// </summary>
	public class SectionExportTests
	{
		private static SectionReport RunReport()
		{
			var report = SectionReportTests.MakeReport();
			report.DataSource = SectionReportTests.Orders(60);
			SectionReportTests.RunBehindLicenceCheck(report);
			return report;
		}

		private static IDocumentExport ViewerExport(string exportType)
		{
			var assembly = typeof(SectionReport).Assembly;
			var sectionExport = assembly.GetType("GrapeCity.QuaveRen.Viewer.Win.Internal.Export.SectionExport", true);
			var type = assembly.GetType("GrapeCity.QuaveRen.Viewer.Win.Internal.Export.ExportType", true);
			return (IDocumentExport)sectionExport.GetMethod("CreateExportFilter", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic)
				.Invoke(null, new[] { Enum.Parse(type, exportType) });
		}

		private static string[] Export(IDocumentExport export, SectionReport report, string pageRange)
		{
			using (var stream = new MemoryStream())
			{
				export.Export(report.Document, stream, pageRange);
				stream.Position = 0;
				return new StreamReader(stream).ReadToEnd().Split(new[] { Environment.NewLine }, StringSplitOptions.None);
			}
		}

		[Fact]
		public void SectionReportToTextGivesLinesOfTheChosenPages()
		{
			var report = RunReport();
			var export = ViewerExport("Xml");
			Assert.IsType<TextExport>(export);

			var lines = Export(export, report, null);
			Assert.Contains("Orders by region", lines);
			Assert.Contains("East", lines);
			Assert.Contains("Customer 0 10", lines);
			Assert.Contains("Customer 59 69", lines);
			Assert.Equal(3, lines.Count(line => line.StartsWith("Page ")));
			var notice = string.Join(" ", report.Document.Pages[0].EvaluationMessage);
			Assert.False(string.IsNullOrEmpty(notice));
			Assert.Equal(3, lines.Count(line => line.Contains(notice)));

			lines = Export(export, report, "2");
			Assert.Equal(new[] { "Page 2 of 3" }, lines.Where(line => line.StartsWith("Page ")));
			Assert.DoesNotContain("Customer 0 10", lines);
		}

		[Fact]
		public void SectionReportToRtfGivesTheTextOfTheChosenPages()
		{
			var report = RunReport();
			var export = ViewerExport("Word");
			Assert.IsType<RtfExport>(export);

			var lines = ReadRtf(export, report, null);
			Assert.Contains("Orders by region", lines);
			Assert.Contains("Customer 0\t10", lines);
			Assert.Contains("Customer 59\t69", lines);
			Assert.Equal(3, lines.Count(line => line.StartsWith("Page ")));
			var notice = string.Join(" ", report.Document.Pages[0].EvaluationMessage);
			Assert.Equal(3, lines.Count(line => line.Contains(notice)));

			lines = ReadRtf(export, report, "2");
			Assert.Equal(new[] { "Page 2 of 3" }, lines.Where(line => line.StartsWith("Page ")));
			Assert.DoesNotContain("Customer 0\t10", lines);
		}

		[Fact]
		public void SectionReportToXlsGivesTheTextOfTheChosenPagesInCells()
		{
			var report = RunReport();
			var export = ViewerExport("Xls");
			Assert.IsType<XlsExport>(export);

			var cells = XlsCells(export, report, null);
			Assert.Contains("Orders by region", cells);
			Assert.Contains("Customer 0", cells);
			Assert.Contains("Customer 59", cells);
			Assert.Equal(3, cells.Count(text => text.StartsWith("Page ")));
			var notice = string.Join(" ", report.Document.Pages[0].EvaluationMessage);
			Assert.Equal(3, cells.Count(text => text.Replace("\r\n", " ").Replace("\n", " ") == notice));

			cells = XlsCells(export, report, "2");
			Assert.Equal(new[] { "Page 2 of 3" }, cells.Where(text => text.StartsWith("Page ")));
			Assert.DoesNotContain("Customer 0", cells);
		}

		[Fact]
		public void PageReportGoesToTheSectionXlsExportThroughRdf()
		{
			using (var report = new PageReport(new StringReader(PageReportRunTests.Rdlx)))
			{
				report.ConfigurationProvider = new PageReportRunTests.HostConfiguration();
				report.ResourceLocator = new PageReportRunTests.MemoryLocator();
				// Unlicensed, the page document refuses to render; the run starts behind that check, as ExcelExportTests does.
				var run = (IReport)typeof(Document.PageDocument).GetMethod("GetRenderableReport", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance,
					null, new[] { typeof(bool), typeof(bool) }, null).Invoke(report.Document, new object[] { false, false });
				var cells = XlsCells(stream => new XlsExport().Export(run, stream));
				Assert.Contains("Alice", cells);
				Assert.Contains("Bob", cells);
			}
		}

		/// <summary>
		/// The texts of the cells of the written workbook's one sheet, read back by NPOI.
		/// </summary>
		private static string[] XlsCells(IDocumentExport export, SectionReport report, string pageRange)
		{
			return XlsCells(stream => export.Export(report.Document, stream, pageRange));
		}

		private static string[] XlsCells(Action<Stream> export)
		{
			using (var stream = new MemoryStream())
			{
				export(stream);
				stream.Position = 0;
				var workbook = new NPOI.HSSF.UserModel.HSSFWorkbook(stream);
				Assert.Equal(1, workbook.NumberOfSheets);
				var sheet = workbook.GetSheetAt(0);
				return Enumerable.Range(sheet.FirstRowNum, sheet.LastRowNum - sheet.FirstRowNum + 1).Select(sheet.GetRow)
					.Where(row => row != null).SelectMany(row => row.Cells).Select(cell => cell.ToString()).ToArray();
			}
		}

		/// <summary>
		/// The written RTF read back by the Windows Forms rich text box: its lines, without the tabs that start them.
		/// </summary>
		private static string[] ReadRtf(IDocumentExport export, SectionReport report, string pageRange)
		{
			using (var stream = new MemoryStream())
			using (var box = new System.Windows.Forms.RichTextBox())
			{
				export.Export(report.Document, stream, pageRange);
				box.Rtf = Encoding.ASCII.GetString(stream.ToArray());
				return box.Text.Split('\n').Select(line => line.TrimStart('\t').TrimEnd()).ToArray();
			}
		}

		[Fact]
		public void EncodingTheSettingsCantReadIsRefused()
		{
			var settings = new NameValueCollection { { "Encoding", "no-such-encoding" } };
			Assert.Throws<ArgumentException>(() => settings.ApplyTo(new TextExport(), false, false));
			settings["Encoding"] = "utf-16";
			Assert.Equal(Encoding.Unicode, settings.ApplyTo(new TextExport(), false, false).Encoding);
		}
	}
}
