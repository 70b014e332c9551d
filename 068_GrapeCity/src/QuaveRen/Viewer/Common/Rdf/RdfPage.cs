/*
 * Exposes one section-report page to the viewer as a list of searchable text items and image
 * items. Each drawing item is tried first as text, through a typed adapter for each of four text
 * item kinds, and then as an image. Items matching neither are skipped, but every item keeps its
 * position in the page's item list as its index.
 */
using System;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model.DocumentModel;

namespace GrapeCity.QuaveRen.Viewer.Common.Rdf
{
	internal sealed class RdfPage : IPage
	{
		private readonly GrapeCity.QuaveRen.Document.Section.Page _page;

		public static RdfPage Create(GrapeCity.QuaveRen.Document.Section.Page page)
		{
			return new RdfPage(page);
		}

		private RdfPage(GrapeCity.QuaveRen.Document.Section.Page page)
		{
			if (page == null)
			{
				throw new ArgumentNullException("page");
			}
			_page = page;
		}

		public IPageItem GetItem(int itemIndex)
		{
			CanvasItem item = _page.CanvasItems[itemIndex];
			// Returns null when the item at that index is neither text nor image.
			return GetAsText(itemIndex, item) ?? GetAsImage(itemIndex, item);
		}

		public IList<IPageItem> GetItems()
		{
			List<IPageItem> items = new List<IPageItem>();
			int itemIndex = 0;
			foreach (CanvasItem canvasItem in _page.CanvasItems)
			{
				IPageItem pageItem = GetAsText(itemIndex, canvasItem) ?? GetAsImage(itemIndex, canvasItem);
				if (pageItem != null)
				{
					items.Add(pageItem);
				}
				// Incremented for skipped items too, so each index matches the item's position in
				// CanvasItems and agrees with GetItem.
				itemIndex++;
			}
			return items;
		}

		public PaperInfo PaperInfo => new PaperInfo(new GrapeCity.Viewer.Common.Size(_page.Width, _page.Height), _page.Orientation == PageOrientation.Landscape);

		private static IPageItem GetAsImage(int itemIndex, CanvasItem item)
		{
			if (item is ResourcedCanvasItem resourcedItem && ImageItemAdapter.Acceptable(resourcedItem))
			{
				return new ImageItemAdapter(resourcedItem, itemIndex);
			}
			return null;
		}

		private static IPageItem GetAsText(int itemIndex, CanvasItem item)
		{
			// Tried in this order, and the first type the item matches supplies the adapter.
			ITextItemAdapter textItemAdapter = Probe<GrapeCity.QuaveRen.Document.Section.DrawText, DrawTextTextItemAdapter>(item) ?? Probe<GrapeCity.QuaveRen.Document.Section.DrawText2, DrawText2TextItemAdapter>(item) ?? Probe<GrapeCity.QuaveRen.Document.Section.DrawTextLink, DrawTextLinkTextItemAdapter>(item) ?? Probe<GrapeCity.QuaveRen.Document.Section.TextOut, TextOutTextItemAdapter>(item);
			if (textItemAdapter == null)
			{
				return null;
			}
			return new SearchableItem(itemIndex, textItemAdapter);
		}

		/// <summary>
		/// The adapter is created empty and then bound with Attach, since the new() constraint
		/// allows no constructor arguments.
		/// </summary>
		private static ITextItemAdapter Probe<T, TAdapter>(CanvasItem item) where T : CanvasItem where TAdapter : TextItemAdapter<T>, new()
		{
			if (item is T typedItem)
			{
				TAdapter adapter = new TAdapter();
				adapter.Attach(typedItem);
				return adapter;
			}
			return null;
		}
	}
}
