/*
 * Builds report models and renderers for the viewer. Every report and renderer it creates shares
 * one ViewerModel, one service container and one synchronization context. CreateReport picks a
 * concrete report class by document format. Both CreateRenderer overloads look up a
 * DocumentRendererAttribute on the document's runtime type, create the factory type it names and
 * ask that factory for a renderer. BeginInvoke queues work through the same context the reports
 * receive.
 */
using System;
using System.Linq;
using System.Threading;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.QuaveRen.Viewer.Win.Rdf;
using GrapeCity.QuaveRen.Viewer.Win.Rpx;
using GrapeCity.QuaveRen.Viewer.Win.Rdlx;

namespace GrapeCity.QuaveRen.Viewer.Win
{
	// The Open XML package's root namespace DocumentFormat would be found first.
	using DocumentFormat = GrapeCity.Viewer.Common.DocumentFormat;
	internal abstract class BaseApplicationContext: IApplicationContext
	{
		protected readonly ViewerModel Model;
		SynchronizationContext? _context;
		protected readonly IServiceContainer Container;

		protected BaseApplicationContext(ViewerModel model, IServiceContainer container)
		{
			Model = model;
			Container = container;
			// Taken on the constructing thread, so later posts return to that thread's context
			// when it has one; it may be null here.
			_context = SynchronizationContext.Current;
		}

		/// <summary>
		/// Captured in the constructor when one exists; otherwise on the first read that finds one.
		/// Without one, a plain SynchronizationContext is used, which posts work to the thread pool.
		/// </summary>
		public SynchronizationContext Context => _context ?? (_context = SynchronizationContext.Current) ?? new SynchronizationContext();

		public ReportModelBase CreateReport(DocumentFormat format)
		{
			switch (format)
			{
				case DocumentFormat.Rdf:
					return new RdfDocumentReport(Context, Model);
				case DocumentFormat.Rpx:
					return new RpxReport(Context, Model);
				case DocumentFormat.Rdlx:
					// The model is cast to IDocumentConsumer, so a model without that interface
					// throws InvalidCastException on this branch only.
					return new RdlReport(Context, (IDocumentConsumer)Model);
			}
			// Any other format, including an undefined enum value, ends here.
			throw new NotSupportedException("Loader for this format is not supported");
		}

		public IDocumentRenderer CreateRenderer(DocumentModel document)
		{
			if (document == null) throw new ArgumentNullException(nameof(document));

			// The lookup includes inherited attributes, and the first match wins. The named type
			// needs a public parameterless constructor and must implement
			// IDocumentRendererFactory, or the call throws.
			var attribute = document.GetType().GetCustomAttributes(typeof(DocumentRendererAttribute), true).OfType<DocumentRendererAttribute>().FirstOrDefault();
			return attribute != null ?
				((IDocumentRendererFactory)Activator.CreateInstance(attribute.RendererType)).Create(this, document) :
				throw new NotSupportedException("Renderer for this format is not supported");
		}

		/// <summary>
		/// Same lookup as the overload above, but the target device is passed on to the factory.
		/// </summary>
		public IDocumentRenderer CreateRenderer(DocumentModel document, DeviceKind device)
		{
			if (document == null)
				throw new ArgumentNullException(nameof(document));

			var attribute = document.GetType().GetCustomAttributes(typeof(DocumentRendererAttribute), true).OfType<DocumentRendererAttribute>().FirstOrDefault();
			return attribute != null
				? ((IDocumentRendererFactory)Activator.CreateInstance(attribute.RendererType)).Create(this, document, device)
				: throw new NotSupportedException("Renderer for this format is not supported");
		}

		public IServiceContainer ServiceContainer => Container;

		public void BeginInvoke(Action action)
		{
			// The action travels as the post's state rather than as a capture. Post returns
			// without waiting for it to run.
			Context.Post(obj => ((Action)obj)(), action);
		}
	}
}
