using System.Threading;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.Viewer.Common
{

    /// <summary>
    /// Describes an object which can serve as a context for viewer outside
    /// of the components that use it.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Application context serves as a connector between the domain components
    /// (renderers, printers, search engine etc) on the one hand and the viewer
    /// framework and UI on the other. It signifies that the components need not be
    /// aware of each other and still can interop seamlessly.
    /// </para>
    /// <para>
    /// It supports dependency injection by implementing the service container.
    /// Only a core set of services supposed to be available from the container.
    /// They should be introduced in the context implementation class and added
    /// to the container instance on creation...
    /// </para>
    /// </remarks>
    public interface IApplicationContext
    {

        /// <summary>
        /// Creates a model for parameterized report of the given document format.
        /// </summary>
        ReportModelBase CreateReport(DocumentFormat format);

        /// <summary>
        /// Creates a renderer for the given document.
        /// </summary>
        IDocumentRenderer CreateRenderer(DocumentModel document);

        /// <summary>
        /// The container of services for the current context and document.
        /// </summary>
        IServiceContainer ServiceContainer { get; }

        /// <summary>
        /// Context used to post work back to the UI thread.
        /// </summary>
        SynchronizationContext Context { get; }

    }

}
