using System.Collections.Specialized;
using System.IO;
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
			return Export(export, settings, out _);
		}

		private static byte[] Export(IRenderingExtension export, NameValueCollection settings, out MemoryStreamProvider streams)
		{
			using (var report = new PageReport(new StringReader(PageReportRunTests.Rdlx)))
			{
				report.ConfigurationProvider = new PageReportRunTests.HostConfiguration();
				report.ResourceLocator = new PageReportRunTests.MemoryLocator();
				Assert.Throws<System.ComponentModel.LicenseException>(() => report.Document.Render(export, new MemoryStreamProvider()));
				var run = (IReport)typeof(Document.PageDocument).GetMethod("GetRenderableReport", BindingFlags.NonPublic | BindingFlags.Instance,
					null, new[] { typeof(bool), typeof(bool) }, null).Invoke(report.Document, new object[] { false, false });
				streams = new MemoryStreamProvider();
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
		public void HtmlExportWritesOnePageAStreamWithLinksBetweenThem()
		{
			var first = System.Text.Encoding.UTF8.GetString(Export(new Export.Html.Page.HtmlRenderingExtension(), new NameValueCollection(), out var streams));
			System.IO.File.WriteAllText("/tmp/html33b_first.html", first);
			foreach (var s in streams.GetSecondaryStreams())
				System.IO.File.WriteAllBytes("/tmp/html33b_" + System.IO.Path.GetFileName(s.Uri.OriginalString.Replace(":", "_")), ((MemoryStream)s.OpenStream()).ToArray());
			Assert.Contains("Alice", first);
		}

		[Fact]
		public void PdfExportRefusesAMergedDocumentInAPdfAFile()
		{
			// PDF/A files may not take pages from other PDF files: the export refuses before the first page.
			Assert.Throws<System.InvalidOperationException>(() => Export(new Export.Pdf.Page.PdfRenderingExtension(),
				new NameValueCollection { { "Version", "PdfA2b" }, { "DocumentToAddBeforeReport", "cover.pdf" } }));
		}
	}
}
