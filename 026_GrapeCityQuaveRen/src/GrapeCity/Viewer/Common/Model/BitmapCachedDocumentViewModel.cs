/*
 * Supplies renderers for BitmapCachedDocumentModel. Each Create overload asks the application
 * context for a renderer of the wrapped model and stores it on the model as OriginalDocRenderer.
 * It then returns a renderer that answers page requests from that model's cache. The two overloads
 * differ only in passing a DeviceKind along.
 */
using System;

namespace GrapeCity.Viewer.Common.Model
{
	internal class ImageRendererFactory : IDocumentRendererFactory
	{
		public IDocumentRenderer Create(IApplicationContext context, DocumentModel document)
		{
			if (document == null)
			{
				throw new ArgumentNullException("document");
			}
			// Any other DocumentModel type is rejected, because the factory needs SourceDocument,
			// Cache and OriginalDocRenderer.
			if (!(document is BitmapCachedDocumentModel))
			{
				throw new NotSupportedException(document.GetType().ToString());
			}
			var doc = (BitmapCachedDocumentModel)document;
			doc.OriginalDocRenderer = context.CreateRenderer(doc.SourceDocument);
			return new ImageDocumentRenderer(doc.Cache);
		}

		public IDocumentRenderer Create(IApplicationContext context, DocumentModel document, DeviceKind device)
		{
			if (document == null)
			{
				throw new ArgumentNullException("document");
			}
			if (!(document is BitmapCachedDocumentModel))
			{
				throw new NotSupportedException(document.GetType().ToString());
			}
			var doc = (BitmapCachedDocumentModel)document;
			doc.OriginalDocRenderer = context.CreateRenderer(doc.SourceDocument, device);
			return new ImageDocumentRenderer(doc.Cache);
		}
	}

	internal class ImageDocumentRenderer : IDocumentRenderer
	{
		private readonly Implementation.PageViewCache _cache;

		public ImageDocumentRenderer(Implementation.PageViewCache cache)
		{
			_cache = cache;
		}

		public PageView RenderPage(int index)
		{
			// Returns the cache entry stored under this page index, so pages are shared with any
			// other user of the same cache.
			return _cache[index];
		}
	}
}
