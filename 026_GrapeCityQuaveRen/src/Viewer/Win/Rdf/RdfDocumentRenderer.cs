using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using static GrapeCity.Viewer.Common.Model.DocumentModel;
using System;
using System.Reflection;

namespace GrapeCity.QuaveRen.Viewer.Win.Rdf
{
	/// <summary>
	/// The implementation of DocumentRenderer for RDF(Rpx+Dll) document
	/// </summary>
	/// <seealso cref="GrapeCity.Viewer.Common.IDocumentRenderer" />
	[Obfuscation(Feature = "renaming", Exclude = true)]
	internal sealed class RdfDocumentRenderer : IDocumentRenderer
	{
		private readonly Func<int, PageView> _render;

		/// <summary>
		/// Initializes a new instance of the <see cref="RdfDocumentRenderer"/> class for annotations.
		/// </summary>
		/// <param name="model">The model.</param>
		public static IDocumentRenderer CreateAnnoRenderer(RdfDocumentModel model)
		{
			if (model == null) throw new ArgumentNullException(nameof(model));

			// Annotation pages go through GetSectionPage, so a subclass overriding it changes what
			// annotations render from.
			return new RdfDocumentRenderer(
				index =>
				{
					return RdfPageView.CreateAnno(model.GetSectionPage(index));
				}
			);
		}

		private RdfDocumentRenderer(Func<int, PageView> render)
		{
			_render = render;
		}

		/// <summary>
		/// Renders the page with specified index.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <returns>Instance of <see cref="PageView" />.</returns>
		public PageView RenderPage(int index) => _render(index);

		/// <summary>
		/// This is the factory that the DocumentRenderer attribute on RdfDocumentModel points to.
		/// It builds renderers that read pages straight from the model's SectionDocument.
		/// </summary>
		public sealed class Factory : IDocumentRendererFactory
		{
			public IDocumentRenderer Create(IApplicationContext context, DocumentModel document)
			{
				if (document == null) throw new ArgumentNullException(nameof(document));

				// Only RdfDocumentModel is accepted, because the renderer needs the
				// SectionDocument underneath it.
				if (!(document is RdfDocumentModel))
					throw new ArgumentException("Expected RdfDocumentModel document");

				var documentModel = (RdfDocumentModel)document;
				var doc = documentModel.Document;

				return new RdfDocumentRenderer(
					index =>
					{
						return RdfPageView.Create(doc.Pages[index]);
					}
				);
			}

			public IDocumentRenderer Create(IApplicationContext context, DocumentModel document, DeviceKind device) =>
				Create(context, document);

			/// <summary>Initializes a new instance of the <see cref="Factory"/> class.</summary>
			public Factory()
			{
			}
		}
	}
}
