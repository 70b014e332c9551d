/*
 * Builds the WPF viewer's reports and renderers and holds the services and synchronization context
 * they receive. CreateViewerContext fills a service container with clipboard copy, document
 * search, WPF printing and the model as error handler. CreateReport chooses a report class from
 * the DocumentFormat. Both CreateRenderer overloads build a renderer through the factory named on
 * the document's type and wrap it in GraphicalRenderer.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Threading;
using GrapeCity.QuaveRen.Viewer.Win.Rdf;
using GrapeCity.QuaveRen.Viewer.Win.Rdlx;
using GrapeCity.QuaveRen.Viewer.Win.Rpx;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.QuaveRen.Viewer.Wpf
{
	// The Open XML package's root namespace DocumentFormat would be found first.
	using DocumentFormat = GrapeCity.Viewer.Common.DocumentFormat;
	sealed class WpfApplicationContext:IApplicationContext
	{
		readonly ViewerModel _model;
		/// <summary>
		/// Captured in the constructor when one exists; otherwise on the first use that finds one.
		/// </summary>
		SynchronizationContext _context;
		readonly IServiceContainer _container;

		public static WpfApplicationContext CreateViewerContext(ViewerModel model)
		{
			var container = new Win.WindowsServiceContainer();
			container.AddService<ICopySelectionService>(new ClipboardCopySelectionService());
			container.AddService<ISearchService>(new DocumentSearchService());
			container.AddService<IPrintService>(new WpfPrintService());
			container.AddService<IErrorHandler>(model);
			return new WpfApplicationContext(model, container);
		}

		public WpfApplicationContext(ViewerModel model, IServiceContainer container)
		{
			_model = model;
			_container = container;
			// On a thread that has a current context, such as a running WPF UI thread, that
			// context is kept; otherwise the field stays null until Context finds one.
			_context = SynchronizationContext.Current;
		}

		public ReportModelBase CreateReport(DocumentFormat format)
		{
			switch (format)
			{
			    case DocumentFormat.Rdf:
			        return new RdfDocumentReport(Context, _model);
				case DocumentFormat.Rpx:
                    return new RpxReport(Context, _model);
				case DocumentFormat.Rdlx:
                    // Rdlx reports start with an empty parameter collection, so no parameter
                    // values are supplied here.
                    var parameters = new NameValueCollection();
					return new RdlReport(Context, _model, parameters);
				default:
					// Any other format value ends in NotSupportedException rather than a null
					// report.
					throw new NotSupportedException("Loader for this format is not supported");
			}
		}

		public IDocumentRenderer CreateRenderer(DocumentModel document)
		{
			if (document == null)
				throw new ArgumentNullException("document");
			// Passing true also finds the attribute when it is declared on a base class; when
			// several match, the first one returned is used.
			var rendererAttr = document.GetType().GetCustomAttributes(typeof(DocumentRendererAttribute), true).OfType<DocumentRendererAttribute>().FirstOrDefault();
			IDocumentRenderer renderer = null;
			if (rendererAttr != null)
			{
				var rendererType = rendererAttr.RendererType;

				// The named type needs a public parameterless constructor and must implement
				// IDocumentRendererFactory, or this line throws.
				var factory = (IDocumentRendererFactory)Activator.CreateInstance(rendererType);
				renderer = factory.Create(this, document);
			}

			// Reached both when the type has no attribute and when the factory returns null.
			if (renderer == null)
				throw new NotSupportedException("Renderer for this format is not supported");
			renderer = new GraphicalRenderer(renderer);
			return renderer;
		}

		public IDocumentRenderer CreateRenderer(DocumentModel document, DeviceKind device)
		{
			if (document == null)
				throw new ArgumentNullException("document");
			var rendererAttr = document.GetType().GetCustomAttributes(typeof(DocumentRendererAttribute), true).OfType<DocumentRendererAttribute>().FirstOrDefault();
			IDocumentRenderer renderer = null;
			if (rendererAttr != null)
			{
				var rendererType = rendererAttr.RendererType;

				var factory = (IDocumentRendererFactory)Activator.CreateInstance(rendererType);
				// This is the same lookup as in the overload above, except that the factory also
				// receives the target device kind.
				renderer = factory.Create(this, document, device);
			}

			if (renderer == null)
				throw new NotSupportedException("Renderer for this format is not supported");
			renderer = new GraphicalRenderer(renderer);
			return renderer;
		}

		public IServiceContainer ServiceContainer
		{
			get { return _container; }
		}

		public SynchronizationContext Context
		{
			// Only a real current context is kept; without one, a plain
			// SynchronizationContext posts work to the thread pool, not to the UI thread.
			get { return _context ?? (_context = SynchronizationContext.Current) ?? new SynchronizationContext(); }
		}
	}
}
