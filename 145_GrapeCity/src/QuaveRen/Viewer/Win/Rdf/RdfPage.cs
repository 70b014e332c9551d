/*
 * Presents a SectionDocument page as a viewer page. Each canvas item is tried as text, through one
 * of four adapter types chosen by its runtime type, and then as an image; items that are neither
 * are skipped by GetItems and yield null from GetItem. Item indices are positions in CanvasItems
 * and still advance over skipped items, so they match the argument GetItem takes.
 */
using System;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model.DocumentModel;

namespace GrapeCity.QuaveRen.Viewer.Win.Rdf
{
    internal sealed class RdfPage : DocumentModel.IPage
    {
        private readonly Page _page;

        private RdfPage(Page page)
        {
            if(page == null)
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
            // The index must lie inside CanvasItems, and the element must be a CanvasItem or the
            // cast throws.
            var item = (CanvasItem)_page.CanvasItems[itemIndex];
            return GetAsText(itemIndex, item) ?? GetAsImage(itemIndex, item);
        }

        public IList<IPageItem> GetItems()
        {
            var items = new List<IPageItem>();
            var itemIndex = 0;
            foreach (CanvasItem item in _page.CanvasItems)
            {
                IPageItem pageItem;
                if ((pageItem = GetAsText(itemIndex, item) ?? GetAsImage(itemIndex, item)) != null)
                {
                    items.Add(pageItem);
                }
                // Advances for skipped items too: for text, line, image, the items get indices 0
                // and 2.
                itemIndex++;
            }
            return items;
        }

        public DocumentModel.PaperInfo PaperInfo
        {
            get
            {
                // The landscape flag is true only for Landscape; Default and Portrait both give
                // false.
                return new DocumentModel.PaperInfo(new Size(_page.Width, _page.Height), _page.Orientation == PageOrientation.Landscape);
            }
        }

        private static IPageItem GetAsImage(int itemIndex, CanvasItem item)
        {
            var imageItem = item as ResourcedCanvasItem;
            if(imageItem != null && ImageItemAdapter.Acceptable(imageItem))
            {
                return new ImageItemAdapter(imageItem, itemIndex);
            }
            return null;
        }

        private static IPageItem GetAsText(int itemIndex, CanvasItem item)
        {
            // The first type that matches wins, in this order; the adapter is wrapped in a
            // SearchableItem that copies its text and bounds.
            ITextItemAdapter textItemAdapter = Probe<DrawText, DrawTextTextItemAdapter>(item) ??
                                          Probe<DrawText2, DrawText2TextItemAdapter>(item) ??
                                          Probe<DrawTextLink, DrawTextLinkTextItemAdapter>(item) ??
                                          Probe<TextOut, TextOutTextItemAdapter>(item);
            if(textItemAdapter == null)
            {
                return null;
            }

            return new SearchableItem(itemIndex, textItemAdapter);
        }
        
        /// <summary>
        /// Creates a new adapter attached to the item when the item is a T, otherwise returns null.
        /// </summary>
        private static ITextItemAdapter Probe<T, TAdapter>(CanvasItem item)
            where T : CanvasItem
            where TAdapter : TextItemAdapter<T>, new()
        {
            if (item is T)
            {
                var adapter = new TAdapter();
                adapter.Attach((T)item);
                return adapter;
            }

            return null;
        }
    }
}
