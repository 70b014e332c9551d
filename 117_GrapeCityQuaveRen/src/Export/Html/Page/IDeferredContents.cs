/*
 * Holds, for each page number, a string-keyed map of layout areas with their render info. Add
 * takes an area, its info and a page number, and returns a string.
 */
using System;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Export.Html.Page.Core.Renderers;
using GrapeCity.QuaveRen.Extensibility.Layout;

namespace GrapeCity.QuaveRen.Export.Html.Page
{
	internal interface IDeferredContents
	{
		IDictionary<int, Dictionary<string, Tuple<ILayoutArea, RenderInfo>>> Content { get; }

		string Add(ILayoutArea layoutArea, RenderInfo renderInfo, int pageNumber);

		int Count(int pageNumber);
	}
}
