/*
 * Turns a report into HTML through one of two paths. Classic mode lays out the whole report into a
 * layout tree, then writes every page in the chosen range through a single HtmlPage. Streaming
 * mode lays out pages lazily and writes each one to its own stream as it is produced. After the
 * pages, streaming mode writes deferred per-page content as JSON, then a JSON table of contents,
 * then calls the completion callback. Both paths share the same HtmlRenderContext setup and the
 * same per-page writers (RenderHtmlPage, or RenderEmailPage in mail message mode). Search reuses
 * the layout and context setup but writes search results instead of pages.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Core.Export.Html.Page.Styling;
using GrapeCity.QuaveRen.Core.Export.Html.Page.Renderers;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components.ToC;
using GrapeCity.QuaveRen.Rendering.Export;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.QuaveRen.Core.Rendering.Charts;
using GrapeCity.QuaveRen.Export.Excel.Page;

namespace GrapeCity.QuaveRen.Core.Export.Html.Page
{
	/// <summary>
	/// Exports a report into HTML format.
	/// </summary>
	public class HtmlRendering
	{
		/// <summary>
		/// Measures text for layout and is passed on to every HtmlRenderContext this class creates.
		/// </summary>
		private readonly ITextMetricsProvider _metricsProvider;
		/// <summary>
		/// Supplies area renderers; the render context looks them up per layout area through
		/// GetRenderer.
		/// </summary>
		private readonly IRenderersFactory _renderersFactory;
		/// <summary>
		/// Optional link provider, null by default; it is also used to build the linked table of
		/// contents in streaming mode.
		/// </summary>
		private readonly ILinkProvider _linkProvider;

		/// <summary>
		/// Occurs when specified pages of report are rendered in asynchronous streaming mode.
		/// </summary>
		public event EventHandler<PageRenderedEventArgs> PageRendered;

		/// <summary>
		/// Specify new instance of <see cref="GrapeCity.QuaveRen.Extensibility.Layout.LayoutNotificationCallback"/> here if you want to track layout and extract progress info.
		/// </summary>
		public LayoutNotificationCallback Callback { get; set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="T:HtmlRendering" /> class.
		/// </summary>
		/// <param name="metricsProvider">Text metrics provider.</param>
		/// <param name="renderersFactory">Renderers factory.</param>
		/// <param name="linkProvider">Links provider.</param>
		public HtmlRendering(ITextMetricsProvider metricsProvider, IRenderersFactory renderersFactory, ILinkProvider linkProvider = null)
		{
			this._metricsProvider = metricsProvider;
			this._renderersFactory = renderersFactory;
			this._linkProvider = linkProvider;
		}

		/// <summary>
		/// When true, pages become tables with unpositioned rows, the head and page metadata
		/// comments are skipped, and streaming mode is never used.
		/// </summary>
		private readonly bool _isMailMessageMode;
		/// <summary>
		/// Chains to the public constructor without a link provider, so mail message mode always
		/// runs with a null link provider.
		/// </summary>
		internal HtmlRendering(ITextMetricsProvider metricsProvider, IRenderersFactory renderersFactory, bool isMailMessageMode) : this(metricsProvider, renderersFactory)
		{
			this._isMailMessageMode = isMailMessageMode;
		}

		/// <summary>
		/// Searches text in a report.
		/// </summary>
		/// <exception cref="ArgumentNullException"><paramref name="report"/> is a null reference (Nothing in Visual Basic).</exception>
		/// <exception cref="ArgumentNullException"><paramref name="getStream"/> is a null reference (Nothing in Visual Basic).</exception>
		/// <param name="report">The report to be searched.</param>
		/// <param name="getStream">Returns streams where the output will be sent.</param>
		/// <param name="settings">HTML settings.</param>
		/// <param name="searchSettings">Search settings.</param>
		/// <param name="layoutTree"></param>
		public void Search(IReport report, Func<HtmlStreamInfo, HtmlStream> getStream, HtmlSettings settings, SearchSettings searchSettings, ILayoutTree layoutTree = null)
		{
			if (report == null)
			{
				throw new ArgumentNullException(nameof(report));
			}
			if (getStream == null)
			{
				throw new ArgumentNullException(nameof(getStream));
			}
			if (settings == null)
			{
				throw new ArgumentNullException(nameof(settings));
			}

			// A caller can pass an existing layout tree to avoid laying the report out again;
			// otherwise one is built with the user Callback for progress.
			if(layoutTree == null)
				layoutTree = GenerateLayoutTree(report, settings, _metricsProvider, _isMailMessageMode, Callback);

			using (var context = new HtmlRenderContext(getStream, _metricsProvider, _renderersFactory, settings, _linkProvider, _isMailMessageMode))
			{
				// All search output goes to a single page context numbered 1, through its page
				// writer.
				using (var pageContext = context.CreatePage(1, true))
				{
					SearchEngine.FindString(layoutTree, searchSettings, pageContext.PageWriter);
					pageContext.ClosePageWriter();
				}
			}
		}

		///<summary><para>Renders the specified report and exports its pages into streaming mode. Returns streams where the output will be sent.</para></summary>
		///<param name="report">The report to be exported.</param>
		///<param name="getStream">Returns streams where the output will be sent.</param>
		///<param name="settings">HTML render settings.</param>
		public void Render(IReport report, Func<HtmlStreamInfo, HtmlStream> getStream, HtmlSettings settings)
		{
			Render(report, getStream, settings, CancellationToken.None);
		}

		///<summary><para>Renders the specified report and exports its pages into streaming mode. Returns streams where the output will be sent.</para></summary>
		///<param name="report">The report to be exported.</param>
		///<param name="getStream">Returns streams where the output will be sent.</param>
		///<param name="settings">HTML render settings.</param>
		///<param name="cancel">The token to cancel rendering procedure.</param>
		public void Render(IReport report, Func<HtmlStreamInfo, HtmlStream> getStream, HtmlSettings settings, CancellationToken cancel)
		{
			Render(report, getStream, settings, cancel, null);
		}
		/// <summary><para>Renders the specified report and exports its pages into streaming mode. Returns streams where the output will be sent.</para></summary>
		/// <param name="report">The report to be exported.</param>
		/// <param name="getStream">Returns streams where the output will be sent.</param>
		/// <param name="settings">HTML render settings.</param>
		/// <param name="cancel">The token to cancel rendering procedure.</param>
		/// <param name="progress"></param>
		/// <exception cref="ArgumentNullException"><paramref name="report"/> is a null reference (Nothing in Visual Basic).</exception>
		/// <exception cref="ArgumentNullException"><paramref name="getStream"/> is a null reference (Nothing in Visual Basic).</exception>
		public void Render(IReport report, Func<HtmlStreamInfo, HtmlStream> getStream, HtmlSettings settings, CancellationToken cancel, IProgress<ProgressInfo> progress)
		{
			if (report == null)
			{
				throw new ArgumentNullException(nameof(report));
			}
			if (getStream == null)
			{
				throw new ArgumentNullException(nameof(getStream));
			}
			// Streaming needs non-null settings with streaming enabled and must not be in mail
			// mode. The progress argument is not passed to that path; there, progress is reported
			// only through Callback and PageRendered.
			if (settings != null && settings.PreviewSettings.StreamingEnabled && !_isMailMessageMode)
			{
				RenderInStreamingMode(report, getStream, settings, cancel);
				return;
			}

			// The layout engine calls this after each layout step. LastPage is zero-based, so 1 is
			// added for the reported page count. Returning false stops the layout, either on
			// cancellation or when the user Callback returns false. A null Callback counts as
			// true.
			LayoutNotificationCallback callback = state =>
			{
				progress?.Report(new ProgressInfo(state.LastPage + 1, state.IsLastInDocument));
				return !cancel.IsCancellationRequested && (Callback?.Invoke(state) ?? true);
			};

			// The tree is disposed once classic rendering has written every page.
			using (ILayoutTree layoutTree = GenerateLayoutTree(report, settings, _metricsProvider, _isMailMessageMode, callback))
			{
				RenderInClassicMode(report, getStream, settings, layoutTree);
			}
		}

		private void RenderInClassicMode(IReport report, Func<HtmlStreamInfo, HtmlStream> getStream, HtmlSettings settings, ILayoutTree layoutTree)
		{
			using (var context = new HtmlRenderContext(getStream, _metricsProvider, _renderersFactory, settings, _linkProvider, _isMailMessageMode))
			{
				var metadataDictionary = layoutTree.MetadataDictionary;
				// The bookmark service is installed before any page is rendered, so links and the
				// table of contents can resolve against the full layout metadata.
				context.SetBookmarkService(new BookmarkService(metadataDictionary, report.StartPageNumber));
				context.ApplyMetadata(metadataDictionary);

				// Classic mode writes every page in range into one page context, created as page 1
				// and marked as the last page.
				using (var pageContext = context.CreatePage(1, true))
				{
					pageContext.EvaluationBanner.Position = report.EvaluationPosition;
					pageContext.EvaluationBanner.Text = layoutTree.EvaluationMessage;

					// Passing false makes PageRange stop at EndPage instead of enumerating the
					// remaining pages.
					RenderImpl(report, layoutTree.MetadataDictionary, PageRange(context.HtmlSettings, layoutTree.Pages, false), pageContext);
					pageContext.ClosePrimaryStream();
				}
			}
		}

		private ILayoutTree GenerateLayoutTree(
			IReport report, 
			HtmlSettings settings, 
			ITextMetricsProvider metricsProvider, 
			bool isMailMessageMode, 
			LayoutNotificationCallback callback = null)
		{
			// The target device carries page sizing and mode from the settings, and the layout
			// engine is looked up from the report's own services.
			ITargetDevice targetDevice = CreateTargetDevice(report, settings, isMailMessageMode);
			var layoutInfo = new LayoutInfo(report, targetDevice, metricsProvider, callback);
			return GetLayoutEngine(report).BuildLayout(layoutInfo);
		}

		public void RenderInStreamingMode(IReport report, Func<HtmlStreamInfo, HtmlStream> getStream, HtmlSettings settings, Action<IMetadataDictionary> onComplete = null)
		{
			RenderInStreamingMode(report, getStream, settings, CancellationToken.None, onComplete);
		}

		public void RenderInStreamingMode(IReport report, Func<HtmlStreamInfo, HtmlStream> getStream, HtmlSettings settings, CancellationToken cancel, Action<IMetadataDictionary> onComplete = null)
		{
			// Mail mode is passed as false, since Render never sends mail message mode down this
			// path.
			ITargetDevice targetDevice = CreateTargetDevice(report, settings, false);

			var layoutInfo = new LayoutInfo(report, targetDevice, _metricsProvider, Callback);
			// BuildReportLayout returns a layout whose pages are enumerated lazily, unlike the
			// finished tree used in classic mode.
			IReportLayout layout = GetLayoutEngine(report).BuildReportLayout(layoutInfo);

			if (settings.StyleStream)
			{
				throw new Exception("setting StyleStream not supported for stream mode.");
			}

			using (layout)
			using (var context = new HtmlRenderContext(getStream, _metricsProvider, _renderersFactory, settings, _linkProvider, _isMailMessageMode))
			{
				// PreviewPages caps how many pages the layout produces; GetLayoutPages then
				// applies StartPage and EndPage on top of that cap.
				int layoutLimit = context.HtmlSettings.PreviewSettings.PreviewPages;
				foreach (ILayoutPage page in GetLayoutPages(report, context.HtmlSettings, layout.PagesLimited(layoutLimit), cancel, true))
				{
					// Cancellation ends the method at once, so deferred content, the table of
					// contents and onComplete are all skipped.
					if (cancel.IsCancellationRequested)
					{
						return;
					}

					// The zero-based index (PageNumber - 1) matches the LastPage convention that
					// the classic-mode callback receives from the layout engine.
					Callback?.Invoke(new LayoutState(null, targetDevice, page.PageNumber - 1, page.IsLastInDocument));

					// The metadata is applied again before every page, not once before the loop.
					context.ApplyMetadata(layout.MetadataDictionary);

					// Each streamed page gets its own page context and output stream, keyed by its
					// page number and last-page flag.
					using (var pageContext = context.CreatePage(page.PageNumber, page.IsLastInDocument))
					{
						pageContext.EvaluationBanner.Position = report.EvaluationPosition;
						pageContext.EvaluationBanner.Text = layout.EvaluationMessage;

						// Only extended layouts supply a banner colour and font; an empty colour
						// or a null font keeps the banner's existing value.
						if (layout is IReportLayoutExt layoutExt)
						{
							if(!layoutExt.EvaluationMessageColor.IsEmpty)
								pageContext.EvaluationBanner.Color = layoutExt.EvaluationMessageColor;
							if(layoutExt.EvaluationMessageFont != null)
								pageContext.EvaluationBanner.Font = layoutExt.EvaluationMessageFont;
						}

						// RenderImpl receives a one-element array, so it writes one complete
						// document per page.
						RenderImpl(report, layout.MetadataDictionary, new[] { page }, pageContext);

						pageContext.ClosePrimaryStream();
					}

					PageRendered?.Invoke(this, new PageRenderedEventArgs(page.PageNumber, page.IsLastInDocument));
				}

				// The bookmark service is created only after all pages are rendered, so deferred
				// content and the table of contents see the metadata for every page.
				var bookmarkService = new BookmarkService(layout.MetadataDictionary, report.StartPageNumber);
				context.SetBookmarkService(bookmarkService);

				// Renderers collected deferred areas by page number while the pages were written;
				// pages with no entries produce no PageDef stream.
				foreach (var pageDef in context.DeferredContents.Content)
				{
					if (cancel.IsCancellationRequested)
					{
						return;
					}

					if (pageDef.Value.Count > 0)
						RenderDef(context, getStream, pageDef.Key, pageDef.Value);
				}

				var tocRoot = TocExtensions.GetLinkedTocTree(bookmarkService, _linkProvider);
				
				// A leaf root has no entries, so no ".toc" stream is requested in that case.
				if (tocRoot != null && !tocRoot.IsLeaf)
				{
					// The table of contents is serialized with System.Text.Json directly into the
					// stream returned for ".toc", and both are disposed afterwards.
					using (Stream stream = getStream(new HtmlStreamInfo(".toc", "application/json")).Stream)
					using (var writer = new System.Text.Json.Utf8JsonWriter(stream))
					{
						System.Text.Json.JsonSerializer.Serialize(writer, tocRoot);
					}
				}

				if (onComplete == null)
					return;

				onComplete?.Invoke(layout.MetadataDictionary);
			}
		}

		private static ITargetDevice CreateTargetDevice(IReport report, HtmlSettings settings, bool isMailMessageMode)
		{
			var targetDevice = new HtmlTargetDevice(settings);
			// Paginated layout is requested only when settings are non-null and Mode is Paginated;
			// null settings give a non-paginated device.
			targetDevice.SetPageInfo(report, settings != null && settings.Mode == RenderMode.Paginated, settings, isMailMessageMode);
			return targetDevice;
		}

		private static ILayoutEngine GetLayoutEngine(IReport report)
		{
			// The direct cast throws InvalidCastException if the report does not implement
			// IServiceProvider; a missing factory raises InvalidOperationException.
			var layoutEngineFactory = ((IServiceProvider)report).GetService(typeof(ILayoutEngineFactory)) as ILayoutEngineFactory;
			if (layoutEngineFactory == null)
			{
				throw new InvalidOperationException("No required ILayoutEngineFactory service!");
			}
			return layoutEngineFactory.GetLayoutEngine();
		}

		private IEnumerable<ILayoutPage> GetLayoutPages(
			IReport report,
			HtmlSettings htmlSettings,
			IEnumerable<ILayoutPage> pages,
			CancellationToken cancel,
			bool forceToTheEnd = true)
		{
			// Without delayed styles, pages are forced ahead in the background while earlier
			// pages render. With delayed styles, every page in range is laid out
			// first and collected into a list before any is rendered.
			if (!report.HasDelayedStyle())
				return PageRange(htmlSettings, pages, forceToTheEnd).ForceInBackground(cancel);

			var items = PageRange(htmlSettings, pages, forceToTheEnd).WithCancellation(cancel).ToList();
			return items;
		}

		private void RenderDef(HtmlRenderContext context, Func<HtmlStreamInfo, HtmlStream> getStream, int pageNumber, Dictionary<string, Tuple<ILayoutArea, RenderInfo>> deferredContent)
		{
			// One JSON stream per page, named "PageDef_" plus the page number; page 4 gives
			// "PageDef_4".
			HtmlStream deferredDefStream = getStream(new HtmlStreamInfo("PageDef_" + pageNumber, "application/json"));
			List<string> pageDefs = new List<string>();
			StringBuilder builder = new StringBuilder();

			foreach (KeyValuePair<string, Tuple<ILayoutArea, RenderInfo>> entry in deferredContent)
			{
				// A new render context is made for each entry, but all of them write into the one
				// shared builder, which is cleared after every entry.
				var writer = new PageRenderContext(context, deferredDefStream.Uri, pageNumber, builder);
				var renderer = context.GetRenderer(entry.Value.Item1);
				// Hidden items are rendered with NoRenderVisibility; visible ones are rendered
				// with AsJsonString. The flags stored when the area was deferred are kept in both
				// cases.
				if (entry.Value.Item1.ReportItem.Hidden)
				{
					renderer.RenderArea(
						writer,
						entry.Value.Item1,
						new RenderInfo(
							RenderOptions.NoRenderVisibility | entry.Value.Item2.Flags,
							entry.Value.Item2.Attributes));
				}
				else
				{
					renderer.RenderArea(
						writer,
						entry.Value.Item1,
						new RenderInfo(
							RenderOptions.AsJsonString | entry.Value.Item2.Flags,
							entry.Value.Item2.Attributes));
				}				

				// Each entry becomes a key and a JS-encoded string, so keys "a" and "b" give a
				// body of the form "a":"…","b":"…".
				pageDefs.Add($"\"{entry.Key}\":{builder.ToString().EncodeJsString()}");
				builder.Clear();
			}

			System.IO.StreamWriter outputStreamWriter = new StreamWriter(deferredDefStream.Stream);
			// The entries are wrapped in braces to make one JSON object; an empty dictionary would
			// give "{}", but the caller skips empty pages.
			outputStreamWriter.Write("{");
			outputStreamWriter.Write("{0}", string.Join(",", pageDefs));
			outputStreamWriter.Write("}");
			outputStreamWriter.Flush();
			outputStreamWriter.Close();
		}

		private IEnumerable<ILayoutPage> PageRange(HtmlSettings htmlSettings, IEnumerable<ILayoutPage> pages, bool forceToTheEnd = true)
		{
			// StartPage and EndPage are one-based against a zero-based index. With StartPage 3 and
			// EndPage 5, indexes 0 and 1 are skipped and 2 to 4 are yielded. An EndPage below
			// StartPage is raised to StartPage, so 5 and 2 yield only page 5. EndPage 0, or null
			// settings, means no upper bound.
			var start = htmlSettings?.StartPage ?? 0;
			var end = (htmlSettings?.EndPage ?? 0) > 0 ? Math.Max(htmlSettings.StartPage, htmlSettings.EndPage) : 0;
			var index = -1;

			foreach (ILayoutPage page in pages)
			{
				index++;

				if (start > 0 && index < start - 1)
				{
					continue;
				}

				if (end > 0 && index > end - 1)
				{
					// With forceToTheEnd, pages past the end are still enumerated, and so still
					// laid out, but not yielded; without it, enumeration stops at the first page
					// past the end.
					if (!forceToTheEnd)
						break;

					continue;
				}

				yield return page;
			}
		}

		private void RenderImpl(IReport report, IMetadataDictionary metadataRoot, IEnumerable<ILayoutPage> pages, HtmlPage pageContext)
		{
			// A running sum of page heights; each evaluation banner is shifted down by it because
			// all pages are stacked in one document.
			float trackedHeight = 0;

			pageContext.FinishPage();
			// The head goes first only when styles are written to a separate style stream, which
			// is not done for MHT output or mail mode.
			bool emitStyles = pageContext.MainContext.HtmlSettings != null &&
				pageContext.MainContext.HtmlSettings.StyleStream &&
				!pageContext.MainContext.HtmlSettings.MhtOutput &&
				!_isMailMessageMode;
			if (emitStyles)
			{
				HtmlPageWriter.WriteHead(report, metadataRoot, pageContext);
			}

			HtmlPageWriter.WriteBodyStart(metadataRoot, pageContext);

			foreach (ILayoutPage page in pages)
			{
				if (_isMailMessageMode)
				{
					RenderEmailPage(page, pageContext.MainContext.EmailPageRenderer, pageContext);
				}
				else
				{
					RenderHtmlPage(page, pageContext, ref trackedHeight);
				}
			}

			// Without a separate style stream, the head is written only after every page has gone
			// through the renderers. Mail mode writes no head at all.
			if (!emitStyles && !_isMailMessageMode)
			{
				HtmlPageWriter.WriteHead(report, metadataRoot, pageContext);
			}

			HtmlPageWriter.WriteBodyEnd(pageContext);

			pageContext.FinishPageDocument();
			// The style stream is filled after the page document is finished, with the table of
			// contents styles added last.
			if (emitStyles)
			{
				pageContext.MainContext.StyleManager.WriteStyles(report, pageContext.MainContext.StyleWriter, pageContext);
				pageContext.MainContext.StyleWriter.WriteRawContent(TableOfContentsRenderer.GetTocStyles());
				pageContext.MainContext.CloseStyleWriter();
			}

			pageContext.ClosePageWriter();
		}

		private void RenderEmailPage(ILayoutPage page, AreaRendererBase pageSectionRenderer, HtmlPage pageContext)
		{
			// Zero cell padding and spacing keep the rows of the mail table flush with each other.
			var attributes = new System.Collections.Specialized.NameValueCollection();
			attributes.Add("cellpadding", "0");
			attributes.Add("cellspacing", "0");

			// In mail mode the page is a table, and header, body and footer each become one row
			// rendered without positioning.
			pageContext.WritePageContainer("table", page.Width.GetTranslatedLength(pageContext.MainContext.Units), page.Height.GetTranslatedLength(pageContext.MainContext.Units), attributes);

			if (page.Header != null)
			{
				pageContext.BodyWriter.StartElement("tr");
				pageSectionRenderer.RenderArea(pageContext, page.Header, new RenderInfo(RenderOptions.NoPositioning));
				pageContext.BodyWriter.EndElement();
			}

			if (page.BodyArea != null)
			{
				pageContext.BodyWriter.StartElement("tr");
				pageSectionRenderer.RenderArea(pageContext, page.BodyArea, new RenderInfo(RenderOptions.NoPositioning));
				pageContext.BodyWriter.EndElement();
			}

			if (page.Footer != null)
			{
				pageContext.BodyWriter.StartElement("tr");
				pageSectionRenderer.RenderArea(pageContext, page.Footer, new RenderInfo(RenderOptions.NoPositioning));
				pageContext.BodyWriter.EndElement();
			}

			// This closes the table opened by WritePageContainer.
			pageContext.BodyWriter.EndElement();

			if (!string.IsNullOrEmpty(pageContext.EvaluationBanner.Text))
			{
				var bounds = page.CalculateEvaluationBounds(false, pageContext.EvaluationBanner.Position);
				// The banner is placed from the page's own bounds without any running height
				// offset, unlike the HTML path.
				HtmlPageWriter.WriteEvaluationBanner(bounds.Left, bounds.Top, bounds.Width, pageContext, true);
			}
		}

		private void RenderHtmlPage(ILayoutPage page, HtmlPage pageContext, ref float trackedHeight)
		{
			// Comparing the deferred count for this page before and after rendering shows whether
			// this page added delayed content, which is reported in the metadata comment.
			int numDefBefore = pageContext.MainContext.DeferredContents.Count(pageContext.PageNumber);

			// render page here
			HtmlSettings settings = pageContext.MainContext.HtmlSettings;

			//get dimensions for each section
			var tocHeader = page.Header;
			var tocPageBody = page.BodyArea;
			var tocFooter = page.Footer;

			float headerHeight = tocHeader?.Height ?? 0;

			float footerHeight = tocFooter?.Height ?? 0;
			// The border sizes of child grids are added to the body size and the container size,
			// so borders do not shrink the content area.
			GridSizing.GridSize tplBorderSizes = GridSizing.MeasureChildGrids(tocPageBody);

			//Html page div
			var divAttributes = new System.Collections.Specialized.NameValueCollection()
			{
				{ "id", $"{settings.StylePrefix ?? ""}_page_{page.PageNumber}" },
				{ "frozen", pageContext.MainContext.HtmlSettings?.PreviewSettings?.FrozenEnabled.ToString() ?? bool.FalseString }
			};

			// Paginated pages use the full page size. Other modes size the container to the body
			// plus grid border space plus header and footer heights.
			if (settings.Mode == RenderMode.Paginated)
			{
				if (settings.IncludePageMargins)
				{
					(float top, float right, float bottom, float left) margins = GetMargins(page);

					float pageAreaWidth = page.Width - margins.left - margins.right;
					float pageAreaHeight = page.Height - margins.top - margins.bottom;
					// With page margins, an extra flex wrapper div is opened here; it is closed
					// after EndBodyContainer further down.
					pageContext.BodyWriter.StartElement("div");
					pageContext.BodyWriter.AddAttribute("style", "display:flex;");

					pageContext.WritePageWithMargins("div", pageAreaWidth.GetTranslatedLength(pageContext.MainContext.Units), pageAreaHeight.GetTranslatedLength(pageContext.MainContext.Units),
						  margins.top.GetTranslatedLength(pageContext.MainContext.Units), margins.left.GetTranslatedLength(pageContext.MainContext.Units), margins.bottom.GetTranslatedLength(pageContext.MainContext.Units), margins.right.GetTranslatedLength(pageContext.MainContext.Units), divAttributes);
				}
				else
				{
					pageContext.WritePageContainer("div", page.Width.GetTranslatedLength(pageContext.MainContext.Units), page.Height.GetTranslatedLength(pageContext.MainContext.Units), divAttributes);
				}
			}
			else
			{
				pageContext.WritePageContainer("div", (page.Width + tplBorderSizes.HorizontalSpace).GetTranslatedLength(pageContext.MainContext.Units), (tocPageBody.Height + tplBorderSizes.VerticalSpace + headerHeight + footerHeight).GetTranslatedLength(pageContext.MainContext.Units), divAttributes);
			}

			if (tocHeader != null)
			{
				// WriteStyledBox returns whether it opened an element. Children are written and
				// the element is closed only then.
				if (pageContext.WriteStyledBox(tocHeader, headerHeight, tocHeader.Width, tocHeader.GetStyle(), _isMailMessageMode))
				{
					if (!ProcessILayoutArea(tocHeader.Children, pageContext))
					{
						// A single space keeps the section element non-empty when none of its
						// children are rendered.
						pageContext.BodyWriter.WriteRawContent(" ");
					}

					pageContext.EndBodyElement();
				}
			}

			//page body
			if (tocPageBody != null)
			{
				float pageBodyWidth = tocPageBody.Width + tplBorderSizes.HorizontalSpace;
				float pageBodyHeight = tocPageBody.Height + tplBorderSizes.VerticalSpace;
				var attribs = page.BodyArea.GetStyle();

				if (pageContext.WriteStyledBox(tocPageBody, pageBodyHeight, pageBodyWidth, attribs, _isMailMessageMode))
				{
					if (!ProcessILayoutArea(tocPageBody.Children, pageContext))
					{
						pageContext.BodyWriter.WriteRawContent(" ");
					}

					pageContext.EndBodyElement();
				}
			}

			//footer
			if (tocFooter != null)
			{
				if (pageContext.WriteStyledBox(tocFooter, footerHeight, tocFooter.Width, tocFooter.GetStyle(), _isMailMessageMode))
				{
					if (!ProcessILayoutArea(tocFooter.Children, pageContext))
					{
						pageContext.BodyWriter.WriteRawContent(" ");
					}

					pageContext.EndBodyElement();
				}
			}

			int numDefAfter = pageContext.MainContext.DeferredContents.Count(pageContext.PageNumber);
			bool hasDelayedContent = numDefAfter > numDefBefore;

			// The page size plus border space is divided by 20 and rounded; a width of 12240 with
			// no border space gives 612.
			var widthInTwips = (int)Math.Round((page.Width + tplBorderSizes.HorizontalSpace) / 20);
			var heightInTwips = (int)Math.Round((page.Height + tplBorderSizes.VerticalSpace) / 20);

			string streamPageMetadata = "@ar.page.metadata { " +
				$"pageindex: {pageContext.PageNumber - 1}, " +
				$"width:\"{widthInTwips}pt\", " +
				$"height:\"{heightInTwips}pt\", " +
				$"backgroundColor:\"{CssValueConverter.Color(page.BodyArea.GetStyle().BackgroundColor)}\", " +
				$"delayedContent: {((hasDelayedContent) ? "true" : "false")} }}";

			// The page metadata comment is left out in mail mode and in MHT output.
			if (!_isMailMessageMode && settings != null && !settings.MhtOutput)
			{
				pageContext.BodyWriter.WriteComment(streamPageMetadata);
			}

			pageContext.EndBodyContainer();

			// This closes the flex wrapper opened for paginated output with margins.
			if (settings.Mode == RenderMode.Paginated && settings.IncludePageMargins)
			{
				pageContext.BodyWriter.EndElement();
			}

			if (!string.IsNullOrEmpty(pageContext.EvaluationBanner.Text))
			{
				var bounds = page.CalculateEvaluationBounds(false, pageContext.EvaluationBanner.Position);
				HtmlPageWriter.WriteEvaluationBanner(bounds.Left, bounds.Top + trackedHeight, bounds.Width, pageContext, false);
			}
			// Added after the banner, so the first page's banner has no offset and the second is
			// shifted by the first page's height.
			trackedHeight += page.Height;
		}

		private (float top, float right, float bottom, float left) GetMargins(ILayoutPage page)
		{
			// Each margin is the gap between the page edge and its content. Top is the header top,
			// or the body top when there is no header. With Width 800, body Left 50 and body Width
			// 700, right is 50. With Height 1000 and a footer at Top 900 with Height 60, bottom is
			// 40.
			float top = (page.Header ?? page.BodyArea).Top;
			float left = page.BodyArea.Left;
			float right = page.Width - page.BodyArea.Width - page.BodyArea.Left;
			float bottom = page.Height - (page.Footer != null ? page.Footer.Top + page.Footer.Height : page.BodyArea.Height + page.BodyArea.Top);
			return (top, right, bottom, left);
		}

		private bool ProcessILayoutArea(System.Collections.IEnumerable children, HtmlPage pageContext)
		{
			// Null children count as nothing rendered, so the caller writes its placeholder space.
			if (children == null)
			{
				return false;
			}

			bool processed = false;
			// Overflow placeholders are dropped before ordering. Areas are drawn in ascending
			// ZIndex, with a missing report item treated as 0, and areas with equal ZIndex keep
			// their original order.
			var tocLayoutAreas = children.Cast<ILayoutArea>().Where(x => !HtmlStyleHelper.IsOverflowPlaceholder(x));
			foreach (var tocArea in tocLayoutAreas.OrderBy(x => x.ReportItem == null ? 0 : x.ReportItem.ZIndex))
			{
				if (HtmlStyleHelper.IsHidden(tocArea))
				{
					continue;
				}

				var renderer = pageContext.MainContext.GetRenderer(tocArea);
				if (renderer != null)
				{
					// Only areas that have a renderer count toward the result; hidden areas and
					// areas without a renderer are skipped.
					renderer.RenderArea(pageContext, tocArea, RenderInfo.Empty);
					processed = true;
				}
			}

			return processed;
		}
	}
}
