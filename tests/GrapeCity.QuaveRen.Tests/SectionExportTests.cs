using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Text;
using GrapeCity.QuaveRen.Export;
using GrapeCity.QuaveRen.Export.Html;
using GrapeCity.QuaveRen.Export.Html.Section;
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

		/// <summary>
		/// Keeps what the HTML export hands over: each output's kind and text.
		/// </summary>
		private class Outputs : IOutputHtml
		{
			public readonly List<KeyValuePair<HtmlOutputKind, string>> Items = new List<KeyValuePair<HtmlOutputKind, string>>();
			public bool Finished;

			public string OutputHtmlData(HtmlOutputInfoArgs info)
			{
				Items.Add(new KeyValuePair<HtmlOutputKind, string>(info.OutputKind, new StreamReader(info.OutputStream).ReadToEnd()));
				return "item" + Items.Count;
			}

			public void Finish()
			{
				Finished = true;
			}

			public string[] Pages => Items.Where(item => item.Key == HtmlOutputKind.HtmlPage).Select(item => item.Value).ToArray();
		}

		[Fact]
		public void SectionReportToHtmlGivesPagesWithTheirTextsOfTheChosenPages()
		{
			var report = RunReport();
			var export = ViewerExport("Html");
			var html = Assert.IsType<HtmlExport>(export);
			html.MultiPage = true;

			var output = new Outputs();
			export.Export(report.Document, output, null);
			Assert.True(output.Finished);
			Assert.Equal(3, output.Pages.Length);
			Assert.All(output.Pages, page => Assert.Contains("Orders&nbsp;by&nbsp;region", page));
			Assert.Contains("Customer&nbsp;0<", output.Pages[0]);
			Assert.Contains("Customer&nbsp;59<", output.Pages[2]);
			var notice = report.Document.Pages[0].EvaluationMessage.First(line => line.Length > 0);
			Assert.All(output.Pages, page => Assert.Contains(System.Net.WebUtility.HtmlEncode(notice).Replace(" ", "&nbsp;"), page));

			output = new Outputs();
			export.Export(report.Document, output, "2");
			var only = Assert.Single(output.Pages);
			Assert.DoesNotContain("Customer&nbsp;0<", only);
			Assert.Contains("Customer&nbsp;", only);

			// One document of all pages unless each page is asked for apart.
			html.MultiPage = false;
			output = new Outputs();
			export.Export(report.Document, output, "1-2");
			Assert.Single(output.Pages);
		}

		[Fact]
		public void APictureIsHandedOverOnceAndEachPageNamesItAlsoInFiles()
		{
			var report = SectionReportTests.MakeReport();
			var picture = new System.Drawing.Bitmap(20, 10);
			picture.SetResolution(96, 96);
			var header = report.Sections.Cast<GrapeCity.QuaveRen.SectionReportModel.Section>().Single(section => section.Type == GrapeCity.QuaveRen.Document.Section.SectionType.PageHeader);
			header.Controls.Add(new GrapeCity.QuaveRen.SectionReportModel.Picture { Name = "Logo", Image = picture, Location = new System.Drawing.PointF(4, 0), Size = new System.Drawing.SizeF(1, 0.2f) });
			report.DataSource = SectionReportTests.Orders(60);
			SectionReportTests.RunBehindLicenceCheck(report);

			var output = new Outputs();
			new HtmlExport { MultiPage = true }.Export(report.Document, output, null);
			var image = Assert.Single(output.Items, item => item.Key == HtmlOutputKind.ImagePng);
			var name = "item" + (output.Items.IndexOf(image) + 1);
			Assert.Equal(3, output.Pages.Length);
			Assert.All(output.Pages, page => Assert.Contains("<img src=\"" + name + "\"", page));

			// To a file (the viewers' HTML export): the pages, the picture beside them.
			var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			try
			{
				new HtmlExport().Export(report.Document, Path.Combine(folder, "orders.html"), "2-3");
				Assert.Equal(new[] { "orders.html", "orders_1.png" }, Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(file => file));
				var html = File.ReadAllText(Path.Combine(folder, "orders.html"));
				Assert.Contains("<img src=\"orders_1.png\"", html);
				Assert.Contains("Page&nbsp;3&nbsp;of&nbsp;3", html);
				Assert.DoesNotContain("Page&nbsp;1&nbsp;of&nbsp;3", html);
			}
			finally
			{
				Directory.Delete(folder, true);
			}
		}

		[Fact]
		public void BookmarksAreListedAndAnchoredOnTheirPages()
		{
			var report = SectionReportTests.MakeReport();
			var group = report.Sections.Cast<GrapeCity.QuaveRen.SectionReportModel.Section>().Single(section => section.Type == GrapeCity.QuaveRen.Document.Section.SectionType.GroupHeader);
			group.Format += (sender, e) => group.AddBookmark(((GrapeCity.QuaveRen.SectionReportModel.TextBox)group.Controls["RegionBox"]).Text);
			report.DataSource = SectionReportTests.Orders(60);
			SectionReportTests.RunBehindLicenceCheck(report);

			var output = new Outputs();
			new HtmlExport { MultiPage = true }.Export(report.Document, output, null);
			var toc = Assert.Single(output.Items, item => item.Key == HtmlOutputKind.BookmarksHtml).Value;
			var links = System.Text.RegularExpressions.Regex.Matches(toc, "<li>\\s*<a href=\"#(.*?)\">(.*?)</a>\\s*</li>").Cast<System.Text.RegularExpressions.Match>().ToList();
			Assert.Equal(new[] { "East", "West" }, links.Select(link => link.Groups[2].Value));
			// East starts on the first page, West on the second.
			Assert.Contains("id=\"" + links[0].Groups[1].Value + "\"", output.Pages[0]);
			Assert.Contains("id=\"" + links[1].Groups[1].Value + "\"", output.Pages[1]);
			Assert.DoesNotContain("id=\"" + links[1].Groups[1].Value + "\"", output.Pages[0]);
		}

		[Fact]
		public void SectionReportToMhtIsOneMessageWithThePages()
		{
			var report = RunReport();
			using (var stream = new MemoryStream())
			{
				ViewerExport("Html").Export(report.Document, stream, "1");
				// The page is the message's quoted-printable HTML part.
				var message = System.Text.RegularExpressions.Regex.Replace(Encoding.UTF8.GetString(stream.ToArray()), "=\r?\n", "");
				Assert.Contains("multipart/related", message);
				Assert.Contains("Content-Type: text/html", message);
				Assert.Contains("Orders&nbsp;by&nbsp;region", message);
				Assert.Contains("Page&nbsp;1&nbsp;of&nbsp;3", message);
				Assert.DoesNotContain("Page&nbsp;2&nbsp;of&nbsp;3", message);
			}
		}

		[Fact]
		public void SettingTheHtmlExportCantReadIsRefused()
		{
			var settings = new NameValueCollection { { "MultiPage", "sometimes" } };
			Assert.Throws<FormatException>(() => settings.ApplyTo(new HtmlExport(), false, false));
			settings["MultiPage"] = "true";
			Assert.True(settings.ApplyTo(new HtmlExport(), false, false).MultiPage);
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

		[Fact]
		public void XlsExportLeavesOutABorderOutsideTheClip()
		{
			using (var document = new Document.SectionDocument())
			using (var stream = new MemoryStream())
			{
				var page = new Document.Section.Page();
				page.IntersectClip(1f, 1f, 2f, 0.5f);
				page.DrawBorder(new Border { TopStyle = BorderLineStyle.Solid, LeftStyle = BorderLineStyle.Solid, RightStyle = BorderLineStyle.Solid, BottomStyle = BorderLineStyle.Solid }, 4f, 3f, 2f, 1f);
				document.Pages.Add(page);
				new XlsExport().Export(document, stream);
				stream.Position = 0;
				var sheet = new NPOI.HSSF.UserModel.HSSFWorkbook(stream).GetSheetAt(0);
				var cells = Enumerable.Range(sheet.FirstRowNum, sheet.LastRowNum - sheet.FirstRowNum + 1).Select(sheet.GetRow)
					.Where(row => row != null).SelectMany(row => row.Cells);
				Assert.DoesNotContain(cells, cell => cell.CellStyle.BorderTop != NPOI.SS.UserModel.BorderStyle.None);
			}
		}

		[Fact]
		public void AHyperlinkKeepsItsTargetInTheHtml()
		{
			var report = SectionReportTests.MakeReport();
			var header = report.Sections.Cast<GrapeCity.QuaveRen.SectionReportModel.Section>().Single(section => section.Type == GrapeCity.QuaveRen.Document.Section.SectionType.PageHeader);
			((GrapeCity.QuaveRen.SectionReportModel.Label)header.Controls["Title"]).HyperLink = "http://localhost/orders?region=East&q=R%26D";
			report.DataSource = SectionReportTests.Orders(60);
			SectionReportTests.RunBehindLicenceCheck(report);

			var output = new Outputs();
			new HtmlExport().Export(report.Document, output, "1");
			Assert.Contains("href=\"http://localhost/orders?region=East&amp;q=R%26D\"", Assert.Single(output.Pages));
		}

		[Fact]
		public void XlsExportEndsWithALineThroughACornerOfTheClip()
		{
			using (var document = new Document.SectionDocument())
			using (var stream = new MemoryStream())
			{
				var page = new Document.Section.Page();
				page.IntersectClip(0.21f, 4.77f, 4.72f, 4.77f);
				page.DrawLine(-4.19f, 0f, 9.01f, 14.31f);
				document.Pages.Add(page);
				var export = System.Threading.Tasks.Task.Run(() => new XlsExport().Export(document, stream));
				Assert.True(export.Wait(TimeSpan.FromSeconds(30)));
			}
		}
	}
}
