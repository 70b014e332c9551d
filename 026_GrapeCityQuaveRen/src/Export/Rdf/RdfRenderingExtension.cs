using System;
using System.Collections.Specialized;
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Core;
using GrapeCity.QuaveRen.Export.Rdf.Renderer;
using GrapeCity.QuaveRen.Export.Rdf.Tools;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.IO;
using GrapeCity.QuaveRen.Rendering.Components.ToC;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.ToC;
using Page = GrapeCity.QuaveRen.Document.Section.Page;

namespace GrapeCity.QuaveRen.Export.Rdf
{
	/// <summary>
	/// The RDF export of page reports as a rendering extension (PageDocument.Render, the viewers'
	/// export, DocumentExportExtension): lays the report out for <see cref="RdfTargetDevice"/>, draws
	/// each layout page through the RDF renderers onto a page of a section document, and saves that
	/// document into the primary stream, so it loads back with SectionDocument.Load. Written from its
	/// callers.
	/// </summary>
	public sealed class RdfRenderingExtension : IRenderingExtension
	{
		public void Render(IReport report, StreamProvider streams, NameValueCollection settings)
		{
			if (report == null) throw new ArgumentNullException(nameof(report));
			if (streams == null) throw new ArgumentNullException(nameof(streams));
			var rdfSettings = new Settings(settings);
			var fonts = report.GetService(typeof(IFontsFactory)) as IFontsFactory ?? FontsFactory.Instance;
			var metrics = new TextMetricsProvider(fonts);
			var layoutInfo = new LayoutInfo(report, Utils.GetTargetDevice(report, rdfSettings), metrics);
			var tree = ((ILayoutEngineFactory)report.GetService(typeof(ILayoutEngineFactory))).GetLayoutEngine().BuildLayout(layoutInfo);
			if (tree == null)
				throw new InvalidOperationException("Failed to generate layout tree for report.");
			var bookmarks = tree.MetadataDictionary != null ? new BookmarkService(tree.MetadataDictionary, report.StartPageNumber) : null;
			try
			{
				// The default line breaking, as the PDF export's settings give it (the report's configured
				// one comes through SettingsExtensions, whose default configuration can't start under Mono).
				using (var context = new RdfRenderContext(report, metrics, default(LineBreakingAlgorithm), settings))
				using (var document = new SectionDocument())
				{
					for (var i = 0; i < tree.PageCount; i++)
						document.Pages.Add(RenderPage(context, tree, tree[i], i, bookmarks));
					using (var output = streams.CreatePrimaryStream("application/rdf", ".rdf").OpenStream())
						document.Save(output);
				}
			}
			catch
			{
				streams.CleanUpOnError();
				throw;
			}
		}

		void IRenderingExtension.Render(IReport report, StreamProvider streams)
		{
			Render(report, streams, new NameValueCollection());
		}

		/// <summary>
		/// Draws the header, body and footer of one layout page (twips) onto a new document page
		/// (inches), then the texts queued as delayed on it, then the evaluation notice if the layout
		/// gives one.
		/// </summary>
		private static Page RenderPage(RdfRenderContext context, ILayoutTree tree, ILayoutPage layoutPage, int index, IBookmarkService bookmarks)
		{
			var page = new Page();
			page.Width = layoutPage.Width / 1440f;
			page.Height = layoutPage.Height / 1440f;
			var margins = context.PageMargins;
			page.Margins.Left = margins.Left;
			page.Margins.Top = margins.Top;
			page.Margins.Right = margins.Right;
			page.Margins.Bottom = margins.Bottom;
			context.Reset();
			page.BackColor = context.BackColor;
			page.ForeColor = context.ForeColor;
			foreach (var section in new[] { layoutPage.Header, layoutPage.BodyArea, layoutPage.Footer }.Where(s => s != null))
				RendererFactory.GetSectionRenderer().Render(context, section, page);

			foreach (var delayed in context.DelayTextList.Where(d => d.PageIndex == index).ToList())
			{
				RendererFactory.GetDelayedTextRenderer(delayed.TextBox, context.Target)
					.Render(context, delayed.Area, page, delayed.Bounds, delayed.TextBox, bookmarks);
				context.DelayTextList.Remove(delayed);
			}

			if (!string.IsNullOrEmpty(tree.EvaluationMessage))
			{
				var bounds = layoutPage.CalculateEvaluationBounds(true, context.Report.EvaluationPosition);
				page.ForeColor = Color.Red;
				page.Font = new Font("Arial", 9);
				page.DrawText(tree.EvaluationMessage, new RectangleF(bounds.X / 1440f, bounds.Y / 1440f, bounds.Width / 1440f, bounds.Height / 1440f));
			}
			return page;
		}
	}
}
