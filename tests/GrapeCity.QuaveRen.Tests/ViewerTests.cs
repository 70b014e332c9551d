using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Viewer.Win.Rendering;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model.Interactivity;
using GrapeCity.Viewer.Common.ViewModel;
using Xunit;
using Color = System.Drawing.Color;

namespace GrapeCity.QuaveRen.Tests
{
	// The Open XML package's root namespace DocumentFormat would be found first.
	using DocumentFormat = GrapeCity.Viewer.Common.DocumentFormat;

	/// <summary>
	/// The Windows viewer's document side: an RDF report model (the one the viewer's application
	/// context creates for a section document) loads a saved section document into the viewer
	/// model, which then shows its pages, moves its current page and draws a page through the
	/// renderer the document model names.
	/// </summary>
	public class ViewerTests
	{
		internal static MemoryStream SavedDocument(params string[] pageTexts)
		{
			var stream = new MemoryStream();
			using (var document = new SectionDocument("viewer"))
			{
				foreach (var text in pageTexts)
				{
					var page = new Page();
					page.Font = new Font(FontFamily.GenericSansSerif, 28f, FontStyle.Bold);
					page.DrawText(text, 1f, 1f, 5f, 1f);
					document.Pages.Add(page);
					page.AddBookmark(@"Pages\" + text, 1f); // one table-of-contents entry a page, under one heading
				}
				document.Save(stream);
			}
			stream.Position = 0;
			return stream;
		}

		/// <summary>
		/// What the viewer's application context does for an RDF document: a new report model of
		/// the Win viewer's RDF kind, fed to the viewer model.
		/// </summary>
		private static ReportModelBase RdfReport(ViewerModel viewerModel)
		{
			var type = typeof(SectionDocument).Assembly.GetType("GrapeCity.QuaveRen.Viewer.Win.Rdf.RdfDocumentReport", true);
			return (ReportModelBase)Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
				null, new object[] { new SynchronizationContext(), viewerModel }, null);
		}

		private static ViewerModel Open(Stream rdf)
		{
			var viewerModel = new ViewerModel();
			var report = RdfReport(viewerModel);
			report.Load(new StreamDocumentLoader(rdf, DocumentFormat.Rdf));
			viewerModel.Report = report;
			Assert.True(report.AutoRun);
			report.Run.Execute(null);
			// The report model posts the document to the viewer model through its synchronization
			// context.
			for (var i = 0; i < 200 && (report.LoadState != LoadState.Completed || viewerModel.Document.PageCount != 3); i++)
				Thread.Sleep(25);
			return viewerModel;
		}

		private static int DarkPixels(PageView pageView)
		{
			using (var bitmap = new Bitmap(850, 1100))
			{
				bitmap.SetResolution(100, 100);
				using (var graphics = Graphics.FromImage(bitmap))
				{
					graphics.Clear(Color.White);
					((IGraphicsRenderer)pageView).Render(graphics);
				}
				var dark = 0;
				for (var y = 100; y < 200; y++)
					for (var x = 100; x < 600; x++)
						if (bitmap.GetPixel(x, y).GetBrightness() < 0.5f)
							dark++;
				return dark;
			}
		}

		[Fact]
		public void ViewerModelShowsTheSectionDocumentsPagesAndDrawsThem()
		{
			// Drawing reads the desktop's font smoothing from the registry (see SectionPageTests).
			Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Control Panel\Desktop").Dispose();
			using (var rdf = SavedDocument("Page one", "Page two", "Page three"))
			{
				var viewerModel = Open(rdf);
				Assert.Equal(LoadState.Completed, viewerModel.Report.LoadState);
				Assert.Equal(3, viewerModel.Document.PageCount);
				Assert.Equal(0, viewerModel.CurrentPane.CurrentPageIndex);

				viewerModel.CurrentPane.CurrentPageIndex++;
				Assert.Equal(1, viewerModel.CurrentPane.CurrentPageIndex);

				var rendererType = viewerModel.Document.GetType().GetCustomAttributes(typeof(DocumentRendererAttribute), true)
					.OfType<DocumentRendererAttribute>().Single().RendererType;
				var renderer = ((IDocumentRendererFactory)Activator.CreateInstance(rendererType)).Create(null, viewerModel.Document);
				var current = renderer.RenderPage(viewerModel.CurrentPane.CurrentPageIndex.Value);
				Assert.Equal(8.5, current.Size.Width, 3);
				var second = DarkPixels(current);
				Assert.True(second > 200, "text of the second page");
				Assert.NotEqual(second, DarkPixels(renderer.RenderPage(2)));
			}
		}
			// The host's configuration (see PageReportRunTests): the default provider can't be used under Mono.
		private sealed class HostConfiguration : Configuration.IConfigurationProvider
		{
			public string Content => string.Empty;
		}

		/// <summary>
		/// What the Viewer's LoadDocument(PageDocument) does through its ViewerApi: the report model the
		/// viewer's application context creates for RDLX is given the document and run by the viewer model.
		/// </summary>
		private static ViewerModel Run(Document.PageDocument document)
		{
			var viewerModel = new ViewerModel();
			var contextType = typeof(SectionDocument).Assembly.GetType("GrapeCity.QuaveRen.Viewer.Win.WindowsApplicationContext", true);
			var context = contextType.GetMethod("CreateViewerContext").Invoke(null, new object[] { viewerModel });
			var report = (ReportModelBase)contextType.GetMethod("CreateReport").Invoke(context, new object[] { DocumentFormat.Rdlx });
			report.GetType().GetMethod("LoadFromReportRuntime").Invoke(report, new object[] { document, int.MaxValue });
			viewerModel.Report = report;
			report.Run.Execute(null);
			for (var i = 0; i < 400 && viewerModel.Errors.Count == 0 && report.LoadState != LoadState.Completed; i++)
				Thread.Sleep(25);
			return viewerModel;
		}

		[Fact]
		public void PageReportInTheViewerIsRefusedUnlicensed()
		{
			// A table over CSV data grouped by customer: unlicensed, the engine refuses its run, and the refusal
			// reaches the viewer model as its error (the viewer's error panel shows it); no page is shown.
			var dir = Path.Combine(Path.GetTempPath(), "viewer-rdlx-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			File.WriteAllText(Path.Combine(dir, "orders.csv"), "Customer,Amount\r\nAlice,10\r\nBob,25\r\nBob,5\r\n");
			var rdlx = Path.Combine(dir, "Orders.rdlx");
			File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "Orders.rdlx"), rdlx);

			using (var pageReport = new PageReport(new FileInfo(rdlx)))
			{
				pageReport.ConfigurationProvider = new HostConfiguration();
				var viewerModel = Run(pageReport.Document);
				var error = Assert.Single(viewerModel.Errors);
				Assert.IsType<System.ComponentModel.LicenseException>(error.Exception);
				Assert.True(viewerModel.Document == null || viewerModel.Document.PageCount == 0);
			}
		}
			[Fact]
		public void SectionReportLayoutInTheViewerIsRefusedUnlicensed()
		{
			// An .rpx layout opened in the viewer (its RPX report model, which the application context creates for
			// the format): the model loads the layout and runs the report; unlicensed the run is refused and the
			// refusal reaches the viewer model's errors.
			var layout = new StringWriter();
			using (var report = new SectionReport())
			using (var writer = System.Xml.XmlWriter.Create(layout))
				report.SaveLayout(writer);

			var viewerModel = new ViewerModel();
			var contextType = typeof(SectionDocument).Assembly.GetType("GrapeCity.QuaveRen.Viewer.Win.WindowsApplicationContext", true);
			var context = contextType.GetMethod("CreateViewerContext").Invoke(null, new object[] { viewerModel });
			var rpx = (ReportModelBase)contextType.GetMethod("CreateReport").Invoke(context, new object[] { DocumentFormat.Rpx });
			rpx.Load(new StreamDocumentLoader(new MemoryStream(System.Text.Encoding.Unicode.GetBytes(layout.ToString())), DocumentFormat.Rpx));
			viewerModel.Report = rpx;
			Assert.True(rpx.AutoRun);
			rpx.Run.Execute(null);
			for (var i = 0; i < 400 && viewerModel.Errors.Count == 0 && rpx.LoadState != LoadState.Completed; i++)
				Thread.Sleep(25);
			Assert.IsType<System.ComponentModel.LicenseException>(Assert.Single(viewerModel.Errors).Exception);
		}
			[Fact]
		public void FindDialogModelFindsTextOnTheDocumentsPagesAndWraps()
		{
			// The viewer's find dialog binds this model (Viewer: _findDialog.BindToModel(FindDialog)).
			using (var rdf = SavedDocument("Page one", "Page two", "Page three"))
			{
				var viewerModel = Open(rdf);
				var find = new FindDialogViewModel(viewerModel) { SearchString = "two" };
				Assert.True(find.FindNext.CanExecute(null));
				find.FindNext.Execute(null);
				Assert.Equal(1, viewerModel.Document.HighlightSearchResult.PageIndex);
				Assert.Equal(FindStatus.None, find.Status);

				find.FindNext.Execute(null);
				Assert.Equal(FindStatus.EndOfPages, find.Status);

				find.SearchString = "   ";
				Assert.False(find.FindNext.CanExecute(null));
			}
		}
			[Fact]
		public void TableOfContentsShowsTheDocumentsBookmarksAndGoesToTheirPages()
		{
			// The sidebar's TOC panel binds this model.
			using (var rdf = SavedDocument("Page one", "Page two", "Page three"))
			{
				var viewerModel = Open(rdf);
				var toc = new TocViewModel(viewerModel);
				// the report model extracts the bookmarks when its load finishes, on its synchronization context
				for (var i = 0; i < 200 && toc.Bookmarks.Nodes.Count == 0; i++)
					Thread.Sleep(25);
				var heading = Assert.Single(toc.Bookmarks.Nodes);
				Assert.Equal("Pages", heading.Bookmark.Name);
				Assert.Equal(new[] { "Page one", "Page two", "Page three" }, heading.Nodes.Select(n => n.Bookmark.Name));

				toc.SelectedNode = heading.Nodes[2];
				Assert.Equal(2, viewerModel.CurrentPane.CurrentPageIndex);
			}
		}
			private const string RegionRdlx = @"<?xml version=""1.0"" encoding=""utf-8""?>
<Report xmlns=""http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition"">
  <ReportParameters><ReportParameter Name=""Region""><DataType>String</DataType><Prompt>Region</Prompt></ReportParameter></ReportParameters>
  <Body><ReportItems><Textbox Name=""RegionBox""><Value>=Parameters!Region.Value</Value><Height>0.5in</Height><Width>3in</Width></Textbox></ReportItems><Height>1in</Height></Body>
  <Width>4in</Width>
</Report>";

		[Fact]
		public void ParametersPanelAsksForARequiredValueAndRefusesItEmpty()
		{
			// The sidebar's parameters panel binds this model; the report model asks for the parameter and doesn't
			// run before it has a value.
			using (var pageReport = new PageReport(new StringReader(RegionRdlx)))
			{
				pageReport.ConfigurationProvider = new HostConfiguration();
				var viewerModel = new ViewerModel();
				var contextType = typeof(SectionDocument).Assembly.GetType("GrapeCity.QuaveRen.Viewer.Win.WindowsApplicationContext", true);
				var context = contextType.GetMethod("CreateViewerContext").Invoke(null, new object[] { viewerModel });
				var report = (ReportModelBase)contextType.GetMethod("CreateReport").Invoke(context, new object[] { DocumentFormat.Rdlx });
				report.GetType().GetMethod("LoadFromReportRuntime").Invoke(report, new object[] { pageReport.Document, int.MaxValue });
				var panel = new ParametersViewModel(viewerModel); // made with the viewer, before a report is loaded
				viewerModel.Report = report;

				var region = Assert.Single(panel.Params);
				Assert.Equal("Region", region.Prompt);
				Assert.False(panel.IsValid);
				Assert.False(string.IsNullOrEmpty(region.ErrorText)); // a value is required
				Assert.False(panel.RefreshReport.CanExecute(null));

				region.StringValue = "";
				Assert.False(panel.IsValid);
				region.StringValue = "East";
				Assert.True(panel.IsValid);
				Assert.Equal("", region.ErrorText);
				Assert.True(panel.RefreshReport.CanExecute(null));
			}
		}
			// What the viewer hands the export dialog's entries (IExportViewer); its Render runs the page report as the
		// viewer does, from the step behind the engine's licence check (see PageReportRunTests).
		private sealed class ExportTarget : Viewer.Win.Internal.Export.IExportViewer
		{
			private readonly Document.PageDocument _document;
			public Exception Error;
			public ExportTarget(Document.PageDocument document) { _document = document; }
			public void Export(Export.IDocumentExportEx export, FileInfo file) => throw new NotSupportedException();
			public void Export(Export.IDocumentExportEx export, Stream stream) => throw new NotSupportedException();
			public void Render(Extensibility.Rendering.IRenderingExtension export, Extensibility.Rendering.IO.StreamProvider streamProvider, System.Collections.Specialized.NameValueCollection settings)
			{
				var run = (Extensibility.Rendering.Components.IReport)typeof(Document.PageDocument).GetMethod("GetRenderableReport", BindingFlags.NonPublic | BindingFlags.Instance,
					null, new[] { typeof(bool), typeof(bool) }, null).Invoke(_document, new object[] { false, false });
				export.Render(run, streamProvider, settings);
			}
			public SectionDocument Document => null;
			public bool CanExport => true;
			public System.Windows.Forms.IWin32Window Owner => null;
			public void HandleError(Exception exception) { Error = exception; }
		}

		[Fact]
		public void ExportDialogsImageEntryWritesThePagesAsImageFiles()
		{
			// The page image entry the viewer's export dialog lists (ExportForm: one PageExport a type).
			var exportType = typeof(SectionDocument).Assembly.GetType("GrapeCity.QuaveRen.Viewer.Win.Internal.Export.ExportType", true);
			var pageExportType = typeof(SectionDocument).Assembly.GetType("GrapeCity.QuaveRen.Viewer.Win.Internal.Export.PageExport", true);
			var image = Activator.CreateInstance(pageExportType, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
				new object[] { Enum.Parse(exportType, "Image"), false }, null);
			Assert.True((bool)pageExportType.GetProperty("Enabled").GetValue(image));
			var pdf = Activator.CreateInstance(pageExportType, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
				new object[] { Enum.Parse(exportType, "Pdf"), false }, null);
			Assert.True((bool)pageExportType.GetProperty("Enabled").GetValue(pdf)); // the page PDF export (118) is built too

			var dir = Path.Combine(Path.GetTempPath(), "viewer-export-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			using (var pageReport = new PageReport(new StringReader(RegionRdlx.Replace("=Parameters!Region.Value", "Exported"))))
			{
				pageReport.ConfigurationProvider = new HostConfiguration();
				var target = new ExportTarget(pageReport.Document);
				pageExportType.GetMethod("DoExport").Invoke(image, new object[] { target, Path.Combine(dir, "orders" + pageExportType.GetProperty("Extension").GetValue(image)) });
				Assert.Null(target.Error);
			}
			Assert.NotEmpty(Directory.GetFiles(dir, "orders*"));
		}

		[Fact]
		public void ExportDialogIsCreatedWithTheBuiltExportsForEachKindOfReport()
		{
			// The dialog keeps one list a kind of report (section, page CPL, page FPL) of its enabled entries.
			using (var form = new Viewer.Win.Internal.Export.ExportForm(false))
			{
				string[] Entries(string list) => ((Array)typeof(Viewer.Win.Internal.Export.ExportForm).GetField(list, BindingFlags.Instance | BindingFlags.NonPublic)
					.GetValue(form)).Cast<object>().Select(e => e.GetType().Name + ":" + e.GetType().GetProperty("ExportType").GetValue(e)).ToArray();
				Assert.Contains("SectionExport:Image", Entries("_sectionExports")); // the section TIFF export, over the RDF export for reports
				Assert.Contains("SectionExport:Pdf", Entries("_sectionExports")); // the section PDF export
				Assert.Contains("PageExport:Pdf", Entries("_cplExports"));
				Assert.Contains("SectionExport:Image", Entries("_cplExports"));
				Assert.Contains("PageExport:Image", Entries("_fplExports"));
			}
		}
			/// <summary>
		/// The viewer's view model over its application context, as the Viewer makes them, loading a saved document
		/// through its Load command (what the Viewer's LoadDocument runs).
		/// </summary>
		private static ViewerViewModel Load(Stream rdf)
		{
			var viewerModel = new ViewerModel();
			var contextType = typeof(SectionDocument).Assembly.GetType("GrapeCity.QuaveRen.Viewer.Win.WindowsApplicationContext", true);
			var context = (IApplicationContext)contextType.GetMethod("CreateViewerContext").Invoke(null, new object[] { viewerModel });
			var viewer = new ViewerViewModel(context, viewerModel);
			viewer.Load.Execute(new StreamDocumentLoader(rdf, DocumentFormat.Rdf));
			for (var i = 0; i < 200 && (viewerModel.Report.LoadState != LoadState.Completed || viewerModel.Document.PageCount != 3); i++)
				Thread.Sleep(25);
			return viewer;
		}

		/// <summary>
		/// A fake of the report server's REST API on 127.0.0.1, answering what the viewer's remote load asks for:
		/// the token check, the user, the report found by name (a section report), its parameters (none) and
		/// its render job, which gives the saved document. Each request's method and path are kept.
		/// </summary>
		private static System.Net.HttpListener FakeReportServer(byte[] rdf, System.Collections.Generic.List<string> requests, out string url)
		{
			var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
			probe.Start();
			url = "http://127.0.0.1:" + ((System.Net.IPEndPoint)probe.LocalEndpoint).Port + "/";
			probe.Stop();
			var listener = new System.Net.HttpListener();
			listener.Prefixes.Add(url);
			listener.Start();
			new Thread(() =>
			{
				while (listener.IsListening)
				{
					System.Net.HttpListenerContext call;
					try { call = listener.GetContext(); } catch (Exception) { return; }
					var path = call.Request.Url.AbsolutePath;
					lock (requests) requests.Add(call.Request.HttpMethod + " " + path + (call.Request.Headers["AuthToken"] == "token" ? "" : " (no token)"));
					var body = path == "/api/reports/r1/jobs/render" ? rdf : System.Text.Encoding.UTF8.GetBytes(
						path == "/api/accounts/check" ? "{\"Valid\":true}"
						: path == "/api/user" ? "{\"Name\":\"viewer\",\"Roles\":[]}"
						: path == "/api/reports" ? "[{\"_id\":\"r1\",\"Name\":\"Invoices\",\"Type\":\"SectionReport\",\"_version\":1,\"$metadata\":{\"Modified\":\"2024-01-01T00:00:00Z\",\"ModifiedBy\":\"viewer\"}}]"
						: "[]");
					call.Response.Headers.Add("X-ARS-Version", typeof(SectionDocument).Assembly.GetName().Version.ToString());
					call.Response.ContentType = body == rdf ? "application/octet-stream" : "application/json";
					call.Response.OutputStream.Write(body, 0, body.Length);
					call.Response.Close();
				}
			}) { IsBackground = true }.Start();
			return listener;
		}

		[Fact]
		public void RemoteReportLoadsFromTheReportServerIntoTheViewer()
		{
			// The WPF viewer's LoadDocument(RemoteReportDescriptor) hands the report to its ViewerApi: the loader
			// finds the report by name, makes the section report model, reads its parameters, and the view model
			// runs it, which renders on the server and shows the document it sends.
			var requests = new System.Collections.Generic.List<string>();
			using (var rdf = SavedDocument("Page one", "Page two", "Page three"))
			using (var server = FakeReportServer(rdf.ToArray(), requests, out var url))
			{
				var viewerModel = new ViewerModel();
				var contextType = typeof(SectionDocument).Assembly.GetType("GrapeCity.QuaveRen.Viewer.Win.WindowsApplicationContext", true);
				var context = (IApplicationContext)contextType.GetMethod("CreateViewerContext").Invoke(null, new object[] { viewerModel });
				var api = Activator.CreateInstance(typeof(SectionDocument).Assembly.GetType("GrapeCity.QuaveRen.Viewer.Win.Internal.ViewerApi", true),
					new object[] { viewerModel, new ViewerViewModel(context, viewerModel), context, (Action)(() => { }) });
				var load = api.GetType().GetMethod("LoadDocument", new[] { typeof(ArsClient.RemoteReportDescriptor) });
				load.Invoke(api, new object[] { new ArsClient.RemoteReportDescriptor { ReportServerUrl = url, AuthToken = "token", ReportName = "Invoices" } });
				for (var i = 0; i < 200 && (viewerModel.Report.LoadState != LoadState.Completed || viewerModel.Document.PageCount != 3); i++)
					Thread.Sleep(25);

				Assert.Empty(viewerModel.Errors);
				Assert.Equal(3, viewerModel.Document.PageCount);
				Assert.Contains("GET /api/reports", requests);
				Assert.Contains("GET /api/reports/r1/parameters", requests);
				Assert.Equal("POST /api/reports/r1/jobs/render", requests.Last());

				// A remote report with neither id, name nor data is refused once connected, before any report is asked for.
				var refused = Assert.Throws<TargetInvocationException>(() => load.Invoke(api, new object[] { new ArsClient.RemoteReportDescriptor { ReportServerUrl = url, AuthToken = "token" } }));
				Assert.Equal("ReportHasNoRequiredProperties", refused.InnerException.Message);
				Assert.Equal("POST /api/reports/r1/jobs/render", requests.Last(r => r.Contains("/api/reports")));
			}
		}

		[Fact]
		public void ToolbarPagesThroughTheDocumentAndZooms()
		{
			// The viewer's toolbars bind this model; its Load command is what the Viewer's LoadDocument runs.
			using (var rdf = SavedDocument("Page one", "Page two", "Page three"))
			{
				var toolbar = Load(rdf).Toolbar;
				Assert.Equal("1/3", toolbar.CurrentPageAndCount);
				Assert.False(toolbar.GoPreviousPage.CanExecute(null));

				toolbar.GoNextPage.Execute(null);
				Assert.Equal("2/3", toolbar.CurrentPageAndCount);
				toolbar.GoLastPage.Execute(null);
				Assert.Equal("3/3", toolbar.CurrentPageAndCount);
				Assert.False(toolbar.GoNextPage.CanExecute(null));
				toolbar.GoPreviousPage.Execute(null);
				Assert.Equal("2/3", toolbar.CurrentPageAndCount);
				toolbar.CurrentPageAndCount = "1";
				Assert.Equal("1/3", toolbar.CurrentPageAndCount);
				toolbar.CurrentPageAndCount = "9"; // out of range: the page stays
				Assert.Equal("1/3", toolbar.CurrentPageAndCount);

				toolbar.ZoomValue = "150%";
				Assert.Equal(1.5, toolbar.ZoomDoubleValue, 3);
				toolbar.ZoomIn.Execute(null);
				Assert.True(toolbar.ZoomDoubleValue > 1.5);
			}
		}
			[Fact]
		public void ThumbnailsSidebarShowsAPageEachAndGoesToThePickedPage()
		{
			using (var rdf = SavedDocument("Page one", "Page two", "Page three"))
			{
				var viewer = Load(rdf);
				var thumbnails = viewer.Sidebar.ThumbnailsPane;
				for (var i = 0; i < 200 && thumbnails.Pages.Count != 3; i++)
					Thread.Sleep(25);
				Assert.Equal(3, thumbnails.Pages.Count);
				Assert.NotNull(thumbnails.Pages[2].View);

				thumbnails.CurrentPageIndex = 2;
				Assert.Equal("3/3", viewer.Toolbar.CurrentPageAndCount);
				var zoom = thumbnails.ZoomValue;
				thumbnails.ZoomIn.Execute(null);
				Assert.True(thumbnails.ZoomValue > zoom);
			}
		}

		// The table of PageReportRunTests with its detail rows hidden until the group's customer box is toggled, and a sum box
		// that drills through to Lines.rdlx with the customer as its parameter.
		private static readonly string InteractiveRdlx = PageReportRunTests.Rdlx
			.Replace("<Details><TableRows><TableRow>", "<Details><TableRows><TableRow><Visibility><Hidden>true</Hidden><ToggleItem>CustomerBox</ToggleItem></Visibility>")
			.Replace("<Textbox Name=\"SumBox\">", "<Textbox Name=\"SumBox\"><Action><Drillthrough><ReportName>Lines</ReportName><Parameters><Parameter Name=\"Customer\"><Value>=Fields!Customer.Value</Value></Parameter></Parameters></Drillthrough></Action>");

		private sealed class ErrorList : IErrorHandler
		{
			public readonly System.Collections.Generic.List<object> Errors = new System.Collections.Generic.List<object>();
			public void HandleError(Exception exception) => Errors.Add(exception);
			public void HandleError(ErrorInfo error) => Errors.Add(error);
		}

		/// <summary>
		/// What the viewer's RDLX report model does on a run (RdlReport.LoadImpl), from the step behind the engine's licence
		/// check: its page renderer lays the report out on screen with interactivity and the document model shows that tree.
		/// </summary>
		internal static IInteractiveDocument ShowOnScreen(Document.PageDocument document)
		{
			var assembly = typeof(SectionDocument).Assembly;
			var rendererType = assembly.GetType("GrapeCity.QuaveRen.Viewer.Win.Rdlx.GraphicsRenderingExtension", true);
			var renderer = (Extensibility.Rendering.IRenderingExtension)Activator.CreateInstance(rendererType, true);
			var settings = new System.Collections.Specialized.NameValueCollection { ["Target"] = "Screen", ["Interactivity"] = "true", ["Pagination"] = "true" };
			Assert.Throws<System.ComponentModel.LicenseException>(() => document.Render(renderer, new Rendering.IO.MemoryStreamProvider(), settings));
			var run = (Extensibility.Rendering.Components.IReport)typeof(Document.PageDocument).GetMethod("GetRenderableReport", BindingFlags.NonPublic | BindingFlags.Instance,
				null, new[] { typeof(bool), typeof(bool) }, null).Invoke(document, new object[] { false, false });
			renderer.Render(run, new Rendering.IO.MemoryStreamProvider(), settings);
			var modelType = assembly.GetType("GrapeCity.QuaveRen.Viewer.Win.Rdlx.RdlxDocumentModel", true);
			var model = Activator.CreateInstance(modelType, document, renderer);
			modelType.GetMethod("SetLayoutTree").Invoke(model, new[] { rendererType.GetProperty("LayoutTree").GetValue(renderer) });
			return (IInteractiveDocument)model;
		}

		// Where the viewer's mouse behaviour finds an interactive area of the first page (the toggle image or an action).
		private static HitTestInfoBase Find(IInteractiveDocument document, string areaId)
		{
			for (var y = 0f; y < 3f; y += 0.02f)
				for (var x = 0f; x < 6f; x += 0.02f)
				{
					var hit = document.HitTest(0, x, y);
					var ddr = hit.GetType().GetProperty("DdrHitTestInfo")?.GetValue(hit);
					if (hit.AcceptsEvents && (string)ddr.GetType().GetProperty("InteractiveAreaId").GetValue(ddr) == areaId)
						return hit;
				}
			throw new Xunit.Sdk.XunitException("no " + areaId + " area on the first page");
		}

		// The detail lines shown on the first page of the document model's layout tree.
		private static int Lines(IInteractiveDocument document) =>
			Count(((Extensibility.Layout.ILayoutTree)document.GetType().GetProperty("LayoutTree").GetValue(document))[0].BodyArea);

		private static int Count(Extensibility.Layout.ILayoutArea area) =>
			(area.ContentRange?.Owner is Extensibility.Rendering.Components.ITextBox box && box.Name == "LineBox" ? 1 : 0) + area.Children.Sum(Count);

		[Fact]
		public void ToggleShowsTheHiddenDetailsAndDrillThroughOpensTheTargetReportWithItsParameter()
		{
			var dir = Path.Combine(Path.GetTempPath(), "viewer-toggle-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			File.WriteAllText(Path.Combine(dir, "orders.csv"), "Customer,Amount\r\nAlice,10\r\nBob,25\r\nBob,5\r\n");
			File.WriteAllText(Path.Combine(dir, "Orders.rdlx"), InteractiveRdlx);
			File.WriteAllText(Path.Combine(dir, "Lines.rdlx"), RegionRdlx.Replace("Region", "Customer"));
			using (var pageReport = new PageReport(new FileInfo(Path.Combine(dir, "Orders.rdlx"))))
			{
				pageReport.ConfigurationProvider = new HostConfiguration();
				var errors = new ErrorList();
				var shown = ShowOnScreen(pageReport.Document);
				Assert.Equal(0, Lines(shown));

				// toggle: the layout changes, and the viewer runs the report again (DocumentBehavior.OnMouseUp)
				Assert.Equal(ChangeType.Relayout, shown.ProcessOnClick(Find(shown, ".toggle"), errors).ChangeType);
				Assert.Equal(1, Lines(ShowOnScreen(pageReport.Document)));

				// drill-through: a new report model for Lines.rdlx, its parameter taken from the clicked group
				var drill = shown.ProcessOnClick(Find(shown, ".action"), errors);
				Assert.Empty(errors.Errors);
				var target = Assert.IsType<DrillthroughAction>(drill.Action).TargetReport;
				var targetDocument = (Document.PageDocument)target.GetType().GetProperty("Document", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
				Assert.Equal("Alice", targetDocument.Parameters["Customer"].CurrentValue);

				// a drill-through target that doesn't exist: the error handler is told, and the click does nothing
				File.Delete(Path.Combine(dir, "Lines.rdlx"));
				Assert.Equal(ChangeResult.Empty, shown.ProcessOnClick(Find(shown, ".action"), errors));
				Assert.IsType<FileNotFoundException>(Assert.IsType<Exception>(Assert.Single(errors.Errors)).InnerException);
			}
		}

		/// <summary>An RPX report model closed before any report was loaded into it.</summary>
		[Fact]
		public void RpxReportDisposesBeforeAnyLoad()
		{
			var type = typeof(SectionDocument).Assembly.GetType("GrapeCity.QuaveRen.Viewer.Win.Rpx.RpxReport", true);
			var report = (ReportModelBase)Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
				null, new object[] { new SynchronizationContext(), new ViewerModel() }, null);
			report.Dispose();
		}

		/// <summary>The page setup dialog gets the watermark font's family name from the print options.</summary>
		[Fact]
		public void WatermarkFontFamilyReachesPageSetupByName()
		{
			var type = typeof(SectionDocument).Assembly.GetType("GrapeCity.QuaveRen.Viewer.Win.Printing.PrintOptionsExtension", true);
			var watermark = new Extensibility.Printing.WatermarkOptions { Title = "Draft", Font = new Font(FontFamily.GenericSansSerif, 36f) };
			var model = new GrapeCity.Viewer.Common.Model.PageSetup.WatermarkSettingsModel();
			type.GetMethod("LoadTo", new[] { watermark.GetType(), model.GetType() }).Invoke(null, new object[] { watermark, model });
			Assert.Equal(FontFamily.GenericSansSerif.Name, model.FontFamily);
		}

		/// <summary>A report server parameter cleared by its parent's change while select-all was on takes the server's next values.</summary>
		[Fact]
		public void ArsParameterRefreshesAfterResetDuringSelectAll()
		{
			var type = typeof(SectionDocument).Assembly.GetType("GrapeCity.QuaveRen.Viewer.Win.Ars.ArsReportParameter", true);
			Func<string, ArsClient.ArsParameterInfo> info = v => new ArsClient.ArsParameterInfo { Name = "p", DataType = "String", State = "HasValidValue", MultiValue = true,
				AvailableValues = new[] { new ArsClient.ArsParameterInfoValue { Value = "a" }, new ArsClient.ArsParameterInfoValue { Value = "b" } },
				Values = new[] { new ArsClient.ArsParameterValue { Value = v } } };
			var parameter = (IReportParameter)Activator.CreateInstance(type, info("SelectAll"));
			type.GetMethod("ResetValues", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(parameter, null);
			type.GetMethod("Refresh").Invoke(parameter, new object[] { info("a") });
			Assert.Equal("a", parameter.Values.Single().Value);
		}

		/// <summary>The viewer's application context posts to the context of the thread that made it, even when a worker thread reads it first.</summary>
		[Fact]
		public void ApplicationContextKeepsTheCreatingThreadsContext()
		{
			var ui = new SynchronizationContext();
			var previous = SynchronizationContext.Current;
			SynchronizationContext.SetSynchronizationContext(ui);
			IApplicationContext context;
			try
			{
				var type = typeof(SectionDocument).Assembly.GetType("GrapeCity.QuaveRen.Viewer.Win.WindowsApplicationContext", true);
				context = (IApplicationContext)Activator.CreateInstance(type, new ViewerModel(), null);
			}
			finally { SynchronizationContext.SetSynchronizationContext(previous); }
			Assert.Same(ui, System.Threading.Tasks.Task.Run(() => context.Context).Result);
		}

		/// <summary>A parameters panel made when its report is already loaded runs that report.</summary>
		[Fact]
		public void ParametersPanelMadeAfterTheReportRunsIt()
		{
			using (var pageReport = new PageReport(new StringReader(RegionRdlx)))
			{
				pageReport.ConfigurationProvider = new HostConfiguration();
				var viewerModel = new ViewerModel();
				var contextType = typeof(SectionDocument).Assembly.GetType("GrapeCity.QuaveRen.Viewer.Win.WindowsApplicationContext", true);
				var context = contextType.GetMethod("CreateViewerContext").Invoke(null, new object[] { viewerModel });
				var report = (ReportModelBase)contextType.GetMethod("CreateReport").Invoke(context, new object[] { DocumentFormat.Rdlx });
				report.GetType().GetMethod("LoadFromReportRuntime").Invoke(report, new object[] { pageReport.Document, int.MaxValue });
				viewerModel.Report = report;
				var panel = new ParametersViewModel(viewerModel);

				Assert.Single(panel.Params).StringValue = "East";
				Assert.True(panel.RefreshReport.CanExecute(null));
			}
		}
	}
}
