/*
 * Produces page views for a section-report document model on request. The factory builds a
 * renderer that draws each page's content in the document's compatibility mode. A second renderer,
 * obtained through CreateAnnoRenderer, draws only annotations in GDI mode and reaches pages
 * through the model's GetSectionPage. Both renderers are just wrappers around a function that
 * turns a page index into a view.
 */
using System;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.QuaveRen.Viewer.Common.Rdf
{
	internal sealed class RdfDocumentRenderer : IDocumentRenderer
	{
		public sealed class Factory : IDocumentRendererFactory
		{
			public IDocumentRenderer Create(IApplicationContext context, DocumentModel document)
			{
				if (document == null)
				{
					throw new ArgumentNullException("document");
				}
				if (!(document is RdfDocumentModel))
				{
					throw new ArgumentException("Expected RdfDocumentModel document");
				}
				RdfDocumentModel rdfDoc = (RdfDocumentModel)document;
				global::GrapeCity.QuaveRen.Document.SectionDocument doc = rdfDoc.Document;
				// Captures the document so each call builds a fresh view of the requested page.
				return new RdfDocumentRenderer((int index) => RdfPageView.Create(doc.Pages[index], doc.CompatibilityMode));
			}

			public IDocumentRenderer Create(IApplicationContext context, DocumentModel document, DeviceKind device)
			{
				return Create(context, document);
			}
		}

		private readonly Func<int, PageView> _render;

		public static IDocumentRenderer CreateAnnoRenderer(RdfDocumentModel model)
		{
			if (model == null)
			{
				throw new ArgumentNullException("model");
			}
			return new RdfDocumentRenderer((int index) => RdfPageView.CreateAnno(model.GetSectionPage(index)));
		}

		private RdfDocumentRenderer(Func<int, PageView> render)
		{
			_render = render;
		}

		/// <summary>
		/// Null means this renderer does not report a page count.
		/// </summary>
		public int? PageCount => null;

		public PageView RenderPage(int index)
		{
			return _render(index);
		}
	}
}
