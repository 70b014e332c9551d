using System.Collections.Generic;
using System.Runtime.InteropServices.ComTypes;
using GrapeCity.Viewer.Common;
using static GrapeCity.Viewer.Common.Model.DocumentModel;
using MDS = GrapeCity.QuaveRen.Document.Section;

namespace GrapeCity.QuaveRen.Viewer.Win.Rdf
{
	/// <summary>
	/// The implementation of Page for RDF(Rpx+Dll) document
	/// </summary>
	/// <seealso cref="GrapeCity.Viewer.Common.Model.DocumentModel.IPage" />
	internal sealed class RdfPage : IPage
	{
		private readonly MDS.Page _page;

		private RdfPage(MDS.Page page)
		{
			if (page == null) { throw new System.ArgumentNullException("page"); }
			_page = page;
		}

		/// <summary>
		/// Creates an instance of <see cref="RdfPage" />.
		/// </summary>
		/// <param name="page">The page (e.g. Page object from RDF).</param>
		/// <exception cref="ArgumentNullException">page</exception>
		public static RdfPage Create(MDS.Page page)
		{
			return new RdfPage(page);
		}

		/// <summary>
		/// Gets an item in specified index (e.g. Item in Canvas on the Page).
		/// </summary>
		/// <param name="itemIndex">Index of the item to get.</param>
		/// <returns>Instance of the <see cref="IPageItem"/> class.</returns>
		public IPageItem GetItem(int itemIndex)
		{
			// Text is tried before images; an item that is neither yields null.
			var item = (MDS.CanvasItem)_page.CanvasItems[itemIndex];
			return GetAsText(itemIndex, item) ?? GetAsImage(itemIndex, item);
		}

		/// <summary>
		/// Gets all items in specified index (all items in Canvas on the Page).
		/// </summary>
		/// <returns>The list of <see cref="IPageItem" /> instances.</returns>
		public IList<IPageItem> GetItems()
		{
			List<IPageItem> items = new List<IPageItem>( );
			int index = 0;
			foreach( MDS.CanvasItem item in _page.CanvasItems )
			{
				// Index counts every canvas item, including skipped ones, so adapters keep the
				// item's real position in CanvasItems.
				IPageItem pageItem = GetAsText( index, item ) ?? GetAsImage( index, item );
				if( pageItem != null )
					items.Add( pageItem );
				index++;
			} 
			return items;
		}

		public PaperInfo PaperInfo => new PaperInfo(new Size(_page.Width, _page.Height), _page.Orientation == MDS.PageOrientation.Landscape);

		private static IPageItem GetAsImage(int itemIndex, MDS.CanvasItem item)
		{
			var drcItem = item as MDS.ResourcedCanvasItem;
			if (drcItem != null && ImageItemAdapter.Acceptable(drcItem))
				return new ImageItemAdapter(drcItem, itemIndex);
			return null;
		}

		private static IPageItem GetAsText(int itemIndex, MDS.CanvasItem item)
		{
			// Only the exact canvas types below are treated as text; the first matching probe
			// wins.
			var textAdapter = Probe<MDS.DrawText, DrawTextTextItemAdapter>(item)
				?? Probe<MDS.DrawText2, DrawText2TextItemAdapter>(item)
				?? Probe<MDS.DrawTextLink, DrawTextLinkTextItemAdapter>(item)
				?? Probe<MDS.TextOut, TextOutTextItemAdapter>(item);
			if (textAdapter == null) return null;
			return new SearchableItem(itemIndex, textAdapter);
		}

		private static ITextItemAdapter Probe<T, TAdapter>(MDS.CanvasItem item) where T : MDS.CanvasItem where TAdapter : TextItemAdapter<T>, new()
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
