using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.ReportsCore.Rendering.Components.ToC;
using System;
using GrapeCity.QuaveRen.Layout;
using GrapeCity.QuaveRen.Servicing;

namespace GrapeCity.QuaveRen.Rendering
{
    /// <summary>
    /// Factory for the generation of <see cref="ITocList"/> based on <see cref="IReport"/>
    /// </summary>
    public static class TocListFactory
    {
        /// <summary>
        /// Creates <see cref="ITocList"/>.
        /// </summary>
        /// <param name="report">Report that contains toc marks definitions.</param>
        /// <param name="snapshot">Collection of toc marks that corresponds to a given report.</param>
        /// <param name="serviceProvider">Service container to which service implementing <see cref="IDocumentMapProvider"/> will be added.</param>
        /// <returns>Instance of <see cref="ITocList"/>.</returns>
        public static ITocList Create(IReport report, ITocList snapshot, IServiceProvider serviceProvider)
        {
            DocumentMapContext context;

            if (report == null) throw new ArgumentNullException(nameof(report));
            if (snapshot == null) throw new ArgumentNullException(nameof(snapshot));
            if (serviceProvider == null) throw new ArgumentNullException(nameof(serviceProvider));
            
            // An existing document map provider means the tracking services are already
            // registered, so the new list reads that provider's map instead of building a second
            // one.
            var documentMapProvider = serviceProvider.GetService(typeof(IDocumentMapProvider)) as IDocumentMapProvider;

            if (documentMapProvider != null)
            {
                return new TocListImpl(report, snapshot, () => documentMapProvider.DocumentMap,
                    Lazy.Value(snapshot.Levels));
            }

            // The context is created only when no provider exists; it owns the anchors and the
            // document map that the new list will read.
            context = new DocumentMapContext(report);
            
            // Registration happens only if the provider is also a service container; otherwise the
            // list still works from its own context, but page processing never feeds its anchors.
            if (serviceProvider.GetService(typeof(IServiceContainer)) is IServiceContainer serviceContainer)
            {
                // The same anchors object is registered under two service types, so page
                // processing and anchor lookups share one instance.
                serviceContainer.AddService(typeof(ILayoutPageProcessor), context.Anchors);
                serviceContainer.AddService(typeof(AnchorTrackingService), context.Anchors);
                serviceContainer.AddService(typeof(IDocumentMapProvider), context);
            }

            // The map is read through a delegate, so each read sees the map as it stands then, not
            // as it was at creation.
            return new TocListImpl(
                report,
                snapshot,
                () => context.DocumentMap,
                Lazy.Value(snapshot.Levels));
        }
    }
}
