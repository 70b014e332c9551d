/*
 * Builds SVG pages for a report renderer through the IGenerator contract and writes them out when
 * disposed. NewPage hands off to a subclass's OnNewPage, which calls CreatePage to register an
 * SvgPage and CreateCanvas to get a drawing surface bound to it. Links, bookmarks, toggles,
 * sorting, drillthrough and actions look up their page through GetPageDocumentInfo. They then
 * either add elements to that page directly or pass it to the shared interactivity renderer. Pages
 * stay in memory until Dispose saves each one to its own stream from the stream factory, so all
 * drawing and interactivity calls must come before disposal.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Core;
using GrapeCity.QuaveRen.Drawing.Core.Canvas;
using GrapeCity.QuaveRen.Export.Svg.Page;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Export;
using GrapeCity.QuaveRen.Rendering.Image;
using GrapeCity.Documents.Svg;

namespace GrapeCity.QuaveRen.Core.Export.Svg.Internal.DocumentGenerator
{
	internal abstract class SvgGenerator : IGenerator, IInteractiveSupported, IActionRenderingSupported, IDisposable
	{
		/// <summary>
		/// Resolution used to convert report sizes and areas into SVG pixels.
		/// </summary>
		protected const int PixelsPerInch = 96;

		/// <summary>
		/// Pages in creation order; entry i is report page i+1 for the base lookup and is written
		/// to the i-th stream on dispose.
		/// </summary>
		private readonly List<SvgPage> _pages = new List<SvgPage>();
		private readonly Func<string, Stream> _getStream;
		private readonly IRenderersFactory _renderersFactory;
		private IFontsFactory _fonts;
		private readonly ILinkProvider _linkProvider;
		private readonly ImageManager _images;
		private ITextMetricsProvider _metricsProvider;

		/// <summary>
		/// Raised once per page during Dispose, right after that page has been saved and disposed.
		/// </summary>
		public System.Action OnPageReady;
		protected readonly SvgGeneratorSettings Settings;
		private readonly SvgInteractivityRenderer _interactivityRenderer;

		protected SvgGenerator(Func<string, Stream> getStream, IRenderersFactory renderersFactory, SvgGeneratorSettings settings, IFontsFactory fonts, IImageConverterService converterService
			 , ILinkProvider linkProvider, ITextMetricsProvider textMetricsProvider)
		{
			Settings = settings;
			_getStream = getStream;
			_renderersFactory = renderersFactory;
			_fonts = fonts;
			_linkProvider = linkProvider ?? new DefaultLinkProvider();
			_images = new ImageManager(converterService);
			// Only the text metrics provider is required; a null link provider falls back to a
			// default one here and for the interactivity renderer.
			_metricsProvider = textMetricsProvider ?? throw new ArgumentNullException("textMetricsProvider");
			_interactivityRenderer = new SvgInteractivityRenderer(linkProvider ?? new DefaultLinkProvider());
		}

		protected IDrawingCanvas CreateCanvas(int pageNumber)
		{
			var pageInfo = GetPageDocumentInfo(pageNumber);
			// The page comes from GetPageDocumentInfo, so under the base lookup CreatePage must
			// already have run for this page number.
			return SvgGraphicsCanvas.Create(pageInfo, _fonts, _images
				, new SvgInteractivity(pageInfo, _interactivityRenderer));
		}

		protected SvgPage CreatePage(SizeF size, int pageNumber)
		{
			var page = new SvgPage(Settings.DrawTextAsPath, size, (_fonts as IGlobalFontsProvider)?.GetFonts());

			if (Settings.WritePageInfo)
			{
				// The page index is zero-based and sizes are truncated: page 3 at 816.7 x 1056.4
				// px gives pageindex: 2, width:"816px", height:"1056px".
				page.Comment = "@ar.page.metadata { " +
							   $"pageindex: {(pageNumber - 1)}, " +
							   $"width:\"{((int) size.Width)}px\", " +
							   $"height:\"{((int) size.Height)}px\" " +
							   "}";
			}

			_pages.Add(page);

			return page;
		}

		void IDisposable.Dispose()
		{
			_fonts = null;
			_metricsProvider = null;
			_interactivityRenderer?.Dispose();

			// Stream names follow page order, _page1, _page2 and so on; each stream is closed by
			// the using block right after its page is saved.
			for (int i = 0; i < _pages.Count; i++)
			{
				var page = _pages[i];
				using (var stream = _getStream($"_page{i+1}"))
				{
					page.Save(stream);
				}

				page.Dispose();
				OnPageReady?.Invoke();
			}

			_images?.Dispose();
			// Because the list is cleared, a second Dispose call finds no pages to write.
			_pages.Clear();
		}

		bool IGenerator.IsDelayedContentSupported => false;

		bool IGenerator.ProfessionalEdition => true;

		InteractivityType IGenerator.InteractivitySupport => Settings.InteractivityType;

		ITextMetricsProvider IGenerator.MetricsProvider => _metricsProvider;

		IRenderersFactory IGenerator.RenderersFactory => _renderersFactory;

		void IGenerator.Init(IReport report)
		{
		}

		IDrawingCanvas IGenerator.NewPage(int pageNumber, SizeF pageSize)
		{
			return OnNewPage(pageNumber, pageSize);
		}

		/// <summary>
		/// Outlines are not written to SVG, so start and end calls are ignored.
		/// </summary>
		void IGenerator.StartOutline(string key, string parentKey, int targetPage, RectangleF targetArea, string name)
		{
		}

		void IGenerator.EndOutline(string key)
		{
		}

		/// <summary>
		/// Vertical pixel offset of a page inside its SVG document; zero here because each page is
		/// its own document.
		/// </summary>
		protected virtual float GetVOffset(int pageNumber)
		{
			return 0;
		}

		void IGenerator.AddBookmark(string key, int sourcePage, RectangleF sourceArea, int targetPage, RectangleF targetArea)
		{
			var sourcePageinfo = GetPageDocumentInfo(sourcePage);
			var targetPageInfo = GetPageDocumentInfo(targetPage);

			if (Settings.InteractivityType == InteractivityType.Links)
			{
				var id = _linkProvider.BookmarkLinkTarget(key);
				// If a target with the same id, compared ignoring case, is already on that page,
				// it is not added twice.
				if (targetPageInfo.InteractivityElements.Any(i => string.Equals(i.ID, id, StringComparison.InvariantCultureIgnoreCase)))
					return;

				// The offset is taken from the target page and applied to the target area.
				var voffset = GetVOffset(targetPage);
				targetArea.Y += voffset;
				// The area is converted to pixels at 96 per inch and becomes a view element named
				// by the bookmark id.
				SvgElement bookmarkTargetElement = SvgInteractivityFactory.CreateInteractiveViewElement(id, Converter.ToRect(targetArea, PixelsPerInch));

				targetPageInfo.InteractivityElements.Add(bookmarkTargetElement);
			}
			else
			{
				// In the other interactivity modes the renderer records both the clickable source
				// and the target.
				_interactivityRenderer.AddGoToBookmark(sourcePageinfo, key, sourceArea, targetPage);
				_interactivityRenderer.AddBookmarkTarget(targetPageInfo, key, targetArea);
			}
		}

		void IGenerator.BookmarkGoTo(string key, int sourcePage, RectangleF sourceArea)
		{
			var sourcePageinfo = GetPageDocumentInfo(sourcePage);

			// In the other modes nothing is added here, because AddBookmark already records the
			// source side.
			if (Settings.InteractivityType == InteractivityType.Links)
			{
				var href = _linkProvider.BookmarkLink(key, sourcePage);
				var rect = Converter.ToRect(sourceArea, PixelsPerInch);
				// The clickable rectangle is wrapped in an anchor whose href comes from the link
				// provider for this key and page.
				var area = SvgInteractivityFactory.CreateInteractiveAreaElement(null, rect.X, rect.Y, rect.Width, rect.Height);
				var anchorElement = SvgInteractivityFactory.CreateInteractiveAnchorElement(null, href, null);
				anchorElement.Children.Add(area);
				sourcePageinfo.InteractivityElements.Add(anchorElement);
			}
		}

		void IGenerator.UrlGoTo(string link, int sourcePage, RectangleF sourceArea)
		{
			var sourcePageinfo = GetPageDocumentInfo(sourcePage);
			_interactivityRenderer.UrlGoTo(sourcePageinfo, link, sourceArea, Settings.InteractivityType);
		}

		void IGenerator.DrillthroughGoTo(string reportName, IDictionary<string, object> parameters, int sourcePage, RectangleF sourceArea)
		{
			var sourcePageinfo = GetPageDocumentInfo(sourcePage);
			_interactivityRenderer.DrillthroughGoTo(sourcePageinfo, reportName, parameters, sourceArea);
		}

		void IGenerator.FinishLinks()
		{
			_interactivityRenderer.Flush();
		}

		void IGenerator.AddToggle(string key, int sourcePage, RectangleF sourceArea)
		{
			var sourcePageinfo = GetPageDocumentInfo(sourcePage);
			_interactivityRenderer.AddToggle(sourcePageinfo, key, sourceArea);
		}

		void IGenerator.AddSorting(string key, int sourcePage, RectangleF sourceArea)
		{
			var sourcePageinfo = GetPageDocumentInfo(sourcePage);
			_interactivityRenderer.AddSorting(sourcePageinfo, key, sourceArea);
		}

		void IInteractiveSupported.AddInteractiveGoTo(int pageNumber, RectangleF area, string[] keys)
		{
			var pageInfo = GetPageDocumentInfo(pageNumber);
			_interactivityRenderer.AddInteractiveGoTo(pageInfo, area, keys);
		}

		public bool AddAction(int pageNumber, RectangleF area, ActionBase actionBase)
		{
			var pageInfo = GetPageDocumentInfo(pageNumber);
			return _interactivityRenderer.AddAction(pageInfo, actionBase, area);
		}

		protected virtual SvgPage GetPageDocumentInfo(int sourcePageNumber)
		{
			// Page numbers are 1-based; a number below 1 or past the pages created so far makes
			// the list indexer throw ArgumentOutOfRangeException.
			return _pages[sourcePageNumber - 1];
		}

		[DataContract]
		[Obfuscation(Feature = "renaming", Exclude = true)]
		private sealed class DrillthroughParameter
		{
			[DataMember]
			public string Name { get; set; }

			[DataMember]
			public object Value { get; set; }
		}

		[DataContract]
		[Obfuscation(Feature = "renaming", Exclude = true)]
		private sealed class Drillthrough
		{
			[DataMember]
			public DrillthroughParameter[] Parameters { get; set; }

			[DataMember]
			public int NumberOfParameters { get; set; }

			[DataMember]
			public string ReportName { get; set; }
		}

		protected abstract IDrawingCanvas OnNewPage(int pageNumber, SizeF pageSize);
	}
}
