/*
 * Tags a table of contents as a TOC element under the given parent or one found from the area's
 * named areas, and on completion closes every open TOC and TOCI entry on the page's content stack.
 */
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Structure;
using System;

namespace GrapeCity.QuaveRen.Core.Export.Pdf.EldeRa.Tags
{
	using Page = GrapeCity.Documents.Pdf.Page;
	using GrapeCity.QuaveRen.Core.Export.Pdf.Page.Extensions;

	internal class TableOfContents : TagRenderer
	{
		public TableOfContents(PageTagState state) : base(state, TagType.TOC)
		{
		}

		public override void PreRender(ILayoutArea area, Page page, StructElement parent = null)
		{
			var names = GetNamedAreas(area);
			var root = page.Doc.StructTreeRoot.Children[0];
			var tocElement = parent ?? FindParent(root, names);
			var structure = CreateStructElement(page, _type, GetTitle(area));
			AddContent(tocElement, structure, area);
		}

		public override void PostRender(ILayoutArea layoutArea, Page page)
		{
			Func<PageTagState, bool> search = state =>
			{
				var content = state.Contents.Peek().StructElement;
				return content.Type != TagType.TOC.ToString() && content.Type != TagType.TOCI.ToString();
			};
			// Pops until the top entry is neither TOC nor TOCI, so entries left open inside the
			// TOC close with it.
			while (!search(_state))
			{
				EndContent(page);
			}
		}

		internal void EndContent(Page page)
		{
			var content = _state.Contents.Pop();
			// Marked entries end their sequence and link their id to the element.
			if (content.IsMarked)
			{
				page.Graphics.EndMarkedContent();
				content.StructElement.ContentItems.Add(new McidContentItemLink(content.Id));
			}
		}
	}
}
