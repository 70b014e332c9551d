/*
 * Exposes one section-report page through the viewer's IPage model by turning its canvas items
 * into text or image items. Each canvas item is tried as one of four text drawing types, then as
 * an accepted image resource. GetItems skips items that match neither, and GetItem returns null
 * for them. Each item keeps its position in the page's canvas list as its index.
 */
using System;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model.DocumentModel;
using PaperInfo = GrapeCity.Viewer.Common.Model.DocumentModel.PaperInfo;

namespace GrapeCity.QuaveRen.Viewer.Win.Rdf
{
	internal sealed class RdfPage : IPage
	{
		private readonly Page _page;

		private RdfPage(Page page)
		{
			if (page == null)
			{
				throw new ArgumentNullException("page");
			}
			_page = page;
		}

		public static RdfPage Create(Page page)
		{
			return new RdfPage(page);
		}

		public IPageItem GetItem(int itemIndex)
		{
			// The cast and the lookup require a valid index into the page's canvas items.
			CanvasItem canvasItem = (CanvasItem)_page.CanvasItems[itemIndex];
			return GetAsText(itemIndex, canvasItem) ?? GetAsImage(itemIndex, canvasItem);
		}

		public IList<IPageItem> GetItems()
		{
			List<IPageItem> list = new List<IPageItem>();
			int index = 0;
			foreach (CanvasItem item in _page.CanvasItems)
			{
				IPageItem pageItem = GetAsText(index, item) ?? GetAsImage(index, item);
				if (pageItem != null)
				{
					list.Add(pageItem);
				}
				// index advances for skipped items too, so with canvas items [text, unmatched,
				// image] the results carry indices 0 and 2.
				index++;
			}
			return list;
		}

		/// <summary>
		/// Only Landscape sets the landscape flag. Any other orientation counts as not landscape.
		/// </summary>
		public PaperInfo PaperInfo => new PaperInfo(new Size(_page.Width, _page.Height), _page.Orientation == PageOrientation.Landscape);

		private static IPageItem GetAsImage(int itemIndex, CanvasItem item)
		{
			if (item is ResourcedCanvasItem resourcedCanvasItem && ImageItemAdapter.Acceptable(resourcedCanvasItem))
			{
				return new ImageItemAdapter(resourcedCanvasItem, itemIndex);
			}
			return null;
		}

		private static IPageItem GetAsText(int itemIndex, CanvasItem item)
		{
			// The probes run in this order, and the first adapter found is used.
			ITextItemAdapter textItemAdapter = Probe<DrawText, DrawTextTextItemAdapter>(item) ?? Probe<DrawText2, DrawText2TextItemAdapter>(item) ?? Probe<DrawTextLink, DrawTextLinkTextItemAdapter>(item) ?? Probe<TextOut, TextOutTextItemAdapter>(item);
			if (textItemAdapter != null)
			{
				return new SearchableItem(itemIndex, textItemAdapter);
			}
			return null;
		}

		/// <summary>
		/// Returns null when the item is not a T. Otherwise it returns a new adapter attached to
		/// the item.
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
