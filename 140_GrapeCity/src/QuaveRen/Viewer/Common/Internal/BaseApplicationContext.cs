/*
 * Gives a viewer report loaders chosen by document format, renderers found through an attribute on
 * the document's type, and a way to post work to a synchronization context. The model and service
 * container passed to the constructor are shared by every report it creates. The context captured
 * at construction, or later on first use, is handed to each report and used by BeginInvoke.
 */
using System;
using System.Linq;
using System.Threading;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.QuaveRen.Viewer.Common.Internal
{
    public abstract class BaseApplicationContext : IApplicationContext
    {
        protected readonly ViewerModel Model;

        /// <summary>
        /// The plain fallback context is never stored here, so a later call on a thread that has a
        /// current context can still capture it.
        /// </summary>
        SynchronizationContext _context;
        /// <summary>
        /// Captured in the constructor when one exists; otherwise on the first use that finds one.
        /// Without one it falls back to a plain SynchronizationContext.
        /// </summary>
        public SynchronizationContext Context => _context ?? (_context = SynchronizationContext.Current) ?? new SynchronizationContext();

        protected readonly IServiceContainer Container;
        protected BaseApplicationContext(ViewerModel model, IServiceContainer container)
        {
            Model = model;
            Container = container;
            _context = SynchronizationContext.Current;
        }

        /// <summary>
        /// Any format other than Rdf, Rpx and Rdlx throws NotSupportedException. Reading Context
        /// here may capture a context if none was stored yet.
        /// </summary>
        public ReportModelBase CreateReport(DocumentFormat format)
        {
            switch (format)
            {
                case DocumentFormat.Rdf:
                    return new RdfDocumentReport(Context, Model);
                case DocumentFormat.Rpx:
                    return new RpxReport(Context, Model);
                case DocumentFormat.Rdlx:
                    // The model is cast to IDocumentConsumer for this report, so a model that does
                    // not implement it throws InvalidCastException.
                    return (ReportModelBase)new RdlReport(Context, (IDocumentConsumer)Model);
                default:
                    throw new NotSupportedException("Loader for this format is not supported");
            }
        }

        public IDocumentRenderer CreateRenderer(DocumentModel document)
        {
            if (document == null)
                throw new ArgumentNullException(nameof(document));

            // Takes the first DocumentRendererAttribute on the document's runtime type, inherited
            // ones included. A new factory is built on every call, so the named type needs a
            // public parameterless constructor and must implement IDocumentRendererFactory.
            DocumentRendererAttribute attr = document.GetType().GetCustomAttributes(typeof(DocumentRendererAttribute), true)
                .OfType<DocumentRendererAttribute>().FirstOrDefault();
            if (attr != null)
            {
                IDocumentRendererFactory factory = (IDocumentRendererFactory)Activator.CreateInstance(attr.RendererType);
                return factory.Create(this, document);
            }
            throw new NotSupportedException("Renderer for this format is not supported");
        }

        /// <summary>
        /// Does the same lookup as the overload above, but passes the device kind on to the
        /// factory.
        /// </summary>
        public IDocumentRenderer CreateRenderer(DocumentModel document, DeviceKind device)
        {
            if (document == null)
                throw new ArgumentNullException(nameof(document));

            DocumentRendererAttribute attr = document.GetType().GetCustomAttributes(typeof(DocumentRendererAttribute), true)
                .OfType<DocumentRendererAttribute>().FirstOrDefault();
            if (attr != null)
            {
                IDocumentRendererFactory factory = (IDocumentRendererFactory)Activator.CreateInstance(attr.RendererType);
                return factory.Create(this, document, device);
            }
            throw new NotSupportedException("Renderer for this format is not supported");
        }

        public IServiceContainer ServiceContainer => Container;

        /// <summary>
        /// Queues the action without waiting for it. The action travels as the state object and is
        /// cast back in the callback. With the plain fallback context, Post runs it on the thread
        /// pool.
        /// </summary>
        public void BeginInvoke(Action action) => Context.Post(obj => ((Action)obj)(), action);
    }
}
