/*
 * Holds the base renderer that adds one structure element per layout area and wraps its drawing in
 * marked content. PreRender finds the parent element by matching named ancestor areas' titles
 * downward from the first child of the structure tree root. It then creates the element, begins
 * marked content with the next id, and pushes a TaggedArea. PostRender pops that entry, closes the
 * marked content and links the id to the element, so calls must be paired and nested like the
 * areas themselves. TagRendererFactory chooses a renderer from the area's type and its owner's
 * type, and wraps it in a TableCell while a Table element is open.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.MarkedContent;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Structure;
using GrapeCity.Documents.Pdf.Text;

namespace GrapeCity.QuaveRen.Core.Export.Pdf.EldeRa.Tags
{
	using Page = GrapeCity.Documents.Pdf.Page;
	using GrapeCity.QuaveRen.Core.Export.Pdf.Page.Extensions;

	internal class TagRenderer
	{
		/// <summary>
		/// The constructor always overwrites this default.
		/// </summary>
		protected readonly TagType _type = TagType.Div;
		protected readonly PageTagState _state;
		public TagRenderer(PageTagState state, TagType type)
		{
			_state = state;
			_type = type;
		}

		public TagType Type => _type;

		public virtual void PreRender(ILayoutArea area, Page page, StructElement parent = null)
		{
			Stack<NamedArea> layoutAreaNames = GetNamedAreas(area);
			StructElement root = page.Doc.StructTreeRoot.Children[0];
			// An explicit parent skips the title-based lookup.
			StructElement currentParent = parent ?? FindParent(root, layoutAreaNames);
			StructElement elem = CreateStructElement(page, _type, GetTitle(area));
			AddMarkedContent(page, currentParent, elem, area);
		}

		public void AddContent(StructElement parent, StructElement structElem, ILayoutArea area)
		{
			parent.Children.Add(structElem);
			// Unmarked entries still consume an id, but PostRender adds no content link for them.
			_state.Contents.Push(new TaggedArea() { Id = _state.PageMarkedContentId++, IsMarked = false, StructElement = structElem, LayoutArea = area});
		}

		public void AddMarkedContent(Page page, StructElement parent, StructElement structElem, ILayoutArea area)
		{
			parent.Children.Add(structElem);
			// The id is read before the increment, so the MCID opened here equals the stored
			// entry's Id.
			page.Graphics.BeginMarkedContent(new TagMcid(structElem.Type, _state.PageMarkedContentId));
			_state.Contents.Push(new TaggedArea() { Id = _state.PageMarkedContentId++, IsMarked = true, StructElement = structElem, LayoutArea = area });
		}

		public virtual void PostRender(ILayoutArea layoutArea, Page page)
		{
			// Assumes the top entry belongs to this area, which holds only if PreRender and
			// PostRender nest correctly.
			TaggedArea content = _state.Contents.Pop();
			if (content.IsMarked)
			{
				page.Graphics.EndMarkedContent();
				content.StructElement.ContentItems.Add(new McidContentItemLink(content.Id));
			}
		}

		protected static StructElement CreateStructElement(Page page, TagType type, string name)
		{
			return new StructElement(type.ToString())
			{
				Title = name,
				DefaultPage = page,
			};
		}

		/// <summary>
		/// Only Figure elements get a Layout attribute with Block placement and the given bounding
		/// box. The alternate text is set only when it is non-empty.
		/// </summary>
		protected static StructElement CreateTag(Page page, TagType type, string name, RectangleF rect, string alt = null)
		{
			StructElement structElement = new StructElement(type.ToString())
			{
				Title = name,
				DefaultPage = page,
			};
			if (type == TagType.Figure)
			{
				var reviosion = structElement.Attrs.Add();
				reviosion.Attr.Set(new PdfName("O"), new PdfName("Layout"));
				reviosion.Attr.Set(new PdfName("Placement"), new PdfName("Block"));
				reviosion.Attr.Set(new PdfName("BBox"), new PdfArray(rect));
				if (!String.IsNullOrEmpty(alt))
				{
					structElement.AlternateDescription = alt;
				}
			}
			return structElement;
		}

		/// <summary>
		/// Walks from the area up to the root, so the outermost name ends on top. A name already
		/// collected is skipped, which keeps the innermost area that yields that title.
		/// </summary>
		internal static Stack<NamedArea> GetNamedAreas(ILayoutArea layoutArea)
		{
			Stack<NamedArea> layoutAreaName = new Stack<NamedArea>();
			for (; layoutArea != null; layoutArea = layoutArea.Parent)
			{
				if (!IsEmptyNameArea(layoutArea))
				{
					var name = GetTitle(layoutArea);
					if (!string.IsNullOrEmpty(name) && layoutAreaName.All(x => x.Name != name))
					{
						layoutAreaName.Push(new NamedArea() { Name = GetTitle(layoutArea), LayoutArea = layoutArea });
					}					
				}
			}
			return layoutAreaName;
		}

		/// <summary>
		/// Checks the area and then each ancestor in turn. A section yields "Page" plus its page
		/// number, a TOC item yields its text, and any other area not counted as unnamed yields its
		/// Name.
		/// </summary>
		internal static string GetTitle(ILayoutArea layoutArea)
		{
			for (; layoutArea != null; layoutArea = layoutArea.Parent)
			{
				if (layoutArea is ILayoutSection)
				{
					return "Page" + (layoutArea.Page.PageNumber).ToString();
				}
				ITocItem tocItem = layoutArea.ContentRange.Owner as ITocItem;
				if (tocItem != null)
				{
					return tocItem.Text;
				}
				if (!IsEmptyNameArea(layoutArea))
				{
					return layoutArea.Name;
				}
			}
			return null;
		}

		/// <summary>
		/// Returns null for an empty stack. Otherwise it descends one level per matched title and
		/// returns the deepest element reached.
		/// </summary>
		internal static StructElement FindParent(StructElement root, Stack<NamedArea> layoutAreaName)
		{
			if (layoutAreaName.Count == 0)
			{
				return null;
			}
			StructElement parent = root;
			while (layoutAreaName.Count > 0)
			{
				NamedArea leaf = layoutAreaName.Pop();
				StructElement structElement = parent.Children.FirstOrDefault(x => x.Title == leaf.Name);
				if (structElement == null)
				{
					// do not create a new tag for the LayoutArea - the tag has to be created by the parent LayoutArea
					return parent;
				}
				parent = structElement;
			}
			return parent;
		}

		/// <summary>
		/// Children of a grid and grid cells count as unnamed, as does content owned by a fixed
		/// page. An area with no content range counts as named unless its parent is a grid.
		/// </summary>
		private static bool IsEmptyNameArea(ILayoutArea layoutArea)
		{
			if (layoutArea.Parent is IGrid)
			{
				return true;
			}
			if (layoutArea.ContentRange == null)
			{
				return false;
			}
			return layoutArea is IGridCell || layoutArea.ContentRange.Owner is IFixedPage;
		}
	}

	internal static class TagRendererFactory
	{
		internal static TagRenderer Create(ILayoutArea layoutArea, PageTagState state)
		{
			TagRenderer tag = null;
			IReportItem owner = layoutArea.ContentRange.Owner;
			if (layoutArea is ILayoutSection)
			{
				// Sections return directly, so they are never wrapped in a TableCell.
				return new TagRenderer(state, TagType.Sect);
			}

			if (owner is ITocList)
			{
				tag = new TableOfContents(state);
			}
			else if (owner is ITocItem)
			{
				tag = new TableOfContentsItem(state);
			}
			else if (owner is ITable)
			{
				tag = new Table(state);
			}
			else if (owner is ITextItem)
			{
				TagType tagType = TagType.P;
                // Heading levels 1 to 5 map to H1 to H5, and any other value becomes a paragraph.
                switch (owner.Style.HeadingLevel)
				{
					case 1:
						tagType = TagType.H1;
						break;
					case 2:
						tagType = TagType.H2;
						break;
					case 3:
						tagType = TagType.H3;
						break;
					case 4:
						tagType = TagType.H4;
						break;
					case 5:
						tagType = TagType.H5;
						break;
					default:
						tagType = TagType.P;
						break;
				}
				tag = new TagRenderer(state, tagType);
			}
			else if (owner is IFormattedText)
			{
				tag = new TagRenderer(state, TagType.Div);
			}
			else if (owner is IAccessibleItem)
			{
				tag = new FigureTagRenderer(state);
			}
			else
			{
				tag = new TagRenderer(state, TagType.Div);
			}

			// A Stack enumerates from its top, so First picks the most recently pushed Table, the
			// innermost open one.
			if (state.Contents.Any(x => x.StructElement.Type == TagType.Table.ToString()))
			{
				var tableArea = state.Contents.First(x => x.StructElement.Type == TagType.Table.ToString()).LayoutArea;
				return new TableCell(state, tag, tableArea);
			}

			return tag;
		}
	}
}
