/*
 * Supplies page views to the viewer by calling a stored delegate that maps a page index to a
 * PageView. The nested Factory builds full-page views using the document's compatibility mode,
 * line breaking and fonts. CreateAnnoRenderer builds annotation views from the model's section
 * pages instead.
 */
using System;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.QuaveRen.Viewer.Common.Internal;

namespace GrapeCity.QuaveRen.Viewer.Common.Rdf
{
	internal sealed class RdfDocumentRenderer : IDocumentRenderer
	{
		private readonly Func<int, PageView> _render;

		public static IDocumentRenderer CreateAnnoRenderer(RdfDocumentModel model)
		{
			if (model == null)
				throw new ArgumentNullException(nameof(model));
			return new RdfDocumentRenderer((index) => RdfPageViewFactory.CreateAnno(model.GetSectionPage(index)));
		}

		public sealed class Factory : IDocumentRendererFactory
		{
			public IDocumentRenderer Create(IApplicationContext context, DocumentModel document)
			{
				if (document == null)
					throw new ArgumentNullException(nameof(document));
				if (!(document is RdfDocumentModel model))
					throw new ArgumentException("Expected RdfDocumentModel document");
				var doc = model.Document;
				// The document and model are captured in the delegate, so FontsFactory is created
				// lazily on the first rendered page.
				return new RdfDocumentRenderer((index) => RdfPageViewFactory.Create(doc.Pages[index], doc.CompatibilityMode, doc.LineBreaking, model.FontsFactory));
			}

			public IDocumentRenderer Create(IApplicationContext context, DocumentModel document, DeviceKind device)
			{
				// The device kind is ignored; every device gets the same renderer.
				return Create(context, document);
			}
		}

		private RdfDocumentRenderer(Func<int, PageView> render)
		{
			_render = render;
		}

		/// <summary>
		/// Null means this renderer reports no page count of its own.
		/// </summary>
		public int? PageCount => null;

		public PageView RenderPage(int index)
		{
			return _render(index);
		}
	}
}
