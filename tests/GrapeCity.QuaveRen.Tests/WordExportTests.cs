using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Validation;
using DocumentFormat.OpenXml.Wordprocessing;
using GrapeCity.QuaveRen.Core.Export.Word;
using GrapeCity.QuaveRen.Core.Export.Word.Settings;
using GrapeCity.QuaveRen.Drawing.Core;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.IO;
using GrapeCity.QuaveRen.Rendering.Tools;
using Xunit;

namespace GrapeCity.QuaveRen.Tests
{
	// The page report Word export: 122's DocxRenderer over the run report's one section, on PageReportRunTests' table
	// (two customer groups, a page break after each), with the fonts and name resolver the Word rendering extension passes.
	public class WordExportTests
	{
		// The table report with a title text box above the table and a page header.
		private static readonly string TitledRdlx = PageReportRunTests.Rdlx
			.Replace("<Body><ReportItems>", @"<PageHeader><Height>0.5in</Height><ReportItems><Textbox Name=""HeaderBox""><Value>Orders by customer</Value><Height>0.25in</Height><Width>3in</Width></Textbox></ReportItems></PageHeader>
  <Body><ReportItems><Textbox Name=""TitleBox""><Value>Order lines</Value><Height>0.25in</Height><Width>3in</Width></Textbox>")
			.Replace("<Table Name=\"OrdersTable\">", "<Table Name=\"OrdersTable\"><Top>0.5in</Top>");

		private static MemoryStream Export(WordExportSettings settings, string rdlx = null)
		{
			using (var report = new PageReport(new StringReader(rdlx ?? PageReportRunTests.Rdlx)))
			{
				report.ConfigurationProvider = new PageReportRunTests.HostConfiguration();
				report.ResourceLocator = new PageReportRunTests.MemoryLocator();
				// Unlicensed, Render is refused; the run starts behind that check, with the step Render takes next.
				Assert.Throws<LicenseException>(() => report.Document.Render(new GrapeCity.QuaveRen.Export.Excel.Page.ExcelRenderingExtension(), new MemoryStreamProvider()));
				var run = (IReport)typeof(Document.PageDocument).GetMethod("GetRenderableReport", BindingFlags.NonPublic | BindingFlags.Instance,
					null, new[] { typeof(bool), typeof(bool) }, null).Invoke(report.Document, new object[] { false, false });
				var fonts = run.GetService(typeof(IFontsFactory)) as IFontsFactory ?? new FontsFactory(true, null, null, true);
				var output = new MemoryStream();
				DocxRenderer.Render(run, output, settings, new GdiRenderersFactory(null), CancellationToken.None, new TextMetricsProvider(fonts));
				output.Position = 0;
				return output;
			}
		}

		[Fact]
		public void PageReportToDocxWritesTheTableTextWithAPageBreakBeforeTheSecondGroup()
		{
			using (var doc = WordprocessingDocument.Open(Export(new WordExportSettings()), false))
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
			using (var doc = WordprocessingDocument.Open(Export(new WordExportSettings(), TitledRdlx), false))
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
			var settings = new WordExportSettings();
			settings.SecuritySettings.WritePassword = "secret";
			settings.SecuritySettings.ReadOnlyRecommended = true;
			using (var doc = WordprocessingDocument.Open(Export(settings), false))
			{
				var protection = doc.MainDocumentPart.DocumentSettingsPart.Settings.GetFirstChild<WriteProtection>();
				Assert.True(protection.Recommended.Value);
				Assert.Equal("SHA-512", protection.AlgorithmName.Value);
				Assert.Equal(64, Convert.FromBase64String(protection.HashValue.Value).Length);
				Assert.Equal(16, Convert.FromBase64String(protection.SaltValue.Value).Length);
			}
			using (var doc = WordprocessingDocument.Open(Export(new WordExportSettings()), false))
				Assert.Null(doc.MainDocumentPart.DocumentSettingsPart.Settings.GetFirstChild<WriteProtection>());
		}

		[Fact]
		public void ANonPositiveDpiIsRefusedBeforeTheStreamIsWritten()
		{
			var settings = new WordExportSettings { DpiX = 0 };
			var output = new MemoryStream();
			Assert.Throws<ValidationException>(() => DocxRenderer.Render(null, output, settings, new GdiRenderersFactory(null)));
			Assert.Equal(0, output.Length);
		}
	}
}
