/*
 * Supplies page renderers with an IPageRenderingContext whose body writer appends markup to a
 * StringBuilder owned by the caller, who reads the finished page content from that builder after
 * rendering. Relative links are resolved against the URI given at construction, and the shared
 * extension context is exposed as MainContext.
 */
using GrapeCity.QuaveRen.Core.Export.Html.Page;
using GrapeCity.QuaveRen.Core.Export.Html.Page.Tools;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Export.Html.Page.Core.HtmlRenderers;
using System;
using System.Drawing;
using System.IO;
using System.Text;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Core.Export.Html.Page.Renderers;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Export.Html.Page.Core
{
	internal sealed class DelayedPageRenderingContext : IPageRenderingContext
	{
		private readonly RenderingExtensionContext _htmlRenderingExtensionContext;
		private readonly XhtmlTextWriter _xhtmlTextWriter;
		/// <summary>
		/// Base for GetRelativeUri; whether it is absolute decides if targets are made relative to
		/// it.
		/// </summary>
		private readonly Uri _activeUri;

		public IHtmlRenderingExtensionContextInternal MainContext => _htmlRenderingExtensionContext;

		public string GetRelativeUri(Uri toUri)
		{
			// With an absolute active URI the result is relative to it; a relative target is
			// returned as is; an absolute target against a relative active URI yields the target
			// URI itself.
			if (_activeUri.IsAbsoluteUri)
				return _activeUri.MakeRelativeUri(toUri).ToString();
			else if (!toUri.IsAbsoluteUri)
				return toUri.ToString();
			else
				return toUri.ToString();
		}

		public XhtmlTextWriter BodyWriter => _xhtmlTextWriter;

		public int PageNumber { get; }

		public bool IsPageLast { get; }

		public RectangleF Bounds { get; }

		public DelayedPageRenderingContext(RenderingExtensionContext htmlRenderingExtensionContext, Uri activeUri, int pageNumber, StringBuilder pageContent)
		{
			_htmlRenderingExtensionContext = htmlRenderingExtensionContext;
			PageNumber = pageNumber;
			// The StringWriter wraps pageContent itself, so everything written through BodyWriter
			// lands in the caller's builder; nothing here flushes or disposes the writer.
			_xhtmlTextWriter = new XhtmlTextWriter(new StringWriter(pageContent), '\t');
			_activeUri = activeUri;
		}
	}
}
