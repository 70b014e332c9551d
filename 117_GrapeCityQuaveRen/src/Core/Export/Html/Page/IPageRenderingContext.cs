/*
 * Gives page renderers the shared export context, the current page number and whether it is last,
 * the body writer, and relative URI resolution.
 */
using System;
using GrapeCity.QuaveRen.Core.Export.Html.Page.Tools;
using GrapeCity.QuaveRen.Export.Html.Page;

namespace GrapeCity.QuaveRen.Core.Export.Html.Page
{
	internal interface IPageRenderingContext
	{
		IHtmlRenderingExtensionContextInternal MainContext { get; }

		int PageNumber { get; }
		bool IsPageLast { get; }
		XhtmlTextWriter BodyWriter { get; }

		string GetRelativeUri(Uri toUri);
	}
}
