using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using System.Text;
using GrapeCity.Documents.Pdf;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.IO;
using Xunit;

namespace GrapeCity.QuaveRen.Tests
{
	// The page exports: each is an IRenderingExtension that PageDocument.Render hands the report to. Unlicensed, Render is
	// refused; each test starts behind that check with the report Render makes, as PageReportRunTests does.
	public class PageExportTests
	{
		private static byte[] Export(IRenderingExtension export, NameValueCollection settings)
		{
			return Export(export, settings, out _);
		}

		private static byte[] Export(IRenderingExtension export, NameValueCollection settings, out MemoryStreamProvider streams, string rdlx = PageReportRunTests.Rdlx, MemoryStreamProvider into = null)
		{
			using (var report = new PageReport(new StringReader(rdlx)))
			{
				report.ConfigurationProvider = new PageReportRunTests.HostConfiguration();
				report.ResourceLocator = new PageReportRunTests.MemoryLocator();
				Assert.Throws<System.ComponentModel.LicenseException>(() => report.Document.Render(export, new MemoryStreamProvider()));
				var run = (IReport)typeof(Document.PageDocument).GetMethod("GetRenderableReport", BindingFlags.NonPublic | BindingFlags.Instance,
					null, new[] { typeof(bool), typeof(bool) }, null).Invoke(report.Document, new object[] { false, false });
				streams = into ?? new MemoryStreamProvider();
				export.Render(run, streams, settings);
				return ((MemoryStream)streams.GetPrimaryStream().OpenStream()).ToArray();
			}
		}

		[Fact]
		public void PdfExportWritesTheReportsPagesWithTheirText()
		{
			var pdf = Export(new Export.Pdf.Page.PdfRenderingExtension(), new NameValueCollection { { "Title", "Orders" } });

			var document = new EldeRaDocument();
			document.Load(new MemoryStream(pdf));
			Assert.Equal(2, document.Pages.Count); // one page a customer group
			var first = document.Pages[0].GetText();
			var second = document.Pages[1].GetText();
			Assert.Contains("Alice", first);
			Assert.Contains("20", first); // (the first detail row's "Line" lies under the notice, and the reader merges them)
			Assert.DoesNotContain("Bob", first);
			Assert.Contains("Bob", second);
			Assert.Contains("30", second);
			Assert.Equal("Orders", document.DocumentInfo.Title);
			Assert.Contains("EvaluationNotice", first); // unlicensed: the pages carry the evaluation notice
		}

		[Fact]
		public void PdfExportEncryptsWithThePasswordAndPermissionsOfTheSettings()
		{
			var pdf = Export(new Export.Pdf.Page.PdfRenderingExtension(), new NameValueCollection
			{
				{ "Encrypt", "True" }, { "UserPassword", "user" }, { "OwnerPassword", "owner" }, { "Permissions", "AllowCopy" },
			});

			Assert.ThrowsAny<System.Exception>(() => new EldeRaDocument().Load(new MemoryStream(pdf), "wrong"));
			var document = new EldeRaDocument();
			document.Load(new MemoryStream(pdf), "user");
			Assert.Equal(2, document.Pages.Count);
			Assert.Contains("Alice", document.Pages[0].GetText());
		}

		[Fact]
		public void HtmlExportWritesThePagesWithTheirLinksAndStyleSheet()
		{
			var html = Encoding.UTF8.GetString(Export(new Export.Html.Page.HtmlRenderingExtension(), new NameValueCollection(), out var streams,
				PageReportRunTests.Rdlx.Replace("<Value>=Fields!Customer.Value</Value>",
					"<Value>=Fields!Customer.Value</Value><Action><Hyperlink>=\"https://example.com/\" &amp; Fields!Customer.Value</Hyperlink></Action>")));

			var pages = html.Split(new[] { "class=\"page\"" }, System.StringSplitOptions.None);
			Assert.Equal(3, pages.Length); // one page a customer group
			Assert.Contains("Alice", pages[1]);
			Assert.DoesNotContain("Bob", pages[1]);
			Assert.Contains("Bob", pages[2]);
			Assert.Contains("href=\"https://example.com/Alice\"", pages[1]);
			Assert.Contains("EvaluationNotice", html); // unlicensed: the pages carry the evaluation notice
			var css = Assert.Single(streams.GetSecondaryStreams());
			Assert.Equal("text/css", css.MimeType);
			Assert.Contains("@import \"" + css.Uri.OriginalString + "\"", html);
			Assert.Contains("size:612pt 792pt", Encoding.UTF8.GetString(((MemoryStream)css.OpenStream()).ToArray()));
		}

		[Fact]
		public void HtmlExportPacksThePagesWithTheirStylesIntoOneMhtMessage()
		{
			var mht = Encoding.UTF8.GetString(Export(new Export.Html.Page.HtmlRenderingExtension(), new NameValueCollection { { "MhtOutput", "True" } }, out var streams));

			Assert.Empty(streams.GetSecondaryStreams());
			Assert.StartsWith("Content-Type: multipart/related", mht);
			Assert.Contains("Content-Type: text/html", mht);
			Assert.Contains("<style type=3D\"text/css\">", mht.Replace("=\r\n", "")); // the styles go inline (quoted-printable), not into a sheet of their own
			Assert.DoesNotContain("@import", mht);
			Assert.Contains("Alice", mht);
			Assert.Contains("Bob", mht);
		}

		[Fact]
		public void HtmlExportRefusesASeparateStyleSheetWhenStreaming()
		{
			var error = Assert.Throws<System.Exception>(() => Export(new Export.Html.Page.HtmlRenderingExtension(),
				new NameValueCollection { { "StyleStream", "True" }, { "StreamingEnabled", "True" } }));
			Assert.Equal("setting StyleStream not supported for stream mode.", error.Message);
		}

		[Fact]
		public void PdfExportRefusesAMergedDocumentInAPdfAFile()
		{
			// PDF/A files may not take pages from other PDF files: the export refuses before the first page.
			Assert.Throws<System.InvalidOperationException>(() => Export(new Export.Pdf.Page.PdfRenderingExtension(),
				new NameValueCollection { { "Version", "PdfA2b" }, { "DocumentToAddBeforeReport", "cover.pdf" } }));
		}

		[Fact]
		public void ImageExportSettingsTakeANewPageRangeBeyondTheOldEndPage()
		{
			var settings = new Export.Image.Page.Settings();
			settings.ApplySettings(new NameValueCollection { { "StartPage", "1" }, { "EndPage", "3" } });
			settings.ApplySettings(new NameValueCollection { { "StartPage", "5" }, { "EndPage", "10" } });
			Assert.Equal(5, settings.StartPage);
			Assert.Equal(10, settings.EndPage);
		}

		[Fact]
		public void XmlExportWritesTheDataRegionsValuesByGroup()
		{
			var xml = XDocument.Load(new MemoryStream(Export(new Export.Xml.Page.XmlRenderingExtension(), new NameValueCollection())));

			// the table, its group instances with the header values as attributes, each with its detail rows
			var groups = xml.Root.Element("OrdersTable").Element("ByCustomer_Collection").Elements("ByCustomer").ToList();
			Assert.Equal(new[] { "Alice", "Bob" }, groups.Select(g => (string)g.Attribute("CustomerBox")));
			Assert.Equal(new[] { "10", "30" }, groups.Select(g => (string)g.Attribute("SumBox")));
			Assert.Equal(new[] { "50", "10" }, groups[1].Descendants("Detail").Select(d => (string)d.Attribute("AmountBox")));
			Assert.Null(groups[0].Descendants("Detail").Single().Attribute("LineBox")); // a constant text box is no data
		}

		[Fact]
		public void XmlExportRefusesAFlagItCannotRead()
		{
			Assert.Throws<FormatException>(() => Export(new Export.Xml.Page.XmlRenderingExtension(),
				new NameValueCollection { { "OutputTextboxConstantValues", "maybe" } }));
		}

		[Fact]
		public void CsvExportWritesARowADetailWithItsGroupsValues()
		{
			var csv = System.Text.Encoding.UTF8.GetString(Export(new Export.Text.Page.CsvRenderingExtension(),
				new NameValueCollection { { "ColumnsDelimiter", ";" } }));
			Assert.Equal("\uFEFFCustomerBox;SumBox;AmountBox\r\nAlice;10;20\r\nBob;30;50\r\nBob;30;10\r\n", csv);
		}

		[Fact]
		public void CsvExportRefusesAQuotationModeItDoesNotKnow()
		{
			Assert.Throws<ArgumentException>(() => Export(new Export.Text.Page.CsvRenderingExtension(),
				new NameValueCollection { { "QuotationMode", "Sometimes" } }));
		}

		[Fact]
		public void TextExportWritesEachPagesTextAtItsCharacterCell()
		{
			var text = System.Text.Encoding.UTF8.GetString(Export(new Export.Text.Page.TxtRenderingExtension(), new NameValueCollection { { "LineEnding", "\n" }, { "CharWidth", "6" }, { "CharHeight", "18" } }));

			// a 6pt by 18pt character cell: the second column (2in) at character 24, a table row (0.25in) a line; one page
			// a group, each beginning with the evaluation notice (unlicensed)
			Assert.Equal("\uFEFFEvaluationNoticePro\nAlice                   10\nLine                    20\n"
				+ "EvaluationNoticePro\nBob                     30\nLine                    50\nLine                    10\n", text);
		}

		[Fact]
		public void TextExportRefusesACharacterSizeOfZero()
		{
			var e = Assert.Throws<Exception>(() => Export(new Export.Text.Page.TxtRenderingExtension(), new NameValueCollection { { "CharWidth", "0" } }));
			Assert.Equal("Invalid_Size_Value_Exception", e.Message); // the export's texts are not in the sources: the key
		}

		[Fact]
		public void RdfExportLoadsBackAsASectionDocumentWithTheReportsPages()
		{
			var rdf = Export(new Export.Rdf.RdfRenderingExtension(), new NameValueCollection());

			using (var document = new Document.SectionDocument())
			{
				document.Load(new MemoryStream(rdf));
				Assert.Equal(2, document.Pages.Count); // one page a customer group
				string Text(int i) => string.Join("|", document.Pages[i].CanvasItems.Cast<object>().Select(item =>
					(item as Document.Section.DrawText)?.Text ?? (item as Document.Section.DrawText2)?.Text));
				Assert.Contains("Alice", Text(0));
				Assert.DoesNotContain("Bob", Text(0));
				Assert.Contains("Bob", Text(1));
				Assert.Contains("30", Text(1));
				Assert.Contains("EvaluationNotice", Text(0)); // unlicensed: the pages carry the evaluation notice
			}
		}

		[Fact]
		public void SvgExportIsRefusedByTheDocumentLibrarysLicenceCheckOnItsFirstPage()
		{
			// each page is an SVG document whose graphics apply the key the code holds, a placeholder, which the document
			// library refuses: the export fails on its first page, as written
			var e = Assert.ThrowsAny<Exception>(() => Export(new Export.Svg.Page.SvgRenderingExtension(), new NameValueCollection()));
			Assert.Equal("GrapeCity.Documents.OpenType.LicenseException: Invalid license key.", e.GetType().FullName + ": " + e.Message);
			Assert.Throws<ArgumentNullException>(() => new Export.Svg.Page.SvgRenderingExtension().Render(null, new MemoryStreamProvider(), null, null));
		}

		[Fact]
		public void CsvExportAddsTheFieldsOfASingleDataElementToTheTablesRowsWithoutRowsOfTheirOwn()
		{
			// a rectangle written as a data element of its own beside the table: its field joins each table row
			var csv = System.Text.Encoding.UTF8.GetString(Export(new Export.Text.Page.CsvRenderingExtension(),
				new NameValueCollection { { "ColumnsDelimiter", ";" } }, out _, PageReportRunTests.Rdlx.Replace("</Table>",
					"</Table><Rectangle Name=\"Heading\"><DataElementOutput>Output</DataElementOutput><Top>1.5in</Top><Height>0.3in</Height><Width>2in</Width>"
					+ "<ReportItems><Textbox Name=\"HeadingBox\"><Value>=First(Fields!Customer.Value, \"OrderLines\")</Value></Textbox></ReportItems></Rectangle>")));
			Assert.Equal("\uFEFFHeadingBox;CustomerBox;SumBox;AmountBox\r\nAlice;Alice;10;20\r\nAlice;Bob;30;50\r\nAlice;Bob;30;10\r\n", csv);
		}

		[Fact]
		public void XmlExportLeavesOutANoOutputChartAndWritesAContentsOnlyChartsDataWithoutItsElement()
		{
			XElement Chart(string output) => XDocument.Load(new MemoryStream(Export(new Export.Xml.Page.XmlRenderingExtension(), new NameValueCollection(), out _,
				PageReportRunTests.Rdlx.Replace("</Table>", "</Table><Chart Name=\"AmountChart\"><DataSetName>OrderLines</DataSetName><DataElementOutput>" + output
					+ "</DataElementOutput><Type>Column</Type><Top>1.5in</Top><Width>4in</Width><Height>2in</Height><CategoryGroupings><CategoryGrouping><DynamicCategories>"
					+ "<Grouping Name=\"ChartCustomer\"><GroupExpressions><GroupExpression>=Fields!Customer.Value</GroupExpression></GroupExpressions></Grouping>"
					+ "<Label>=Fields!Customer.Value</Label></DynamicCategories></CategoryGrouping></CategoryGroupings><ChartData><ChartSeries><DataPoints><DataPoint>"
					+ "<DataValues><DataValue><Value>=Sum(Fields!Amount.Value)</Value></DataValue></DataValues></DataPoint></DataPoints></ChartSeries></ChartData></Chart>")))).Root;

			Assert.Equal(new[] { "OrdersTable", "AmountChart" }, Chart("Output").Elements().Select(e => e.Name.LocalName));
			Assert.Equal(new[] { "OrdersTable" }, Chart("NoOutput").Elements().Select(e => e.Name.LocalName));
			var contents = Chart("ContentsOnly");
			Assert.Null(contents.Element("AmountChart"));
			Assert.Equal(new[] { "10", "30" }, contents.Element("Series0").Descendants("ChartCustomer").Select(c => (string)c.Attribute("DataValue0")));
		}

		[Fact]
		public void HtmlExportFromAStartPageWithNoEndPageWritesThePagesToTheLast()
		{
			// EndPage keeps its default (-1: no end), so the range runs from the start page to the report's last page
			var html = Encoding.UTF8.GetString(Export(new Export.Html.Page.HtmlRenderingExtension(), new NameValueCollection { { "StartPage", "1" } }));

			var pages = html.Split(new[] { "class=\"page\"" }, StringSplitOptions.None);
			Assert.Equal(3, pages.Length);
			Assert.Contains("Alice", pages[1]);
			Assert.Contains("Bob", pages[2]);
		}

		[Fact]
		public void HtmlExportImportsAStyleSheetAtAnAbsoluteAddressFromAPageAtARelativeOne()
		{
			var streams = new ResourcesOnAServerStreams();
			var html = Encoding.UTF8.GetString(Export(new Export.Html.Page.HtmlRenderingExtension(), new NameValueCollection(), out _, PageReportRunTests.Rdlx, streams));

			Assert.False(streams.GetPrimaryStream().Uri.IsAbsoluteUri);
			var css = Assert.Single(streams.GetSecondaryStreams());
			Assert.True(css.Uri.IsAbsoluteUri);
			Assert.Contains("@import \"" + css.Uri + "\"", html);
		}

		// The pages stay in memory under relative names; every other stream gets an absolute address on a server.
		private sealed class ResourcesOnAServerStreams : MemoryStreamProvider
		{
			protected override Uri GetStreamUri(string extension)
			{
				var uri = base.GetStreamUri(extension);
				return extension.TrimStart('.') == "html" ? uri : new Uri("http://cdn.example.com/" + uri.OriginalString);
			}
		}

		[Fact]
		public void PdfExportOutlineEntryPointsAtTheTopOfItsItem()
		{
			// a box with a document map label 1in below the top of a letter page: its outline entry's XYZ destination takes
			// PDF's bottom-up y, 792 - 72 = 720 points, not its offset from the top
			const string rdlx = @"<?xml version=""1.0"" encoding=""utf-8""?>
<Report xmlns=""http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition"">
  <Body><ReportItems><Textbox Name=""Title""><Value>=""Orders""</Value><Label>=""Orders""</Label><Top>1in</Top><Left>0.5in</Left><Height>0.5in</Height><Width>3in</Width></Textbox></ReportItems><Height>2in</Height></Body>
  <Width>6.5in</Width><PageWidth>8.5in</PageWidth><PageHeight>11in</PageHeight>
  <LeftMargin>0in</LeftMargin><RightMargin>0in</RightMargin><TopMargin>0in</TopMargin><BottomMargin>0in</BottomMargin>
</Report>";
			var pdf = Export(new Export.Pdf.Page.PdfRenderingExtension(), new NameValueCollection(), out _, rdlx);

			var document = new EldeRaDocument();
			document.Load(new MemoryStream(pdf));
			var outline = document.Outlines.Single(o => o.Title == "Orders");
			Assert.Equal(720f, (float?)outline.Dest.GetType().GetProperty("PdfTop").GetValue(outline.Dest));
		}

		[Fact]
		public void XmlExportWritesAnEmptyAttributeWhenTheSettingsAskForIt()
		{
			const string rdlx = @"<?xml version=""1.0"" encoding=""utf-8""?>
<Report xmlns=""http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition"">
  <Body><ReportItems><Textbox Name=""Note""><Value>=""""</Value><Height>0.25in</Height><Width>2in</Width></Textbox></ReportItems><Height>1in</Height></Body>
  <Width>6.5in</Width>
</Report>";
			var xml = XDocument.Load(new MemoryStream(Export(new Export.Xml.Page.XmlRenderingExtension(),
				new NameValueCollection { { "OutputTextboxConstantValues", "True" }, { "WriteEmptyAttributes", "True" } }, out _, rdlx)));
			Assert.Equal("", (string)xml.Root.Attribute("Note"));
		}

		[Fact]
		public void MhtQuotedPrintableLineAfterALineBreakIsBrokenWithin76Characters()
		{
			// The MHT parts' quoted-printable encoder: a line after a hard line break is counted afresh and broken softly.
			var type = typeof(PageReport).Assembly.GetType("GrapeCity.QuaveRen.Core.Rendering.Charts.QuotedPrintableEncoder", true);
			var writer = new StringWriter();
			type.GetMethod("Encode").Invoke(null, new object[] { writer, Encoding.ASCII.GetBytes(new string('a', 74) + "\r\n" + new string('b', 100)) });

			var lines = writer.ToString().Split(new[] { "\r\n" }, System.StringSplitOptions.None);
			Assert.Equal(new string('a', 74), lines[0]);
			Assert.All(lines, line => Assert.True(line.Length <= 76, "line of " + line.Length + ": " + line));
		}

		[Fact]
		public void NonPaginatedImageExportFromTheSecondPageWritesThePagesFromThere()
		{
			using (var report = new PageReport(new StringReader(PageReportRunTests.Rdlx)))
			{
				report.ConfigurationProvider = new PageReportRunTests.HostConfiguration();
				report.ResourceLocator = new PageReportRunTests.MemoryLocator();
				var export = new Export.Image.Page.ImageRenderingExtension();
				Assert.Throws<System.ComponentModel.LicenseException>(() => report.Document.Render(export, new MemoryStreamProvider()));
				var run = (IReport)typeof(Document.PageDocument).GetMethod("GetRenderableReport", BindingFlags.NonPublic | BindingFlags.Instance,
					null, new[] { typeof(bool), typeof(bool) }, null).Invoke(report.Document, new object[] { false, false });
				var streams = new MemoryStreamProvider();
				export.Render(run, streams, new NameValueCollection { { "ImageType", "PNG" }, { "Pagination", "False" }, { "StartPage", "2" } });

				var page = Assert.Single(streams.GetSecondaryStreams());
				using (var image = new System.Drawing.Bitmap(page.OpenStream()))
					Assert.Equal(System.Drawing.Imaging.ImageFormat.Png, image.RawFormat);
			}
		}

		[Fact]
		public void PdfSettingsKeepCombinedPermissionsThroughTheirNameValueSettings()
		{
			var settings = new Export.Pdf.Page.PdfSettings();
			settings.SecurityInfo.Permissions = GrapeCity.QuaveRen.Export.Pdf.Settings.PdfPermissions.AllowPrint | GrapeCity.QuaveRen.Export.Pdf.Settings.PdfPermissions.AllowCopy;

			var copy = new Export.Pdf.Page.PdfSettings(((ISettings)settings).GetSettings());
			Assert.Equal(GrapeCity.QuaveRen.Export.Pdf.Settings.PdfPermissions.AllowPrint | GrapeCity.QuaveRen.Export.Pdf.Settings.PdfPermissions.AllowCopy, copy.SecurityInfo.Permissions);
		}
	}
}
