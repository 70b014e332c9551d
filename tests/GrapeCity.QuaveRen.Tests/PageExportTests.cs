using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Reflection;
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
			using (var report = new PageReport(new StringReader(PageReportRunTests.Rdlx)))
			{
				report.ConfigurationProvider = new PageReportRunTests.HostConfiguration();
				report.ResourceLocator = new PageReportRunTests.MemoryLocator();
				Assert.Throws<System.ComponentModel.LicenseException>(() => report.Document.Render(export, new MemoryStreamProvider()));
				var run = (IReport)typeof(Document.PageDocument).GetMethod("GetRenderableReport", BindingFlags.NonPublic | BindingFlags.Instance,
					null, new[] { typeof(bool), typeof(bool) }, null).Invoke(report.Document, new object[] { false, false });
				var streams = new MemoryStreamProvider();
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
		public void PdfExportRefusesAMergedDocumentInAPdfAFile()
		{
			// PDF/A files may not take pages from other PDF files: the export refuses before the first page.
			Assert.Throws<System.InvalidOperationException>(() => Export(new Export.Pdf.Page.PdfRenderingExtension(),
				new NameValueCollection { { "Version", "PdfA2b" }, { "DocumentToAddBeforeReport", "cover.pdf" } }));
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
	}
}
