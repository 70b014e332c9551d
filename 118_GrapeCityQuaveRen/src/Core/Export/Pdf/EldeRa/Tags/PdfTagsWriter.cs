/*
 * Builds the tagged-PDF structure tree for an exported document while its pages are drawn. The
 * renderer brackets each layout area with PreRender and PostRender, which push and pop a Tag on a
 * shared stack. StartTag and EndTag push and pop per-page Content entries that open and close
 * marked-content sequences and link them to structure elements by MCID. Links, form widgets and
 * deferred text attach to the element on top of a page's content stack. The public methods other
 * than StartTag and EndTag ignore pages of another document.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Annotations;
using GrapeCity.Documents.Pdf.MarkedContent;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Structure;

namespace GrapeCity.QuaveRen.Core.Export.Pdf.EldeRa.Tags
{
	internal sealed class PdfTagsWriter
	{
		private readonly EldeRaDocument _doc;
		private readonly ConcurrentDictionary<Page, PageState> _pageStates = new ConcurrentDictionary<Page, PageState>();
		/// <summary>
		/// Keyed by rectangle, text item and page, so DrawDelayContent finds the element only when
		/// all three match the key AddDelayContent stored.
		/// </summary>
		private readonly ConcurrentDictionary<Tuple<RectangleF, ITextItem, Page>, StructElement> _delay = new ConcurrentDictionary<Tuple<RectangleF, ITextItem, Page>, StructElement>();

		/// <summary>
		/// One entry per accepted PreRender, null for an area continuing the owner already on top,
		/// so PostRender always pops once.
		/// </summary>
		private Stack<Tag> _currentTag = new Stack<Tag>();

		public PdfTagsWriter(EldeRaDocument doc)
		{
			_doc = doc;
			_doc.MarkInfo.Marked = true;
			// The single Document element is the root that renderers reach as
			// StructTreeRoot.Children[0].
			_doc.StructTreeRoot.Children.Add(new StructElement("Document"));
		}

		public void PreRender(ILayoutArea layoutArea, Page page)
		{
			// PostRender repeats this test, so areas skipped here never push or pop a tag.
			if (
				layoutArea.ContentRange.Owner is IListContent
				|| layoutArea.ContentRange.Owner is IFixedPage
				|| page.Doc != _doc
			)
			{
				return;
			}

			var state = GetState(page);
			if (state.Contents.Count > 0)
			{
				if (Equals(state.Contents.Peek().LayoutArea?.ContentRange.Owner, layoutArea.ContentRange.Owner))
				{
					// A placeholder is pushed so the matching PostRender still has an entry to
					// pop.
					_currentTag.Push(null);
					return;
				}
			}

			var t = TagFactory.CreateTag(layoutArea, state);
			_currentTag.Push(t);
			t.PreRender(layoutArea, page);
		}

		public void PostRender(ILayoutArea layoutArea, Page page)
		{
			if (
				layoutArea.ContentRange.Owner is IListContent
				|| layoutArea.ContentRange.Owner is IFixedPage
				|| page.Doc != _doc
			)
			{
				return;
			}
			_currentTag.Peek()?.PostRender(layoutArea, page);
			_currentTag.Pop();
		}

		public void AddLink(Page page, LinkAnnotation linkAnnotation, string name, RectangleF rect)
		{
			if (page.Doc != _doc)
			{
				return;
			}

			var state = GetState(page);
			if (state.Contents.Count == 0)
			{
				return;
			}

			var content = state.Contents.Peek();

			// Without an open element that already has a parent, the link is dropped.
			if (content.StructElement?.Parent == null)
			{
				return;
			}

			var linkElement = new StructElement(TagType.Link.ToString())
			{
				Title = name,
				DefaultPage = page
			};
			linkElement.ContentItems.Add(new ObjrContentItemLink(linkAnnotation));

			content.StructElement.Children.Add(linkElement);
			page.Doc.Outlines.Add(new OutlineNode("Action_" + name, new DestinationRef(name, null), false));

			// Tab order follows the structure tree, so the link's place in the tree sets its tab
			// position.
			page.AnnotationsTabsOrder = AnnotationsTabsOrder.StructureOrder;
		}

		public void AddInputField(Page page, WidgetAnnotation widgetAnnotation, string name, RectangleF rect)
		{
			if (page.Doc != _doc)
			{
				return;
			}

			var state = GetState(page);
			if (state.Contents.Count == 0)
			{
				return;
			}

			var content = state.Contents.Peek();

			if (content.StructElement?.Parent == null)
			{
				return;
			}

			var linkElement = new StructElement(TagType.Form.ToString())
			{
				Title = name,
				DefaultPage = page
			};
			linkElement.ContentItems.Add(new ObjrContentItemLink(widgetAnnotation));

			// Unlike AddLink, the Form element becomes a sibling of the current element.
			content.StructElement.Parent.Children.Add(linkElement);

			page.AnnotationsTabsOrder = AnnotationsTabsOrder.StructureOrder;
		}

		public void AddDelayContent(Page page, RectangleF layoutRectangle, ITextItem textBox)
		{
			if (page.Doc != _doc)
			{
				return;
			}

			var state = GetState(page);
			if (state.Contents.Count == 0)
			{
				return;
			}

			var content = state.Contents.Peek();
			// Marked content is opened later by DrawDelayContent; a repeated key overwrites the
			// earlier element.
			this._delay[new Tuple<RectangleF, ITextItem, Page>(layoutRectangle, textBox, page)] =
				content.StructElement;
		}

		public void StartTag(TagType type, Page page, RectangleF rect = default(RectangleF), string alt = null)
		{
			var docState = GetState(page);
			// Requires an open content on the page.
			var root = docState.Contents.Peek().StructElement;
			var structElement = CreateTag(page, type, rect, alt);
			root.Children.Add(structElement);
			Action startMarkReader = () =>
				page.Graphics.BeginMarkedContent(
					new TagMcid(structElement.Type, docState.PageMarkedContentId));
			// L and LI open no marked sequence and use no id: with PageMarkedContentId at 3, a P
			// records 3 and moves it to 4, while an L records 3 and leaves it at 3.
			var isTag = type != TagType.L && type != TagType.LI;
			if (isTag)
			{
				startMarkReader();
			}

			docState.Contents.Push(new Content
			{
				Id = isTag ? docState.PageMarkedContentId++ : docState.PageMarkedContentId,
				IsMarked = isTag,
				StructElement = structElement
			});
		}

		public void EndTag(Page page)
		{
			var content = GetState(page).Contents.Pop();
			// Matches the choice made in StartTag.
			if (content.IsMarked)
			{
				page.Graphics.EndMarkedContent();
				content.StructElement.ContentItems.Add(new McidContentItemLink(content.Id));
			}
		}

		private class EndMarkedContent : IDisposable
		{
			private readonly Page _page;
			public EndMarkedContent(Page page)
			{
				_page = page;
			}
			public void Dispose()
			{
				_page.Graphics.EndMarkedContent();
			}
		}

		public IDisposable DrawDelayContent(Page page, string value, RectangleF layoutRectangle, ITextItem textBox)
		{
			if (page.Doc != _doc)
			{
				return null;
			}

			var state = GetState(page);
			// The next id is linked to the recorded element and a P sequence opened with it; the
			// caller disposes the result after drawing. Unrecorded text gets null and nothing is
			// opened.
			if (this._delay.TryGetValue(new Tuple<RectangleF, ITextItem, Page>(layoutRectangle, textBox, page),
					out var structure))
			{
				structure.ContentItems.Add(new McidContentItemLink(state.PageMarkedContentId));
				page.Graphics.BeginMarkedContent(
					new TagMcid(TagType.P.ToString(), state.PageMarkedContentId++));
				return new EndMarkedContent(page);
			}

			return null;
		}

		internal PageState GetState(Page page)
		{
			if (!this._pageStates.TryGetValue(page, out var state))
			{
				return this._pageStates[page] = new PageState();
			}

			return state;
		}

		private StructElement CreateTag(Page page, TagType type, RectangleF rect, string alt = null)
		{
			var e = new StructElement(type.ToString()) { DefaultPage = page };

			// Only figures get layout attributes, block placement, a BBox from rect, and alt text
			// when non-empty.
			if (type == TagType.Figure)
			{
				var attrs = e.Attrs.Add();
				attrs.Attr.Properties.Add("O", "Layout");
				attrs.Attr.Properties.Add("Placement", "Block");
				attrs.Attr.Properties.Add("BBox", new PdfArray(rect));
				if (!string.IsNullOrEmpty(alt))
				{
					e.AlternateDescription = alt;
				}
			}
			return e;
		}
	}
}
