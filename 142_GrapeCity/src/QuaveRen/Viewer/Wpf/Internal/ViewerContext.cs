/*
 * Builds the viewer's application context. A factory method fills a service container with copy,
 * search and print services and with the model as error handler. The context then creates report
 * models by document format, and renderers chosen by an attribute on the document's type. Each
 * renderer is wrapped so that it follows the view type of the model's current pane. The
 * synchronization context is taken from the constructing thread when that thread has one.
 */
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using System;
using System.Linq;
using System.Threading;
using GrapeCity.QuaveRen.Viewer.Common.Internal;
using System.Collections.Specialized;

namespace GrapeCity.QuaveRen.Viewer.Wpf.Internal
{
	internal sealed class ViewerContext : IApplicationContext
	{
		#region Fields

		private readonly ViewerModel _model;
		private readonly IServiceContainer _container;
		private SynchronizationContext _context;

		#endregion Fields

		#region Constructors

		/// <summary>
		/// Each call creates a fresh container, so contexts made here share no service instances.
		/// </summary>
		public static ViewerContext CreateViewerContext(ViewerModel model)
		{
			var container = new ServiceContainer();
			container.AddService<ICopySelectionService>(new ClipboardCopyService());
			container.AddService<ISearchService>(new DocumentSearchService());
			container.AddService<IPrintService>(new PrintService());
			// The model itself is registered as the error handler service.
			container.AddService<IErrorHandler>(model);
			
			return new ViewerContext(model, container);
		}

		#endregion Constructors

		public ViewerContext(ViewerModel model, IServiceContainer container)
		{
			_model = model;
			_container = container;
			// This may be null when the constructing thread has no synchronization context; the
			// Context getter tries again later.
			_context = SynchronizationContext.Current;
		}

		#region Methods

		public ReportModelBase CreateReport(DocumentFormat format)
		{
            switch (format)
			{
				case DocumentFormat.Rdf:
                    return new RdfDocumentReport(this.Context, _model);
                
                case DocumentFormat.Rpx:
                    return new RpxReport(this.Context, _model);
               
                case DocumentFormat.RDL:
                    // RDL reports start with an empty parameter collection.
                    NameValueCollection parameters = new NameValueCollection();
                    return new RdlReport(this.Context, _model, parameters);
               
                default:
					throw new NotSupportedException("Loader for this format is not supported");
			}
		}

		public IDocumentRenderer CreateRenderer(DocumentModel document)
		{
			if (document == null)
				throw new ArgumentNullException(nameof(document));

			// Because inherit is true, the search covers the document's runtime type and its base
			// classes, and the first matching attribute wins.
			var rendererAttribute = document.GetType()
				.GetCustomAttributes(typeof(DocumentRendererAttribute), true)
				.OfType<DocumentRendererAttribute>()
				.FirstOrDefault();
			
            // Activator needs the factory type to have a public parameterless constructor; a
            // missing attribute and a factory that returns null both end in the
            // NotSupportedException below.
            IDocumentRenderer renderer = rendererAttribute == null
                ? null
                : ((IDocumentRendererFactory) Activator.CreateInstance(rendererAttribute.RendererType))
                .Create(this, document);

            if (renderer == null)
				throw new NotSupportedException("Renderer for this format is not supported");

            // The lambda reads the current pane's view type each time it runs, not once here, so
            // the wrapper follows pane changes.
            renderer =
                new PageViewRenderer(renderer,
                    () => _model.CurrentPane.ViewType);
            return renderer;
		}

		/// <summary>
		/// This does the same lookup and wrapping as the overload above, but the factory also
		/// receives the target device.
		/// </summary>
		public IDocumentRenderer CreateRenderer(DocumentModel document, DeviceKind device)
        {
            if (document == null)
                throw new ArgumentNullException(nameof(document));

            var rendererAttribute = document.GetType()
                .GetCustomAttributes(typeof(DocumentRendererAttribute), true)
                .OfType<DocumentRendererAttribute>()
                .FirstOrDefault();

            IDocumentRenderer renderer = rendererAttribute == null
                ? null
                : ((IDocumentRendererFactory) Activator.CreateInstance(rendererAttribute.RendererType))
                .Create(this, document, device);

            if (renderer == null)
                throw new NotSupportedException("Renderer for this format is not supported");

            renderer =
                new PageViewRenderer(renderer,
                    () => _model.CurrentPane.ViewType);
            return renderer;
        }
		
		#endregion Methods

		#region Properties

		public IServiceContainer ServiceContainer => _container;

		#endregion Properties

		#region IApplicationContext Members

		public SynchronizationContext Context
		{
			// Captured in the constructor or on the first use that finds a current context; without
			// one a plain SynchronizationContext is used, which posts work to the thread pool.
			get { return _context ?? (_context = SynchronizationContext.Current) ?? new SynchronizationContext(); }
		}

		#endregion IApplicationContext Members
	}
}
