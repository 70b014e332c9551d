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
		private static MemoryStream SavedDocument(params string[] pageTexts)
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
	}
}
