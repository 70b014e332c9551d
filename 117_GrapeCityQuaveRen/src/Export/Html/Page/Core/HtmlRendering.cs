/*
 * Turns a report into HTML by building a layout tree through the report's layout engine service
 * and writing its pages through an HtmlContext and per-page HtmlPageContext objects. Classic
 * rendering lays out the whole report first, then writes the selected page range into one page
 * context, followed by styles and the deferred-content section. Streaming rendering gives each
 * page its own page context as pages are produced and raises PageRendered after each one. It then
 * writes each page's deferred content as a separate JSON stream. Mail message mode, set only by
 * the internal constructor, keeps Render on the classic path and writes pages as tables instead of
 * divs.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using GrapeCity.QuaveRen.Core.Export.Html.Page.Internal;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Export.Html.Page.Core.Renderers;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Utility;
using GrapeCity.QuaveRen.Extensions;
using GrapeCity.QuaveRen.Rendering.Components.ToC;
using GrapeCity.QuaveRen.Rendering.Resources;
using GrapeCity.QuaveRen.Rendering.Tools;

namespace GrapeCity.QuaveRen.Export.Html.Page.Core
{
	/// <summary>
	/// Renders reports to HTML.
	/// </summary>
	public class HtmlRendering
	{
		/// <summary>
		/// Set only by the internal constructor. When true, pages become tables, RenderImpl writes
		/// no styles, page metadata comments are skipped and Render never streams.
		/// </summary>
		private readonly bool _isMailMessageMode;

		private readonly ITextMetricsProvider _metricsProvider;
		private readonly IRenderersFactory _renderersFactory;
		private readonly ILinkProvider _linkProvider;

		/// <summary>
		/// Event raised when a page is rendered. This event will be raised only for streaming mode. 
		/// </summary>
		public event EventHandler<PageRenderedEventArgs> PageRendered;

		/// <summary>
		/// Layout notification callback
		/// </summary>
		public LayoutNotificationCallback Callback { get; set; }


		/// <summary>
		/// Initializes a new instance of the <see cref="HtmlRendering"/> class.
		/// </summary>
		/// <param name="metricsProvider"><see cref="ITextMetricsProvider"/> instance supplied by the AR Host</param>
		/// <param name="renderersFactory"><see cref="IRenderersFactory"/> instance supplied by the AR Host</param>
		/// <param name="linkProvider">Link provider</param>
		public HtmlRendering(ITextMetricsProvider metricsProvider, IRenderersFactory renderersFactory, ILinkProvider linkProvider = null)
		{
			_metricsProvider = metricsProvider;
			_renderersFactory = renderersFactory;
			_linkProvider = linkProvider;
		}

		/// <summary>
		/// Chains to the public constructor with no link provider, so mail-mode rendering always
		/// has a null link provider.
		/// </summary>
		internal HtmlRendering(ITextMetricsProvider metricsProvider, IRenderersFactory renderersFactory, bool isMailMessageMode)
			: this(metricsProvider, renderersFactory, null)
		{
			_isMailMessageMode = isMailMessageMode;
		}

		/// <summary>
		/// Infra method for search functionality. Do not use directly.
		/// </summary>
		/// <param name="report">Report to render.</param>
		/// <param name="getStream">Stream factory.</param>
		/// <param name="settings">Settings.</param>
		/// <param name="searchSettings">Search settings.</param>
		/// <param name="layoutTree">Optional ILayoutTree to use instead of generating a new one.</param>
		public void Search(IReport report, Func<HtmlStreamInfo, HtmlStream> getStream, HtmlSettings settings, SearchSettings searchSettings, ILayoutTree layoutTree = null)
		{
			if (report == null)
				throw new ArgumentNullException("report");

			if (getStream == null)
				throw new ArgumentNullException("getStream");

			if (settings == null)
				throw new ArgumentNullException("settings");

			// A supplied tree is used as is; a tree is only built here when none is passed.
			if (layoutTree == null)
				layoutTree = GenerateLayoutTree(report, settings, _metricsProvider, _isMailMessageMode, Callback);

			using (var context = new HtmlContext(getStream, _metricsProvider, _renderersFactory, settings, _linkProvider, _isMailMessageMode))
			using (var pageContext = context.CreatePageContext(1, true))
			{
				// Search results are written into the writer of a page context numbered 1, and
				// that writer is then closed. No pages are rendered.
				LayoutTreeSearch.FindString(layoutTree, searchSettings, pageContext.PageWriter);
				pageContext.ClosePageWriter();
			}
		}

		/// <summary>
		/// Renders the report.
		/// </summary>
		/// <param name="report">Report to render.</param>
		/// <param name="getStream">Stream factory.</param>
		/// <param name="settings">Settings.</param>
		public void Render(IReport report, Func<HtmlStreamInfo, HtmlStream> getStream, HtmlSettings settings)
		{
			// Delegates with CancellationToken.None, so the overload below passes Callback to
			// layout unwrapped.
			Render(report, getStream, settings, CancellationToken.None);
		}

		/// <summary>
		/// Renders the report.
		/// </summary>
		/// <param name="report">Report to render.</param>
		/// <param name="getStream">Stream factory.</param>
		/// <param name="settings">Settings.</param>
		/// <param name="cancel"><see cref="CancellationToken"/> to cancel rendering.</param>
		public void Render(IReport report, Func<HtmlStreamInfo, HtmlStream> getStream, HtmlSettings settings, CancellationToken cancel)
		{
			if (report == null)
				throw new ArgumentNullException("report");

			if (getStream == null)
				throw new ArgumentNullException("getStream");

			// Streaming is chosen only when settings exist, enable streaming and mail mode is off.
			// Null settings fall through to classic rendering.
			if (settings != null && settings.PreviewSettings.StreamingEnabled && !_isMailMessageMode)
			{
				RenderInStreamingMode(report, getStream, settings, cancel);
				return;
			}

			var wrapperCallback = Callback;
			// With no real token, the user's Callback is passed unchanged. Otherwise the wrapper
			// returns false, which stops layout, once cancellation is requested. The wrapper reads
			// Callback at call time, and a null Callback counts as continue because null != false
			// is true.
			if (cancel != CancellationToken.None)
			{
				wrapperCallback = state =>
				{
					return (!cancel.IsCancellationRequested && Callback?.Invoke(state) != false);
				};
			}

			// The tree built here is owned by this call and is disposed after classic rendering
			// finishes.
			using (var layoutTree = GenerateLayoutTree(report, settings, _metricsProvider, _isMailMessageMode, wrapperCallback))
			{
				RenderInClassicMode(report, getStream, settings, layoutTree);
			}

		}
		/// <summary>
		/// Infra method for web service clients. Do not use directly.
		/// </summary>
		/// <param name="report">Report to render.</param>
		/// <param name="getStream">Stream factory.</param>
		/// <param name="settings">Settings.</param>
		/// <param name="layoutTree">Optional ILayoutTree to use instead of generating a new one.</param>
		[Obsolete]
		public void Render(IReport report, Func<HtmlStreamInfo, HtmlStream> getStream, HtmlSettings settings, ILayoutTree layoutTree = null)
		{
			if (report == null)
				throw new ArgumentNullException("report");

			if (getStream == null)
				throw new ArgumentNullException("getStream");

			if (settings != null && settings.PreviewSettings.StreamingEnabled && !_isMailMessageMode)
			{
				// This path ignores any layoutTree argument and builds its own layout.
				RenderInStreamingMode(report, getStream, settings);
				return;
			}

			// Only a tree generated here is disposed; a caller-supplied tree stays alive, and
			// using on a null reference does nothing.
			ILayoutTree generatedTree = null;
			if (layoutTree == null)
				layoutTree = generatedTree = GenerateLayoutTree(report, settings, _metricsProvider, _isMailMessageMode, Callback);
			using (generatedTree)
				RenderInClassicMode(report, getStream, settings, layoutTree);
		}

		private void RenderInClassicMode(IReport report, Func<HtmlStreamInfo, HtmlStream> getStream, HtmlSettings settings, ILayoutTree layoutTree)
		{
			using (var context = new HtmlContext(getStream, _metricsProvider, _renderersFactory, settings, _linkProvider, _isMailMessageMode))
			{
				// The bookmark service and TOC are set up from the whole tree's metadata before
				// any page is rendered.
				var metadataRoot = layoutTree.MetadataDictionary;
				context.SetBookmarkService(new BookmarkService(metadataRoot, report.StartPageNumber));

				context.PrepareToc(metadataRoot);

				using (var pageContext = context.CreatePageContext(1, true))
				{
					// All selected pages go into a single page context numbered 1. Passing false
					// for forceToTheEnd makes PageRange stop enumerating once it passes EndPage.
					RenderImpl(
						report,
						layoutTree.MetadataDictionary,
						PageRange(context.HtmlSettings, layoutTree.Pages, false),
						layoutTree.EvaluationMessage,
						pageContext);
					pageContext.ClosePrimaryStream();
				}
			}
		}
		/// <summary>
		/// Perform rendering of the given report in streaming mode.
		/// </summary>
		/// <param name="report"><see cref="IReport"/> to render.</param>
		/// <param name="getStream">Function returning the stream.</param>
		/// <param name="settings">Settings.</param>
		/// <param name="onComplete">Action to be performed after successful report completion.</param>
		public void RenderInStreamingMode(IReport report, Func<HtmlStreamInfo, HtmlStream> getStream, HtmlSettings settings, Action<IMetadataDictionary> onComplete = null)
		{
			RenderInStreamingMode(report, getStream, settings, CancellationToken.None, onComplete);
		}

		/// <summary>
		/// Perform rendering of the given report in streaming mode.
		/// </summary>
		/// <param name="report"><see cref="IReport"/> to render.</param>
		/// <param name="getStream">Function returning the stream.</param>
		/// <param name="settings">Settings.</param>
		/// <param name="cancel">Cancellation token.</param>
		/// <param name="onComplete">Action to be preformed after successful report completion.</param>
		public void RenderInStreamingMode(IReport report, Func<HtmlStreamInfo, HtmlStream> getStream, HtmlSettings settings, CancellationToken cancel, Action<IMetadataDictionary> onComplete = null)
		{
			// The target device is built with mail mode off regardless of the field, and layout
			// comes from BuildReportLayout rather than BuildLayout.
			var targetDevice = CreateTargetDevice(report, settings, false);
			using (var layoutTree = GetLayoutEngine(report).BuildReportLayout(new LayoutInfo(report, targetDevice, _metricsProvider, Callback)))
			{

				// settings must be non-null here. A style stream cannot be combined with
				// streaming, and because the exception is thrown inside the using, the layout tree
				// is still disposed.
				if (settings.StyleStream)
				{
					throw new Exception("setting StyleStream not supported for stream mode.");
				}
				using (var context = new HtmlContext(getStream, _metricsProvider, _renderersFactory, settings, _linkProvider, _isMailMessageMode))
				{
					// Only the first PreviewPages pages are taken from the tree, and the
					// StartPage/EndPage filter is then applied to that subset.
					var limit = context.HtmlSettings.PreviewSettings.PreviewPages;
					foreach (var page in PageRange(context.HtmlSettings, layoutTree.PagesLimited(limit)).ForceInBackground(CancellationToken.None))
					{
						// Cancellation is checked before each page; returning here skips the
						// deferred content and onComplete.
						if (cancel.IsCancellationRequested)
							return;

						// The callback receives a zero-based page index, hence PageNumber - 1. Its
						// return value is ignored here.
						Callback?.Invoke(new LayoutState(null, targetDevice, page.PageNumber - 1));
						// The TOC is prepared again for every page from the same metadata
						// dictionary.
						context.PrepareToc(layoutTree.MetadataDictionary);
						// Each page gets its own page context, flagged when it is the last page of
						// the document.
						using (var pageContext = context.CreatePageContext(page.PageNumber, page.IsLastInDocument))
						{
							RenderImpl(report, layoutTree.MetadataDictionary, new[] { page }, layoutTree.EvaluationMessage, pageContext);
							pageContext.ClosePrimaryStream();
						}
						// Raised after the page's primary stream has been closed.
						PageRendered?.Invoke(this, new PageRenderedEventArgs(page.PageNumber, page.IsLastInDocument));
					}

					// Bookmarks are set up only after all pages are rendered, whereas classic mode
					// sets them up before the first page.
					context.SetBookmarkService(new BookmarkService(layoutTree.MetadataDictionary, report.StartPageNumber));

					// Deferred content collected while rendering pages is written per page number.
					// Pages with nothing deferred get no stream.
					foreach (var pageDefs in context.DeferredContents.Content)
					{
						if (cancel.IsCancellationRequested)
							return;

						if (pageDefs.Value.Count > 0)
							RenderDef(context, getStream, pageDefs.Key, pageDefs.Value);
					}
					// Reached only when not cancelled; it receives the final metadata dictionary.
					onComplete?.Invoke(layoutTree.MetadataDictionary);
				}
			}
		}

		private static ITargetDevice CreateTargetDevice(IReport report, HtmlSettings settings, bool isMailMessageMode)
		{
			var device = new PageTargetDevice(settings);
			// Pagination is requested only when settings exist and Mode is Paginated.
			device.SetPageInfo(
				report,
				settings != null && settings.Mode == RenderMode.Paginated,
				settings,
				isMailMessageMode);
			return device;
		}

		private ILayoutTree GenerateLayoutTree(IReport report, HtmlSettings settings, ITextMetricsProvider metricsProvider, bool isMailMessageMode, LayoutNotificationCallback callback = null)
		{
			var targetDevice = CreateTargetDevice(report, settings, isMailMessageMode);
			var data = new LayoutInfo(report, targetDevice, metricsProvider, callback);
			return GetLayoutEngine(report).BuildLayout(data);
		}

		/// <summary>
		/// Public variant that always builds with mail mode off. The caller owns the returned tree
		/// and must dispose it.
		/// </summary>
		[Obsolete]
		public static ILayoutTree GenerateLayoutTree(IReport report, HtmlSettings settings, ITextMetricsProvider metricsProvider, LayoutNotificationCallback callback = null)
		{
			var targetDevice = CreateTargetDevice(report, settings, false);
			var data = new LayoutInfo(report, targetDevice, metricsProvider, callback);
			return GetLayoutEngine(report).BuildLayout(data);
		}

		private static ILayoutEngine GetLayoutEngine(IReport report)
		{
			// The report must implement IServiceProvider, otherwise the cast throws
			// InvalidCastException. A missing factory service raises InvalidOperationException.
			var layoutFactory = ((IServiceProvider)report).GetService(typeof(ILayoutEngineFactory)) as ILayoutEngineFactory;
			if (layoutFactory == null)
				throw new InvalidOperationException(
					"No required ILayoutEngineFactory service!");
			return layoutFactory.GetLayoutEngine();
		}

		private void RenderDef(HtmlContext context, Func<HtmlStreamInfo, HtmlStream> getStream, int pageNumber,
			Dictionary<string, Tuple<ILayoutArea, RenderArgs>> deferredContent)
		{
			// One JSON stream per page, named PageDef_ plus the page number, for example
			// PageDef_3.
			var stream = getStream(new HtmlStreamInfo("PageDef_" + pageNumber, "application/json"));
			// Disposing the StreamWriter also closes the underlying stream obtained from
			// getStream.
			using (var writer = new StreamWriter(stream.Stream))
			{
				writer.WriteLine("{");
				var first = true;
				// Builds an object that maps each deferred key to a JS-encoded HTML string, for
				// example {"k1":"...","k2":"..."}. The comma is written before every entry after
				// the first.
				foreach (var def in deferredContent)
				{
					var sb = new StringBuilder();
					var pageWriter = new PageWriter(context, stream.Uri, pageNumber, sb);
					if (!first) writer.Write(",");
					// The area is rendered again with RenderDeferred added to its original flags.
					// Output goes into a fresh StringBuilder through a PageWriter bound to this
					// stream's Uri.
					context.GetRenderer(def.Value.Item1).RenderTree(pageWriter, def.Value.Item1, new RenderArgs(RenderOptions.RenderDeferred | def.Value.Item2.Flags));
					writer.Write($"\"{def.Key}\":");
					writer.WriteLine($"{RenderingExtensions.EncodeJsString(sb.ToString())} ");
					first = false;
				}
				writer.WriteLine("}");
				writer.Flush();
			}
		}

		/// <summary>
		/// Filters pages by the one-based StartPage and EndPage in the settings, both inclusive,
		/// lazily as the sequence is enumerated.
		/// </summary>
		private IEnumerable<ILayoutPage> PageRange(HtmlSettings htmlSettings,
		IEnumerable<ILayoutPage> pages, bool forceToTheEnd = true)
		{
			if (htmlSettings != null)
			{
				int start = htmlSettings.StartPage;
				// An EndPage above zero is raised to at least StartPage, so StartPage 5 with
				// EndPage 3 yields only page 5. An EndPage of zero or less means no upper bound.
				int end = htmlSettings.EndPage > 0 ? Math.Max(htmlSettings.StartPage, htmlSettings.EndPage) : 0;

				if (start > 0 || end > 0)
				{
					// i is the zero-based index. For example, StartPage 3 with EndPage 5 yields
					// indices 2 to 4, the third to fifth pages.
					int i = -1;
					foreach (var p in pages)
					{
						++i;
						if ((start > 0) && (i < start - 1)) continue;
						if ((end > 0) && (i > end - 1))
						{
							// When forceToTheEnd is true, the rest of the sequence is still
							// enumerated without being yielded; otherwise enumeration stops here.
							if (forceToTheEnd)
								continue;
							else
								break;
						}
						yield return p;
					}
					yield break;
				}
			}

			// Without settings, or with StartPage and EndPage both zero or less, every page passes
			// through.
			foreach (var page in pages)
				yield return page;
		}

		private void RenderImpl(IReport report, IMetadataDictionary metadataRoot, IEnumerable<ILayoutPage> pages, string evalText, HtmlPageContext pageContext)
		{
			// Running vertical offset of the pages written so far, used to place each page's
			// evaluation message within the stacked document.
			var trackedHeight = 0.0f;
			pageContext.BeginDocument();
			// Styles go to a separate style stream only when StyleStream is set, MHT output is off
			// and mail mode is off. Otherwise, outside mail mode, they are written inline after
			// the pages.
			var styleWritten = pageContext.MainContext.HtmlSettings != null
				&& pageContext.MainContext.HtmlSettings.StyleStream
				&& !pageContext.MainContext.HtmlSettings.MhtOutput
				&& !_isMailMessageMode;

			if (styleWritten)
			{
				RenderUtil.WriteStyles(report, metadataRoot, pageContext);
			}

			// The TOC is written before any page content.
			RenderUtil.WriteToc(metadataRoot, pageContext);
			foreach (var page in pages)
			{
				if (_isMailMessageMode)
				{
					RenderEmailPage(
						page,
						report,
						evalText,
						pageContext.MainContext.EmailPageRenderer,
						pageContext);
				}
				else
				{
					RenderHtmlPage(page, report, evalText, pageContext, ref trackedHeight);
				}
			}
			if (!styleWritten && !_isMailMessageMode)
			{
				RenderUtil.WriteStyles(report, metadataRoot, pageContext);
			}

			// The deferred-content section begins after all pages and any inline styles.
			RenderUtil.WriteDefBegin(pageContext);
			pageContext.BegDef();
			// The style stream receives the collected styles and then the TOC styles, and it is
			// closed before the page writer.
			if (styleWritten)
			{
				pageContext.MainContext.StyleManager.WriteStyles(report, pageContext.MainContext.StyleWriter, pageContext);

				pageContext.MainContext.StyleWriter.Write(TocStyles.GetTocStyles());

				pageContext.MainContext.CloseStyleWriter();
			}

			pageContext.ClosePageWriter();
		}

		private void RenderEmailPage(
			ILayoutPage page,
			IReport report,
			string evalText,
			ItemRenderer pageSectionRenderer,
			HtmlPageContext pageContext)
		{
			// A mail page is a table with zero padding and spacing, with one row per present
			// section. Each section is rendered without positioning.
			var attributes = new NameValueCollection
			{ { "cellpadding", "0" }, { "cellspacing", "0" } };

			pageContext.BegStyle("table", RenderingExtensions.GetTranslatedLength(page.Width, pageContext.MainContext.Units), RenderingExtensions.GetTranslatedLength(page.Height, pageContext.MainContext.Units), attributes);

			if (page.Header != null)
			{
				pageContext.BodyWriter.RenderBeginTag("tr");
				pageSectionRenderer.RenderTree(pageContext, page.Header, new RenderArgs(RenderOptions.NoPositioning));
				pageContext.BodyWriter.RenderEndTag();
			}

			if (page.BodyArea != null)
			{
				pageContext.BodyWriter.RenderBeginTag("tr");
				pageSectionRenderer.RenderTree(pageContext, page.BodyArea, new RenderArgs(RenderOptions.NoPositioning));
				pageContext.BodyWriter.RenderEndTag();
			}

			if (page.Footer != null)
			{
				pageContext.BodyWriter.RenderBeginTag("tr");
				pageSectionRenderer.RenderTree(pageContext, page.Footer, new RenderArgs(RenderOptions.NoPositioning));
				pageContext.BodyWriter.RenderEndTag();
			}

			// Closes the table opened by BegStyle.
			pageContext.BodyWriter.RenderEndTag();

			if (!string.IsNullOrEmpty(evalText))
			{
				// The evaluation message uses the page's own bounds; no running offset applies in
				// mail mode.
				var evalTextBounds = page.CalculateEvaluationBounds(report.EvaluationPosition, false);
				RenderUtil.WriteEvaluationMessage(evalTextBounds.Left, evalTextBounds.Top, evalTextBounds.Width, evalText, pageContext, true);
			}
		}

		private void RenderHtmlPage(ILayoutPage page, IReport report, string evalText, HtmlPageContext pageContext, ref float trackedHeight)
		{
			// Deferred-item count for this page before rendering. It is compared afterwards to
			// tell whether this page added any.
			var defStart = pageContext.MainContext.DeferredContents.Count(pageContext.PageNumber);
			pageContext.BegStyle("div", RenderingExtensions.GetTranslatedLength(page.Width, pageContext.MainContext.Units), RenderingExtensions.GetTranslatedLength(page.Height, pageContext.MainContext.Units), null);
			if (page.Header != null)
			{
				// Header and footer pass the report's declared heights converted to twips, while
				// the body passes its laid-out height. A section is written only when BeginSection
				// returns true, and a single space keeps it non-empty when no child was rendered.
				if (pageContext.BeginSection(page.Header, report.PageHeader.Height.ToTwips(), report.PageHeader.Style, _isMailMessageMode))
				{
					if (!ProcessILayoutArea(page.Header.Children, pageContext))
						pageContext.BodyWriter.Write(" ");
					pageContext.CloseDef();
				}
			}

			if (page.BodyArea != null && pageContext.BeginSection(page.BodyArea, page.BodyArea.Height, report.Body.Style, _isMailMessageMode))
			{
				if (!ProcessILayoutArea(page.BodyArea.Children, pageContext))
					pageContext.BodyWriter.Write(" ");
				pageContext.CloseDef();
			}

			if (page.Footer != null)
			{
				if (pageContext.BeginSection(page.Footer, report.PageFooter.Height.ToTwips(), report.PageFooter.Style, _isMailMessageMode))
				{
					if (!ProcessILayoutArea(page.Footer.Children, pageContext))
						pageContext.BodyWriter.Write(" ");
					pageContext.CloseDef();
				}
			}

			// True when rendering this page added deferred items; it is reported as delayedContent
			// in the metadata comment.
			var zeroDefs = pageContext.MainContext.DeferredContents.Count(pageContext.PageNumber) > defStart;
			// Converts twips to points at 20 twips per point, so a width of 12240 gives 612pt.
			var width = (int)Math.Round(page.Width / 20.0f);
			var height = (int)Math.Round(page.Height / 20.0f);


			var pageMetaData = "@ar.page.metadata { " +
					$"pageindex: {(pageContext.PageNumber - 1).ToString()}, " +
					$"width:\"{width.ToString()}pt\", " +
					$"height:\"{height.ToString()}pt\", " +
					"delayedContent: " + (zeroDefs ? "true" : "false") + " }";

			// The metadata comment is emitted only outside mail mode, when settings exist and MHT
			// output is off.
			if (!_isMailMessageMode && pageContext.MainContext.HtmlSettings != null && !pageContext.MainContext.HtmlSettings.MhtOutput)
				pageContext.BodyWriter.WriteComment(pageMetaData);

			pageContext.EndStyle();

			if (!string.IsNullOrEmpty(evalText))
			{
				var evalTextBounds = page.CalculateEvaluationBounds(report.EvaluationPosition, false);
				// Shifted down by trackedHeight so the message falls on this page within the
				// stacked pages.
				RenderUtil.WriteEvaluationMessage(evalTextBounds.Left, evalTextBounds.Top + trackedHeight, evalTextBounds.Width, evalText, pageContext, false);
			}

			// The report's PageHeight takes precedence; the laid-out page height is used only when
			// it is zero.
			var height2 = report.PageHeight.ToTwips();
			if (height2 == 0)
				height2 = page.Height;

			// Margins are subtracted unless IncludePageMargins is set. For example, PageHeight
			// 15840 with 1440 top and bottom margins adds 12960 twips.
			trackedHeight += height2 - (pageContext.MainContext.HtmlSettings != null && pageContext.MainContext.HtmlSettings.IncludePageMargins ? 0 : report.TopMargin.ToTwips() + report.BottomMargin.ToTwips());
		}

		/// <summary>
		/// Renders non-removed, visible children in ascending ZIndex, with areas lacking a report
		/// item sorting as 0. OrderBy is stable, so equal ZIndex values keep their original order.
		/// Returns true if at least one child reached a renderer, so callers can pad empty
		/// sections.
		/// </summary>
		private bool ProcessILayoutArea(System.Collections.IEnumerable children, HtmlPageContext pageContext)
		{
			if (children == null) return false;
			var any = false;
			foreach (var layoutArea in children.Cast<ILayoutArea>().Where(x => !RenderingExtensions.IsRemoved(x)).OrderBy(x => (x.ReportItem == null) ? 0 : x.ReportItem.ZIndex))
			{
				if (RenderingExtensions.IsHidden(layoutArea))
					continue;
				var renderer = pageContext.MainContext.GetRenderer(layoutArea);
				// Areas without a matching renderer are skipped and do not count as rendered.
				if (renderer == null)
					continue;
				renderer.RenderTree(pageContext, layoutArea, RenderArgs.Empty);
				any = true;
			}
			return any;
		}
	}
}
