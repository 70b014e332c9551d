/*
 * Wraps a document model that also implements IPageDocument and serves its rendered pages as
 * bitmaps from a PageViewCache. Search, selection, paper size, annotations and page lookup are all
 * forwarded to the wrapped model. The constructor copies the wrapped model's PageCount and
 * TotalPageCount into this model whenever they change. It also wires the cache so a missing page
 * is rendered with OriginalDocRenderer and converted to a bitmap, and an evicted CachedPageView is
 * disposed. OriginalDocRenderer must be assigned, by the factory named in the attribute, before
 * the cache asks for a page. Dispose purges the cache once; later calls return at once.
 */
using System;
using GrapeCity.Viewer.Common.Implementation;

namespace GrapeCity.Viewer.Common.Model
{
	[DocumentRenderer(typeof(ImageRendererFactory))]
	public class BitmapCachedDocumentModel : DocumentModel, IPageDocument, IDisposable
	{
		private readonly DocumentModel _sourceDoc;
		/// <summary>
		/// Size handed to the PageViewCache constructor.
		/// </summary>
		private const int DefaultCacheSize = 8;

		#region .ctor

		public BitmapCachedDocumentModel(DocumentModel sourceModel)
		{
			if (sourceModel == null)
			{
				throw new ArgumentNullException("sourceModel");
			}
			// GetPage casts the wrapped model to IPageDocument, and this check keeps that cast
			// from failing.
			if (!(sourceModel is IPageDocument))
			{
				throw new ArgumentException(@"sourceModel must implement IPageDocument");
			}
			_sourceDoc = sourceModel;

			_sourceDoc.Observe(d => d.PageCount, null, c => PageCount = c);
			_sourceDoc.Observe(d => d.TotalPageCount, null, c => TotalPageCount = c);

			Cache = new PageViewCache(DefaultCacheSize);

			// OriginalDocRenderer is read each time a page is fetched, not when the handler is
			// created, so it can be set after construction.
			EventHandler<PageViewCache.FetchItemEventArgs> fetchHandler = (sender, args) => args.Value = OriginalDocRenderer
				.RenderPage(args.Key)
				.AsCachable(CacheFormat.Bitmap);
			EventHandler<PageViewCache.PurgeItemEventArgs> purgeHandler = (sender, args) =>
			{
				// Only CachedPageView values are disposed; any other evicted value is left alone.
				var view = args.Node.Value as CachedPageView;
				if (view != null)
				{
					view.Dispose();
				}
			};
			Cache.FetchItem += fetchHandler;
			Cache.PurgeItem += purgeHandler;
		}

		#endregion

		#region DocumentModel members

		public override System.Collections.Generic.IEnumerable<SearchResult> Find(FindOptions options, SearchResult startFrom)
		{
			return _sourceDoc.Find(options, startFrom);
		}

		public override string GetItemText(SearchResult result)
		{
			return _sourceDoc.GetItemText(result);
		}

		public override void SelectItems(int pageIndex, Rect frame, bool append)
		{
			_sourceDoc.SelectItems(pageIndex, frame, append);
		}

		public override Size PaperSize
		{
			get { return _sourceDoc.PaperSize; }
		}

		/// <summary>
		/// Annotations live on the wrapped model, so annotation work is directed there rather than
		/// at this bitmap wrapper.
		/// </summary>
		public override DocumentModel AnnotationsDocument
		{
			get
			{
				return _sourceDoc;
			}
		}

		#endregion

		#region Properties

		internal DocumentModel SourceDocument
		{
			get { return _sourceDoc; }
		}
		internal IDocumentRenderer OriginalDocRenderer { get; set; }
		internal PageViewCache Cache { get; private set; }

		#endregion

		#region IPageDocument members

		public IPage GetPage(int pageIndex)
		{
			return ((IPageDocument)_sourceDoc).GetPage(pageIndex);
		}

		#endregion

		#region IDisposable members

		public void Dispose()
		{
			// Cache is set to null after the first Dispose, so repeated calls purge nothing.
			if (Cache == null)
			{
				return;
			}

			Cache.PurgeAll();
			Cache = null;
		}

		#endregion
	}
}
