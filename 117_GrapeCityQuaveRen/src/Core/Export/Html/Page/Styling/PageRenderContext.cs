using System;
using System.Drawing;
using System.Text;

namespace GrapeCity.QuaveRen.Core.Export.Html.Page.Styling
{
	/// <summary>
	/// Handles the creation of one <see cref="BodyWriter"/> per page or virtual page. 
	/// These are used to write out the HTML of the report.
	/// </summary>
	internal sealed class PageRenderContext : IPageContext
	{
		private readonly HtmlRenderContext _mainContext;
		private readonly HtmlWriter _bodyWriter;
		private readonly Uri _activeUri;
		private readonly int _pageNumber;
		private readonly bool _isPageLast;
		private readonly RectangleF _bounds;

		public IMainRenderContext MainContext => _mainContext;
		/// <summary>
		/// Builds a link target relative to this page. With an absolute page URI a relative path is
		/// derived; otherwise the target, absolute or relative, passes through as given.
		/// </summary>
		public string GetRelativeUri(Uri toUri)
		{
			if (_activeUri.IsAbsoluteUri)
				return _activeUri.MakeRelativeUri(toUri).ToString();
			return toUri.ToString();
		}

		public HtmlWriter BodyWriter => _bodyWriter;
		public int PageNumber => _pageNumber;
		public bool IsPageLast => _isPageLast;
		public RectangleF Bounds => _bounds;

		/// <summary>
		/// Body HTML goes straight into the caller's buffer, so one builder per page keeps pages
		/// apart. IsPageLast and Bounds are not set here and keep their defaults.
		/// </summary>
		public PageRenderContext(HtmlRenderContext htmlRenderingExtensionContext, Uri activeUri, int pageNumber, StringBuilder pageContent)
		{
			_mainContext = htmlRenderingExtensionContext;
			_pageNumber = pageNumber;
			_bodyWriter = new HtmlWriter(new System.IO.StringWriter(pageContent), '\t');
			_activeUri = activeUri;
		}
	}
}
