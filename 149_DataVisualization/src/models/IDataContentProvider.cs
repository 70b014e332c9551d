/*
 * Renders a content site either as HTML or as a list of lines.
 */
using System.Collections.Generic;

namespace DataVisualization.models
{
	internal interface IDataContentProvider
	{
		string toHtml(IContentSite contentSite);
		List<string> toLines(IContentSite contentSite);
	}
}
