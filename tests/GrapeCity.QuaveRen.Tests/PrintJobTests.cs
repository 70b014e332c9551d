using System;
using System.Diagnostics;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.SectionReportModel;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using Xunit;

namespace GrapeCity.QuaveRen.Tests
{
	using DocumentFormat = GrapeCity.Viewer.Common.DocumentFormat;

	/// <summary>
	/// Print jobs on the machine's printer, a CUPS PDF printer (.ci/run sets it up as the default): each job lands as a
	/// PDF in ~/PDF, read back with pdftotext. Mono hands CUPS no job title (every job is "Untitled"), so a job's PDF is
	/// found by a text only it holds. With no printer the jobs fail as the code does, and the tests say why.
	/// </summary>
	public class PrintJobTests
	{
		private static readonly string Spool = Path.Combine(Environment.GetEnvironmentVariable("HOME") ?? "/root", "PDF");

		private static void RequirePrinter() =>
			Assert.True(new PrinterSettings().IsValid, "no printer is installed: .ci/run sets up the CUPS PDF printer (cupsd running, queue PDF the default)");

		private static string[] Printed() => Directory.Exists(Spool) ? Directory.GetFiles(Spool, "*.pdf") : new string[0];

		/// <summary>The pages' texts of the PDF, not among <paramref name="before"/>, that holds <paramref name="marker"/>.</summary>
		private static string[] PrintedPages(string[] before, string marker)
		{
			for (var i = 0; i < 120; i++)
			{
				foreach (var pdf in Printed().Except(before).Select(f => new FileInfo(f)))
					{
						var info = new ProcessStartInfo("pdftotext", "-layout \"" + pdf.FullName + "\" -") { UseShellExecute = false, RedirectStandardOutput = true };
						string text;
						using (var process = Process.Start(info))
							text = process.StandardOutput.ReadToEnd();
						if (text.Contains(marker))
							return text.Split('\f').Where((page, index) => index < text.Split('\f').Length - 1).ToArray();
					}
				Thread.Sleep(250);
			}
			throw new Xunit.Sdk.XunitException("no PDF holding '" + marker + "' appeared in " + Spool + " within 30 s");
		}

		/// <summary>The 3-page section report of SectionReportTests (60 rows), its page header titled with the marker; 6 in wide, so a page fits A4 and Letter.</summary>
		private static SectionDocument RunReport(string marker)
		{
			var report = SectionReportTests.MakeReport();
			report.PrintWidth = 6f;
			report.Sections.Cast<Section>().First(s => s.Type == SectionType.PageHeader).Controls.OfType<Label>().Single().Text = marker;
			report.DataSource = SectionReportTests.Orders(60);
			SectionReportTests.RunBehindLicenceCheck(report);
			Assert.Equal(3, report.Document.Pages.Count);
			return report.Document;
		}

		/// <summary>The rows a printed page holds.</summary>
		private static int[] Rows(string page) =>
			System.Text.RegularExpressions.Regex.Matches(page, @"Customer (\d+) ").Cast<System.Text.RegularExpressions.Match>().Select(m => int.Parse(m.Groups[1].Value)).ToArray();

		/// <summary>Three sheets, each its page's number and its run of rows, all 60 rows in order.</summary>
		private static void AssertPages(string[] pages)
		{
			Assert.Equal(3, pages.Length);
			for (var i = 0; i < 3; i++)
			{
				Assert.Contains("Page " + (i + 1) + " of 3", pages[i]);
				Assert.NotEmpty(Rows(pages[i]));
			}
			Assert.Equal(Enumerable.Range(0, 60), pages.SelectMany(Rows));
		}

		[Fact]
		public void SectionDocumentPrintsEachPageWithItsRows()
		{
			// PrintExtension.Print(SectionDocument): the document's own Printer, no dialogs, on this thread.
			RequirePrinter();
			var marker = "Section print " + Guid.NewGuid().ToString("N").Substring(0, 8);
			var document = RunReport(marker);
			var before = Printed();
			Assert.True(document.Print(false, false, false));

			AssertPages(PrintedPages(before, marker));
		}

		[Fact]
		public void ViewerPrintServicePrintsTheOpenDocumentAndAPageRange()
		{
			// The viewer's Print: its application context's IPrintService prints the viewer model's document (a saved
			// section document opened in the viewer's RDF report model) through the document's Printer.
			RequirePrinter();
			var marker = "Viewer print " + Guid.NewGuid().ToString("N").Substring(0, 8);
			var saved = new MemoryStream();
			RunReport(marker).Save(saved);
			saved.Position = 0;

			var viewerModel = new ViewerModel();
			var contextType = typeof(SectionDocument).Assembly.GetType("GrapeCity.QuaveRen.Viewer.Win.WindowsApplicationContext", true);
			var context = (IApplicationContext)contextType.GetMethod("CreateViewerContext").Invoke(null, new object[] { viewerModel });
			var report = context.CreateReport(DocumentFormat.Rdf);
			report.Load(new StreamDocumentLoader(saved, DocumentFormat.Rdf));
			viewerModel.Report = report;
			report.Run.Execute(null);
			for (var i = 0; i < 200 && (report.LoadState != LoadState.Completed || viewerModel.Document.PageCount != 3); i++)
				Thread.Sleep(25);
			var service = context.ServiceContainer.GetService<IPrintService>();

			var before = Printed();
			Assert.True(service.Print(viewerModel.Document, viewerModel.Report, context, false, false, false));
			var pages = PrintedPages(before, marker);
			AssertPages(pages);

			// The print dialog's page range, set on the document's printer: only page 2 prints.
			var printer = ((SectionDocument)viewerModel.Document.GetType().GetProperty("Document", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(viewerModel.Document)).Printer;
			printer.PrinterSettings.PrintRange = PrintRange.SomePages;
			printer.PrinterSettings.FromPage = 2;
			printer.PrinterSettings.ToPage = 2;
			before = Printed();
			Assert.True(service.Print(viewerModel.Document, viewerModel.Report, context, false, false, false));
			var range = Assert.Single(PrintedPages(before, marker));
			Assert.Contains("Page 2 of 3", range);
			Assert.Equal(Rows(pages[1]), Rows(range));
		}

		/// <summary>
		/// PageReportRunTests' report (a table over CSV grouped by customer, a page break after each group), a page for each of
		/// <paramref name="customers"/>. PrintExtension.Print(PageDocument) is refused unlicensed (the engine's Render); behind that
		/// check the print's next steps run: the page renderer lays the run out for paper, the RDLX document model holds the layout,
		/// beside the viewer's RdlReport.
		/// </summary>
		private static (DocumentModel model, ReportModelBase report) LayOutForPaper(string pageSize, string tag, params string[] customers)
		{
			var dir = Path.Combine(Path.GetTempPath(), "print-rdlx-" + tag);
			Directory.CreateDirectory(dir);
			File.WriteAllText(Path.Combine(dir, "orders.csv"), "Customer,Amount\r\n" + string.Concat(customers.Select(c => c + tag + ",10\r\n")));
			File.WriteAllText(Path.Combine(dir, "Orders.rdlx"), PageReportRunTests.Rdlx.Replace("<Width>6.5in</Width>", "<Width>6.5in</Width>" + pageSize));
			var pageReport = new PageReport(new FileInfo(Path.Combine(dir, "Orders.rdlx")));
			pageReport.ConfigurationProvider = new PageReportRunTests.HostConfiguration();
			var document = pageReport.Document;
			Assert.Throws<System.ComponentModel.LicenseException>(() => document.Print(false, false, false));

			var assembly = typeof(SectionDocument).Assembly;
			var rendererType = assembly.GetType("GrapeCity.QuaveRen.Viewer.Win.Rdlx.GraphicsRenderingExtension", true);
			var renderer = (Extensibility.Rendering.IRenderingExtension)Activator.CreateInstance(rendererType, true);
			var settings = new System.Collections.Specialized.NameValueCollection { { "Target", "Paper" }, { "ImageType", "EMF" },
				{ "ObtainLayoutOnly", "true" }, { "Interactivity", "true" }, { "PrintLayoutMode", "OneLogicalPageOnSinglePhysicalPage" }, { "Pagination", "on" } };
			var run = (Extensibility.Rendering.Components.IReport)typeof(PageDocument).GetMethod("GetRenderableReport", BindingFlags.NonPublic | BindingFlags.Instance,
				null, new[] { typeof(bool), typeof(bool) }, null).Invoke(document, new object[] { false, false });
			renderer.Render(run, new Rendering.IO.MemoryStreamProvider(), settings);
			var tree = (Extensibility.Layout.ILayoutTree)rendererType.GetProperty("LayoutTree").GetValue(renderer);
			var model = (DocumentModel)Activator.CreateInstance(assembly.GetType("GrapeCity.QuaveRen.Viewer.Win.Rdlx.RdlxDocumentModel", true), document, renderer);
			model.GetType().GetMethod("SetLayoutTree").Invoke(model, new object[] { tree });
			model.PageCount = model.TotalPageCount = tree.PageCount;
			Assert.Equal(customers.Distinct().Count(), tree.PageCount);
			var report = (ReportModelBase)Activator.CreateInstance(assembly.GetType("GrapeCity.QuaveRen.Viewer.Win.Rdlx.RdlReport", true), document, false);
			return (model, report);
		}

		private static string Tag() => new string(Guid.NewGuid().ToString("N").Select(c => (char)('a' + c % 16)).Take(8).ToArray());

		[Theory]
		[InlineData("<PageWidth>8.5in</PageWidth><PageHeight>11in</PageHeight>")]
		[InlineData("")] // no page size: the printer's paper is the page the renderer lays out (8.5 x 11 in), not the locale's A4
		public void PageReportPrintsOnePageForEachReportPage(string pageSize)
		{
			// The document's own print: PrintImpl prints the RDLX model on the document's Printer.
			RequirePrinter();
			var tag = Tag();
			var (model, report) = LayOutForPaper(pageSize, tag, "Alice", "Bob", "Bob");
			var adapter = Activator.CreateInstance(typeof(SectionDocument).Assembly.GetType("GrapeCity.QuaveRen.Viewer.Win.Printing.RdlxDocumentModelPrintAdapter", true), model, report);
			var print = typeof(SectionDocument).Assembly.GetType("GrapeCity.QuaveRen.Viewer.Win.Printing.PrintImpl", true).GetMethods(BindingFlags.Static | BindingFlags.NonPublic)
				.Single(m => m.Name == "Print" && m.GetParameters().Length == 7);

			var before = Printed();
			Assert.True((bool)print.Invoke(null, new[] { adapter, false, false, false, false, false, null }));
			var pages = PrintedPages(before, "Alice" + tag);
			// One sheet a report page, each with its group: the customer and its sum, then its lines (amount x 2).
			Assert.Equal(2, pages.Length);
			Assert.Matches("Alice" + tag + @" +10\s[\s\S]*Line +20\s", pages[0]);
			Assert.DoesNotContain("Bob" + tag, pages[0]);
			Assert.Matches("Bob" + tag + @" +20\s[\s\S]*Line +20\s+Line +20\s", pages[1]);
		}

		[Theory]
		[InlineData("<PageWidth>8.5in</PageWidth><PageHeight>11in</PageHeight>")]
		[InlineData("")]
		public void ViewerPrintServicePrintsAPageReportOnItsPageSize(string pageSize)
		{
			// The viewer's Print of an open page report: its IPrintService sets the report's paper (RdlReport's page settings) on
			// the printer, then prints. Under an A4 locale (the C library's "C"), a report with no page size is laid out at 8.5 x 11 in
			// all the same, and each page prints on one sheet.
			RequirePrinter();
			var paper = Environment.GetEnvironmentVariable("LC_PAPER");
			Environment.SetEnvironmentVariable("LC_PAPER", "C");
			try
			{
				var tag = Tag();
				var customers = new[] { "Alice", "Bob", "Carol" };
				var (model, report) = LayOutForPaper(pageSize, tag, customers);
				var contextType = typeof(SectionDocument).Assembly.GetType("GrapeCity.QuaveRen.Viewer.Win.WindowsApplicationContext", true);
				var context = (IApplicationContext)contextType.GetMethod("CreateViewerContext").Invoke(null, new object[] { new ViewerModel() });
				var service = context.ServiceContainer.GetService<IPrintService>();

				var before = Printed();
				var printing = System.Threading.Tasks.Task.Run(() => service.Print(model, report, context, false, false, false));
				Assert.True(printing.Wait(TimeSpan.FromSeconds(60)), "the print did not end within 60 s");
				Assert.True(printing.Result);
				var pages = PrintedPages(before, "Alice" + tag);
				Assert.Equal(3, pages.Length);
				for (var i = 0; i < 3; i++)
					Assert.Matches(customers[i] + tag + @" +10\s[\s\S]*Line +20\s", pages[i]);
			}
			finally
			{
				Environment.SetEnvironmentVariable("LC_PAPER", paper);
			}
		}

		[Fact]
		public void VirtualPrinterReadsBackThePaperKindSet()
		{
			// An empty printer name makes the printer virtual; the kind set is the one read and saved.
			using (var printer = new GrapeCity.QuaveRen.Extensibility.Printing.Printer { PrinterName = "" })
			{
				printer.PaperKind = PaperKind.A4;
				Assert.Equal(PaperKind.A4, printer.PaperKind);
			}
		}

		[Fact]
		public void CancelSetByThePrintPageHandlerStopsTheJob()
		{
			// The document's PrintPage handler cancels the job on its first page; the print controller keeps that cancel.
			RequirePrinter();
			var pages = 0;
			using (var document = new PrintDocument { PrintController = new GrapeCity.QuaveRen.Extensibility.Printing.ActiveReportPrintController() })
			{
				document.PrintPage += (sender, e) => { e.HasMorePages = ++pages < 3; e.Cancel = true; };
				document.Print();
			}
			Assert.Equal(1, pages);
		}
	}
}
