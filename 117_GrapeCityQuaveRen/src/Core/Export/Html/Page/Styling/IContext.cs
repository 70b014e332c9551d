/*
 * Declares the contexts and services that the HTML page renderers share. A renderer receives an
 * IPageContext for the current page, writes markup through its BodyWriter, and reaches
 * document-wide services such as styles, images, links, bookmarks, document map and drillthrough
 * state through MainContext. HtmlTags and HtmlAttributes hold the element and attribute names that
 * renderers pass to the writers. IDeferredContents collects areas by page number so they can be
 * rendered later.
 */
namespace GrapeCity.QuaveRen.Core.Export.Html.Page.Styling
{
	using GrapeCity.QuaveRen.Drawing;
	using GrapeCity.QuaveRen.Extensibility.Layout;
	using GrapeCity.QuaveRen.Extensibility.Rendering;
	using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
	using GrapeCity.QuaveRen.Extensibility.Rendering.Components.ToC;
	using System;
	using System.Drawing;

	/// <summary>
	/// Per-page view given to every renderer call; it exposes the page's number, whether it is the
	/// last page, and the writer for the page body.
	/// </summary>
	internal interface IPageContext
	{
		// Shortcut to get main document context
		IMainRenderContext MainContext { get; }

		int PageNumber { get; }

		bool IsPageLast { get; }

		/// <summary>
		/// Renderers open elements on this writer and must close each one with EndElement in
		/// nesting order, as GridRenderer and TextRenderer do.
		/// </summary>
		HtmlWriter BodyWriter { get; }

		string GetRelativeUri(Uri toUri);
	}

	/// <summary>
	/// Services shared by every page of one document, reached through IPageContext.MainContext.
	/// </summary>
	internal interface IMainRenderContext
	{
		HtmlSettings HtmlSettings { get; }

		/// <summary>
		/// May be null; SubreportRenderer renders subreport children only when it is set, and
		/// pushes a report name before them and pops it after.
		/// </summary>
		DrillthroughPath ReportDrillthroughContext { get; }

		string GetImageName(string name, IPageContext pageContext);

		IBookmarkService BookmarkService { get; }

		IImageManager ImageManager { get; }

		/// <summary>
		/// Takes two strings and returns an HtmlStream.
		/// </summary>
		Func<string, string, HtmlStream> GetImageStream { get; }

		IStyleManager StyleManager { get; }

		ILinkProvider LinkProvider { get; }

		IMetadataDictionary BookmarkDictionary { get; }

		string GetTocBookmark(ILayoutArea area);

		/// <summary>
		/// Length unit into which sizes such as grid row heights are converted.
		/// </summary>
		GrapeCity.QuaveRen.PageReportModel.Length.Unit Units { get; }

		/// <summary>
		/// Chooses the renderer for an area; callers check the result for null before rendering.
		/// </summary>
		AreaRendererBase GetRenderer(ILayoutArea area);

		IImageRenderer GetImageRenderer(ILayoutArea area);

		bool IncludeQueryString { get; }

		ITextMetricsProvider MetricsProvider { get; }

		bool IsMailMessageMode { get; }

		string[] GetDocumentMapName(ILayoutArea layoutArea);

		IDeferredContents DeferredContents { get; }

		bool ContainsDocumentMap { get; }

		void AddDocumentMapArea(ILayoutArea layoutArea, string metadataDictionaryEntryName);

		TableOfContentsRenderer DocumentMapRenderer { get; }

		AreaRendererBase EmailPageRenderer { get; }

		Uri StyleUri { get; }

		void CloseStyleWriter();

		HtmlWriter StyleWriter { get; }
	}

	/// <summary>
	/// Holds areas kept for later rendering, grouped by page number and then by name.
	/// </summary>
	internal interface IDeferredContents
	{
		//key: pageNumber; value: name, ILayoutArea, RenderInfo
		System.Collections.Generic.IDictionary<int, System.Collections.Generic.Dictionary<string, System.Tuple<ILayoutArea, RenderInfo>>> Content { get; }

		/// <summary>
		/// Stores an area with its RenderInfo under the given page and returns a string.
		/// </summary>
		string Add(ILayoutArea layoutArea, RenderInfo renderInfo, int pageNumber);

		/// <summary>
		/// Number of deferred entries stored for the given page.
		/// </summary>
		int Count(int pageNumber);
	}

	/// <summary>
	/// Builds keys for images and background images, and looks up an image's src and size by key.
	/// </summary>
	internal interface IImageManager
	{
		string GetImageKey(IImage image, ILayoutArea layoutArea, IPageContext context);

		string GetBackgroundImageKey(string mimeType, ILayoutArea layoutArea, IPageContext context);

		string GetImageSrc(ImageInfo drawImage, System.Drawing.SizeF imageSize, IPageContext context);

		string GetImageSrc(string key);

		System.Drawing.SizeF GetImageSize(string key);
	}
	/// <summary>
	/// Produces CSS for styles and areas, names for preformatted styles on a page, with an optional
	/// suffix, and writes the collected styles; a prefix can be added and read back.
	/// </summary>
	internal interface IStyleManager
	{
		string GetStyle(IStyle style, ILayoutArea layoutArea, IPageContext context, Renderers.RenderOptions renderFlags);

		string GetStyleName(string preformattedStyle, int pageNumber);

		string GetStyleName(string preformattedStyle, int pageNumber, string styleSuffix);

		bool HasStyle(IStyle style, ILayoutArea layoutArea, IPageContext context, Renderers.RenderOptions renderFlags);

		/// <summary>
		/// Besides the style text, reports through hasBorders whether borders were included.
		/// </summary>
		string GetStyleForTableCell(ILayoutArea area, IPageContext context, bool isNestedTable, HtmlStyleHelper.HtmlBorders border, out bool hasBorders);

		void WriteStyles(IReport report, HtmlWriter writer, IPageContext context);

		void AddStylesPrefix(string prefix);

		string GetStylesPrefix();
	}

	/// <summary>
	/// Element names passed to HtmlWriter, for example Td and Table for grid cells and tables.
	/// </summary>
	internal static class HtmlTags
	{
		public const string Anchor = "a";

		public const string Area = "area";

		public const string Body = "body";

		public const string Br = "br";

		public const string Col = "col";

		public const string Colgroup = "colgroup";

		public const string Div = "div";

		public const string Head = "head";

		public const string Html = "html";

		public const string Img = "img";

		public const string Li = "li";

		public const string Map = "map";

		public const string Paragraph = "p";

		public const string Style = "style";

		public const string Span = "span";

		public const string Table = "table";

		public const string Title = "title";

		public const string Td = "td";

		public const string Th = "th";

		public const string Tr = "tr";

		public const string Ul = "ul";

		public const string thead = "thead";

		public const string Frameset = "frameset";

		public const string Frame = "frame";

		public const string Noframes = "noframes";

		public const string Meta = "meta";
	}

	/// <summary>
	/// Attribute names passed to HtmlWriter.
	/// </summary>
	internal static class HtmlAttributes
	{
		public const string Alt = "alt";

		public const string Class = "class";

		/// <summary>
		/// GridRenderer writes Colspan and Rowspan values with the invariant culture, so the
		/// numbers never take culture-specific digits or separators.
		/// </summary>
		public const string Colspan = "colspan";

		public const string Coords = "coords";

		public const string Rowspan = "rowspan";

		public const string Height = "height";

		public const string Href = "href";

		public const string Id = "id";

		public const string Name = "name";

		public const string Onclick = "onclick";

		public const string Shape = "shape";

		public const string Src = "src";

		public const string Style = "style";

		public const string Title = "title";

		public const string Width = "width";

		public const string Usemap = "usemap";

		public const string Data = "data";

		public const string Target = "target";

		public const string Cols = "cols";

		public const string Valign = "valign";

		public const string Bgcolor = "bgcolor";

		public const string Align = "align";

		public const string Cellpadding = "cellpadding";

		public const string Cellspacing = "cellspacing";

		public const string Border = "border";

		public const string FrozenBorderOverflow = "frozenbordersoverflow";

		public const string FrozenBorderStyle = "frozenborderstyle";

		public const string FrozenCellStyle = "frozencellstyle";
	}

	/// <summary>
	/// Page context that can also turn a float value in twips into a string.
	/// </summary>
	internal interface ITwipsPageContext : IPageContext
	{
		string TranslateTwips(float value);
	}
}
