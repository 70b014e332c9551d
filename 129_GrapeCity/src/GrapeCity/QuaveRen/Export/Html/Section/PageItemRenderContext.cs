using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using GrapeCity.QuaveRen.Core.Document;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Document.Section.Document.Filters;

namespace GrapeCity.QuaveRen.Export.Html.Section
{
	/// <summary>
	/// What the render strategies write through for one export: the writer of the current HTML stream, the output
	/// handler that takes the images, the image cache shared by all pages and the document's bookmarks. Written from
	/// its users.
	/// </summary>
	internal class PageItemRenderContext
	{
		private int _svgIndex;

		public PageItemRenderContext(IOutputHtml htmlOutputter, HtmlImageCache imageCache, bool includePageMargins, ITextLayoutService textLayoutService)
		{
			HtmlOutputter = htmlOutputter;
			ImageCache = imageCache;
			IncludePageMargins = includePageMargins;
			TextLayoutService = textLayoutService;
		}

		public IOutputHtml HtmlOutputter { get; }

		public HtmlImageCache ImageCache { get; }

		public bool IncludePageMargins { get; }

		public ITextLayoutService TextLayoutService { get; }

		/// <summary>
		/// The writer of the HTML stream being written.
		/// </summary>
		public HtmlTextWriter HtmlWriter { get; set; }

		/// <summary>
		/// The page being written and its fonts.
		/// </summary>
		public IFilteredPage CurrentPage { get; set; }

		public GrapeCity.QuaveRen.Document.Section.FontsCollection Fonts => CurrentPage?.Fonts;

		/// <summary>
		/// Links to a bookmark of the document (by its label) carry the bookmark's place for the web viewer.
		/// </summary>
		public IDictionary<string, Bookmark> DocumentBookmarks { get; } = new Dictionary<string, Bookmark>();

		/// <summary>
		/// Set when the web viewer shows the pages: links then go through its script (data-action).
		/// </summary>
		public bool WebView { get; set; }

		/// <summary>
		/// The streams of the resource pictures already read, by their key, so that each is read once.
		/// </summary>
		public IDictionary<int, MemoryStream> ResourcesStream { get; } = new Dictionary<int, MemoryStream>();

		public int GetNextSvgIndex()
		{
			return _svgIndex++;
		}

		/// <summary>
		/// The font's line spacing in inches (its family's line spacing at its size).
		/// </summary>
		public float GetLineHeight(Font font)
		{
			var style = font.FontFamily.IsStyleAvailable(font.Style) ? font.Style : FontStyle.Regular;
			return font.SizeInPoints * font.FontFamily.GetLineSpacing(style) / font.FontFamily.GetEmHeight(style) / 72f;
		}
	}
}
