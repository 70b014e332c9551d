/*
 * Builds viewer pages for a page document. The nested Factory checks that the document is both a
 * page document and a renderer provider. It then creates a renderer holding the document, the
 * document's image rendering extension and the target device. RenderPage reads one page's paper
 * size from the document and passes it, with the page index, to a new RdlxPageView, which later
 * draws the page through that same extension. The two-argument Create uses the screen as the
 * device.
 */
using System;
using GrapeCity.QuaveRen.Extensibility;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Rendering.IO;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Licensing;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model.DocumentModel;
using SmartAssembly.Attributes;

namespace GrapeCity.QuaveRen.Viewer.Win.Rdlx
{
	[DoNotObfuscateType]
	internal sealed class RdlxDocumentRenderer : IDocumentRenderer
	{
		/// <summary>
		/// Private, so instances come only from Factory.Create, after both interface checks have
		/// passed.
		/// </summary>
		private RdlxDocumentRenderer(IPageDocument document, IImageRenderingExtension renderer, DeviceKind device)
		{
			_documentModel = document;
			_renderExt = renderer;
			_device = device;
		}

		public PageView RenderPage(int index)
		{
			var layoutPage = _documentModel.GetPage(index);
			// The layout page is read only for its paper size in inches; the drawing itself goes
			// through the extension by index.
			return new RdlxPageView(_renderExt, index, layoutPage.PaperInfo.SizeIn, _device);
		}

		#region Constructions (1)

		/// <summary>
		/// Creates renderers for page documents.
		/// </summary>
		public sealed class Factory : IDocumentRendererFactory
		{
			#region Implementation of IDocumentRendererFactory

			/// <summary>
			/// Creates renderer.
			/// </summary>
			/// <param name="context">Application context.</param>
			/// <param name="document">Document to render.</param>
			/// <returns>IDocumentRenderer instance</returns>
			public IDocumentRenderer Create(IApplicationContext context, DocumentModel document)
			{
				return Create(context, document, DeviceKind.Screen);
			}

			public IDocumentRenderer Create(IApplicationContext context, DocumentModel document, DeviceKind device)
			{
				if (document == null)
					throw new ArgumentNullException("document");

				// The document must implement both interfaces, and failing either check raises
				// ArgumentException before a renderer exists.
				var pageDoc = document as IPageDocument;
				if (pageDoc == null)
					throw new ArgumentException("Expected IPageDocument");

				var rendererProvider = document as IRendererProvider;
				if (rendererProvider == null)
					throw new ArgumentException("Expected IRendererProvider");

				return new RdlxDocumentRenderer(pageDoc, rendererProvider.Renderer, device);
			}

			#endregion
		}

		#endregion Constructions

		#region Fields (3)

		private readonly DeviceKind _device;
		private readonly IPageDocument _documentModel;
		private readonly IImageRenderingExtension _renderExt;
		#endregion Fields

	}
}
