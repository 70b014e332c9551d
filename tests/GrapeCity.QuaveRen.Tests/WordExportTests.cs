using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Validation;
using DocumentFormat.OpenXml.Wordprocessing;
using GrapeCity.QuaveRen.Core.Export.Word;
using GrapeCity.QuaveRen.Core.Export.Word.Settings;
using GrapeCity.QuaveRen.Export.Word.Page;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.IO;
using GrapeCity.QuaveRen.Rendering.Tools;
using Xunit;

namespace GrapeCity.QuaveRen.Tests
{
	// The page report Word export: 134's WordRenderingExtension handed the run report as PageDocument.Render hands it, on
	// PageReportRunTests' table (two customer groups, a page break after each): 122's DocxRenderer for .docx, the HTML
	// Word writer for .doc.
	public class WordExportTests
	{
		// The table report with a title text box above the table and a page header.
		private static readonly string TitledRdlx = PageReportRunTests.Rdlx
			.Replace("<Body><ReportItems>", @"<PageHeader><Height>0.5in</Height><ReportItems><Textbox Name=""HeaderBox""><Value>Orders by customer</Value><Height>0.25in</Height><Width>3in</Width></Textbox></ReportItems></PageHeader>
  <Body><ReportItems><Textbox Name=""TitleBox""><Value>Order lines</Value><Height>0.25in</Height><Width>3in</Width></Textbox>")
			.Replace("<Table Name=\"OrdersTable\">", "<Table Name=\"OrdersTable\"><Top>0.5in</Top>");

		// The settings the Word rendering extension is handed: an Open XML package, plus the given names and values.
		private static NameValueCollection Docx(params string[] namesAndValues)
		{
			var settings = new NameValueCollection { { "FileFormat", "OOXML" } };
			for (var i = 0; i < namesAndValues.Length; i += 2)
				settings.Add(namesAndValues[i], namesAndValues[i + 1]);
			return settings;
		}

		private static MemoryStream Export(NameValueCollection settings, string rdlx = null)
		{
			using (var report = new PageReport(new StringReader(rdlx ?? PageReportRunTests.Rdlx)))
			{
				report.ConfigurationProvider = new PageReportRunTests.HostConfiguration();
				report.ResourceLocator = new PageReportRunTests.MemoryLocator();
				var word = new WordRenderingExtension();
				// Unlicensed, Render is refused; the run starts behind that check, with the step Render takes next.
				Assert.Throws<LicenseException>(() => report.Document.Render(word, new MemoryStreamProvider(), settings));
				var run = (IReport)typeof(Document.PageDocument).GetMethod("GetRenderableReport", BindingFlags.NonPublic | BindingFlags.Instance,
					null, new[] { typeof(bool), typeof(bool) }, null).Invoke(report.Document, new object[] { false, false });
				var streams = new MemoryStreamProvider();
				word.Render(run, streams, settings);
				var output = new MemoryStream();
				using (var stream = streams.GetPrimaryStream().OpenStream())
				{
					stream.Position = 0;
					stream.CopyTo(output);
				}
				output.Position = 0;
				return output;
			}
		}

		[Fact]
		public void PageReportToDocxWritesTheTableTextWithAPageBreakBeforeTheSecondGroup()
		{
			using (var doc = WordprocessingDocument.Open(Export(Docx()), false))
			{
				// The parts are valid Word 2013 markup (cells start with their properties, paragraphs with theirs, the
				// compatibility mode is a Word version), but for the export's own hex bookmark ids.
				Assert.Empty(new OpenXmlValidator(DocumentFormat.OpenXml.FileFormatVersions.Office2013).Validate(doc)
					.Where(e => !(e.Node is BookmarkStart || e.Node is BookmarkEnd)).Select(e => e.Description));
				var table = doc.MainDocumentPart.Document.Body.Descendants<Table>().Single();
				var rows = table.Elements<TableRow>().ToList();
				Assert.Equal(new[] { "Alice|10", "Line|20", "Bob|30", "Line|50", "Line|10" },
					rows.Select(r => string.Join("|", r.Elements<TableCell>().Select(c => c.InnerText))));
				// The group breaks the page at its end: Bob's group starts a page, Alice's doesn't.
				Assert.Equal(new[] { false, false, true, false, false },
					rows.Select(r => r.Descendants<PageBreakBefore>().Any()));
				// Breaks between blocks stand in paragraphs, and the body's trailing one is dropped.
				Assert.Empty(doc.MainDocumentPart.Document.Body.Elements<Run>());
				Assert.IsType<Table>(doc.MainDocumentPart.Document.Body.Elements().Reverse().Skip(1).SkipWhile(e => e is Paragraph && e.InnerText.Length == 0).First());
				// Unlicensed, each page carries the evaluation notice (its text is not in the sources: the key).
				Assert.Contains(doc.MainDocumentPart.HeaderParts.Select(h => h.Header.InnerText).Concat(doc.MainDocumentPart.FooterParts.Select(f => f.Footer.InnerText)),
					t => t.StartsWith("EvaluationNotice", StringComparison.Ordinal));
			}
		}

		[Fact]
		public void TextBoxesBecomeParagraphsInTheBodyAndInThePageHeader()
		{
			using (var doc = WordprocessingDocument.Open(Export(Docx(), TitledRdlx), false))
			{
				var body = doc.MainDocumentPart.Document.Body;
				Assert.Empty(new OpenXmlValidator(DocumentFormat.OpenXml.FileFormatVersions.Office2013).Validate(doc)
					.Where(e => !(e.Node is BookmarkStart || e.Node is BookmarkEnd)).Select(e => e.Description + " " + e.Path?.XPath));
				Assert.Contains(body.Elements<Paragraph>(), p => p.InnerText == "Order lines");
				Assert.Contains("Alice", body.Descendants<Table>().Single().InnerText);
				var header = doc.MainDocumentPart.GetPartById(body.Elements<SectionProperties>().Single().GetFirstChild<HeaderReference>().Id);
				Assert.Contains(((HeaderPart)header).Header.Descendants<Paragraph>(), p => p.InnerText == "Orders by customer");
			}
		}

		[Fact]
		public void WordSecurityWritesTheWriteProtectionTheSettingsAskFor()
		{
			using (var doc = WordprocessingDocument.Open(Export(Docx("WritePassword", "secret", "ReadOnlyRecommended", "True")), false))
			{
				var protection = doc.MainDocumentPart.DocumentSettingsPart.Settings.GetFirstChild<WriteProtection>();
				Assert.True(protection.Recommended.Value);
				Assert.Equal("SHA-512", protection.AlgorithmName.Value);
				Assert.Equal(64, Convert.FromBase64String(protection.HashValue.Value).Length);
				Assert.Equal(16, Convert.FromBase64String(protection.SaltValue.Value).Length);
			}
			using (var doc = WordprocessingDocument.Open(Export(Docx()), false))
				Assert.Null(doc.MainDocumentPart.DocumentSettingsPart.Settings.GetFirstChild<WriteProtection>());
		}

		[Fact]
		public void AnOpenPasswordEncryptsThePackage()
		{
			// The encrypted package stands in a compound file (its signature D0 CF 11 E0), which no longer opens as a package.
			var output = Export(Docx("Password", "secret"));
			Assert.Equal(new byte[] { 0xD0, 0xCF, 0x11, 0xE0 }, output.ToArray().Take(4));
			Assert.ThrowsAny<Exception>(() => WordprocessingDocument.Open(output, false));
		}

		[Fact]
		public void PageReportToDocWritesWordHtmlWithTheTableTextAndASectionPerPage()
		{
			// The default format: HTML that Word opens, text boxes as VML text boxes, the table's cells in a table, each
			// report page a Word section.
			var html = new StreamReader(Export(new NameValueCollection { { "Title", "Orders" } }, TitledRdlx.Replace("<PageHeader><Height>0.5in</Height>",
				"<PageHeader><Height>0.5in</Height><PrintOnFirstPage>true</PrintOnFirstPage><PrintOnLastPage>true</PrintOnLastPage>")
				.Replace("<Body><ReportItems>", @"<Body><ReportItems><CheckBox Name=""PaidBox""><Text>Paid</Text><Checked>true</Checked><Left>3.5in</Left><Height>0.25in</Height><Width>1in</Width></CheckBox>"))).ReadToEnd();
			Assert.StartsWith("<html xmlns:v=\"urn:schemas-microsoft-com:vml\"", html);
			Assert.Contains("<meta name=\"ProgId\" content=\"Word.Document\" />", html);
			Assert.Contains("<title>Orders</title>", html);
			foreach (var text in new[] { "Order lines", "Orders by customer", "Alice", "Bob", "Line", "50" })
				Assert.Contains(">" + text + "<", html);
			Assert.Contains("<v:textbox", html);
			// A check box: its text, then its check image over the picture shape type written once before it.
			Assert.Contains(">Paid<", html);
			Assert.Contains("<v:shapetype id=\"_x0000_t75\"", html);
			Assert.Contains("<v:imagedata src=", html);
			Assert.Contains("<div class=\"Section2\">", html);
			Assert.DoesNotContain("Section3", html);
			Assert.Equal(1, html.Split(new[] { "mso-break-type:section-break" }, StringSplitOptions.None).Length - 1);
			Assert.EndsWith("</html>", html.TrimEnd());
			// As a web archive, the same HTML is one part of a MIME message.
			var mht = new StreamReader(Export(new NameValueCollection { { "UseMhtOutput", "True" } })).ReadToEnd();
			Assert.StartsWith("Content-Type: multipart/related", mht);
			Assert.Contains("text/html", mht);
		}

		[Fact]
		public void ATableCellsHyperlinkWrapsItsTextInTheDoc()
		{
			var html = new StreamReader(Export(new NameValueCollection(), PageReportRunTests.Rdlx.Replace(@"<Textbox Name=""LineBox""><Value>=""Line""</Value>",
				@"<Textbox Name=""LineBox""><Value>=""Line""</Value><Action><Hyperlink>http://localhost/lines</Hyperlink></Action>"))).ReadToEnd();
			Assert.Contains("href=\"http://localhost/lines\">Line</a>", html);
		}

		[Fact]
		public void ANonPositiveDpiIsRefusedBeforeTheStreamIsWritten()
		{
			var settings = new WordExportSettings { DpiX = 0 };
			var output = new MemoryStream();
			Assert.Throws<ValidationException>(() => DocxRenderer.Render(null, output, settings, new GdiRenderersFactory(null)));
			Assert.Equal(0, output.Length);
			// The extension refuses a missing report before it writes.
			Assert.Throws<ArgumentException>(() => new WordRenderingExtension().Render(null, new MemoryStreamProvider()));
		}

		[Fact]
		public void BookmarkIdsAreTheDecimalNumbersWordReads()
		{
			using (var doc = WordprocessingDocument.Open(Export(Docx(), TitledRdlx.Replace("<Value>Order lines</Value>", "<Value>Order lines</Value><Bookmark>Lines</Bookmark>")), false))
			{
				Assert.Contains(doc.MainDocumentPart.Document.Body.Descendants<BookmarkStart>(), b => b.Name == "Lines");
				Assert.Empty(new OpenXmlValidator(DocumentFormat.OpenXml.FileFormatVersions.Office2013).Validate(doc)
					.Where(e => e.Node is BookmarkStart || e.Node is BookmarkEnd).Select(e => e.Description));
			}
		}

		[Fact]
		public void TextBeyondTheBasicPlaneKeepsItsSurrogatePairs()
		{
			using (var doc = WordprocessingDocument.Open(Export(Docx(), TitledRdlx.Replace("<Value>Order lines</Value>", "<Value>Order lines \U0001F600</Value>")), false))
				Assert.Contains(doc.MainDocumentPart.Document.Body.Elements<Paragraph>(), p => p.InnerText == "Order lines \U0001F600");
		}

		[Fact]
		public void APageNumberWithAHyperlinkIsAPageFieldInsideTheHyperlinkField()
		{
			var rdlx = TitledRdlx.Replace("<Value>Orders by customer</Value>", "<Value>=Globals!PageNumber</Value><Action><Hyperlink>http://example.com/</Hyperlink></Action>");
			using (var doc = WordprocessingDocument.Open(Export(Docx(), rdlx), false))
			{
				var fields = doc.MainDocumentPart.HeaderParts.SelectMany(h => h.Header.Descendants<SimpleField>()).ToList();
				Assert.NotEmpty(fields);
				Assert.All(fields, f => Assert.Contains(f.Parent.Elements<Run>().SelectMany(r => r.Elements<FieldCode>()), c => c.Text == "HYPERLINK \"http://example.com/\""));
			}
		}

		[Fact]
		public void HiddenColumnsUnderASpanningCellShortenItsSpanByEachOne()
		{
			var rdlx = PageReportRunTests.Rdlx
				.Replace("<TableColumn><Width>2in</Width></TableColumn><TableColumn><Width>2in</Width></TableColumn>",
					"<TableColumn><Width>2in</Width></TableColumn><TableColumn><Width>2in</Width></TableColumn>"
					+ "<TableColumn><Width>1in</Width><Visibility><Hidden>true</Hidden></Visibility></TableColumn><TableColumn><Width>1in</Width><Visibility><Hidden>true</Hidden></Visibility></TableColumn>")
				.Replace("<TableCell><ReportItems><Textbox Name=\"SumBox\">", "<TableCell><ColSpan>3</ColSpan><ReportItems><Textbox Name=\"SumBox\">")
				.Replace("</Textbox></ReportItems></TableCell>\n      </TableCells></TableRow></TableRows></Details>",
					"</Textbox></ReportItems></TableCell><TableCell><ReportItems><Textbox Name=\"NoteBox\"><Value>x</Value></Textbox></ReportItems></TableCell>"
					+ "<TableCell><ReportItems><Textbox Name=\"MoreBox\"><Value>y</Value></Textbox></ReportItems></TableCell>\n      </TableCells></TableRow></TableRows></Details>");
			using (var doc = WordprocessingDocument.Open(Export(Docx(), rdlx), false))
			{
				var rows = doc.MainDocumentPart.Document.Body.Descendants<Table>().Single().Elements<TableRow>().ToList();
				Assert.Equal(new[] { "Alice|10", "Line|20", "Bob|30", "Line|50", "Line|10" },
					rows.Select(r => string.Join("|", r.Elements<TableCell>().Select(c => c.InnerText))));
				Assert.All(rows, r => Assert.Equal(2, r.Elements<TableCell>().Sum(c => c.TableCellProperties?.GridSpan?.Val?.Value ?? 1)));
			}
		}
	}
}
