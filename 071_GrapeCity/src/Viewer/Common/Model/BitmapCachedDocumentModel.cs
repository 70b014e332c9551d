using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using GrapeCity.Viewer.Common.Implementation;
using GrapeCity.Viewer.Common.Proof;

namespace GrapeCity.Viewer.Common.Model
{
	/// <summary>
	/// A <see cref="DocumentModel"/> that caches pages as bitmaps.
	/// </summary>
	[DocumentRenderer(typeof(BitmapCachedDocModelRenderer))]
	public class BitmapCachedDocumentModel : DocumentModel, IPageDocument, IDisposable
	{
		private readonly DocumentModel _sourceDoc;
		private const int DefaultCacheSize = 8;

		/// <summary>
		/// Creates an instance of <see cref="BitmapCachedDocumentModel"/> cached
		/// from an existing model.
		/// </summary>
		/// <param name="sourceModel"></param>
		public BitmapCachedDocumentModel(DocumentModel sourceModel)
		{
			if (sourceModel == null)
				throw new ArgumentNullException(nameof(sourceModel));
			// GetPage casts the source to IPageDocument, so a source without it is rejected here
			// rather than failing later.
			if (!(sourceModel is IPageDocument)) throw new ArgumentException("sourceModel must implement IPageDocument");

			_sourceDoc = sourceModel;

			// Page counts are mirrored from the source so this wrapper reports the same counts as
			// they change.
			_sourceDoc.Observe(d => d.PageCount, null, c => PageCount = c);
			_sourceDoc.Observe(d => d.TotalPageCount, null, c => TotalPageCount = c);

			Cache = new PageViewCache(DefaultCacheSize);
			Cache.FetchItem += (sender, args) =>
			{
				// Pages are rendered through OriginalDocRenderer, so it has to be set before the
				// cache fetches its first page.
				args.Value = OriginalDocRenderer.RenderPage(args.Key).AsCachable(CacheFormat.Bitmap);
			};
			Cache.PurgeItem += (sender, args) =>
			{
				// Only CachedPageView values are disposed when they drop out of the cache.
				if (args.Node.Value is CachedPageView)
					args.Node.Value.Dispose();
			};
		}

		/// <summary>
		/// Search, text and selection go straight to the source document; only rendering goes
		/// through the bitmap cache.
		/// </summary>
		public override IEnumerable<SearchResult> Find(FindOptions options, SearchResult startFrom)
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

		public override Size PaperSize => _sourceDoc.PaperSize;

		public override DocumentModel AnnotationsDocument => _sourceDoc;

		/// <summary>
		/// Gets the source document whose pages are cached in this <see cref="BitmapCachedDocumentModel"/>.
		/// </summary>
		internal DocumentModel SourceDocument => _sourceDoc;

		/// <summary>
		/// Gets or sets the original document renderer to use for cache fetches.
		/// </summary>
		internal IDocumentRenderer OriginalDocRenderer { get; set; }

		/// <summary>
		/// Gets the cache.
		/// </summary>
		internal PageViewCache Cache { get; private set; }

		/// <inheritdoc />
		public IPage GetPage(int pageIndex)
		{
			return ((IPageDocument)_sourceDoc).GetPage(pageIndex);
		}

		#region IDisposable implementation
		public void Dispose()
		{
			// A second Dispose does nothing because Cache is null after the first.
			if (Cache == null) return;
			Cache.PurgeAll();
			Cache = null;
		}
		#endregion
	}
}
