using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Viewer.Common
{
    /// <summary>
    /// Provides access to services associated with application lifecycle.
    /// </summary>
    public interface IApplicationContext
    {
        /// <summary>
        /// Gets the container of the application services.
        /// </summary>
        IServiceContainer ServiceContainer { get; }

        /// <summary>
        /// Returns SynchronizationContext, containing async context for application main thread.
        /// Use <see cref="System.Threading.SynchronizationContext.Post"/> method to exexute code in main application thread.
        /// </summary>
        System.Threading.SynchronizationContext Context { get; }

        /// <summary>
        /// Creates a new report model for specified document format.
        /// </summary>
        /// <param name="format">Report model format.</param>
        /// <returns>Newly created report model instance.</returns>
        Model.ReportModelBase CreateReport(DocumentFormat format);

        /// <summary>
        /// Creates a new renderer for specified document model.
        /// </summary>
        /// <param name="document">Document model to render.</param>
        /// <returns>Newly created document renderer instance.</returns>
        IDocumentRenderer CreateRenderer(Model.DocumentModel document);

        /// <summary>
        /// Creates a new renderer for specified document model and specified initial device kind.
        /// </summary>
        /// <param name="document">Document model to render.</param>
        /// <param name="device">Initial document device model.</param>
        /// <returns>Newly created document renderer instance.</returns>
        IDocumentRenderer CreateRenderer(Model.DocumentModel document, DeviceKind device);
    }

    /// <summary>
    /// Notifies listeners of dynamic changes, such as when items get added and removed or the whole list is refreshed.
    /// </summary>
    public interface INotifyCollectionChanged
    {
        /// <summary>
        /// Occurs when an item is added, removed, changed, moved, or the entire list is refreshed.
        /// </summary>
        event NotifyCollectionChangedEventHandler CollectionChanged;
    }

    /// <summary>
    /// Provides common logic for commands.
    /// </summary>
    public interface ICommand
    {
        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="parameter">Command parameter.</param>
        void Execute(object parameter);

        /// <summary>
        /// Determines whether the command can be executed.
        /// </summary>
        /// <param name="parameter">Command parameter.</param>
        /// <returns>True if command can be executed, false otherwise.</returns>
        bool CanExecute(object parameter);

        /// <summary>
        /// Occurs when the value of the <see cref="CanExecute(object)"/> method might change.
        /// </summary>
        event EventHandler CanExecuteChanged;
    }

    /// <summary>
    /// Defines a command, that can be explicitly requested for recalculation.
    /// </summary>
    public interface IDelegateCommand : ICommand
    {
        /// <summary>
        /// Recalculates the <see cref="ICommand.CanExecute(object)"/> value and notifies all subscribers.
        /// </summary>
        void RaiseCanExecuteChanged();
    }

    /// <summary>
    /// Provides access to copy selection service.
    /// </summary>
    public interface ICopySelectionService
    {
        /// <summary>
        /// Copies selected items to clipboard.
        /// </summary>
        /// <param name="selection">Selection to copy.</param>
        void CopySelection(Model.DocumentSelection selection);

        /// <summary>
        /// Copies the specified text to clipboard
        /// </summary>
        /// <param name="text">Text to copy.</param>
        void CopyToClipBoard(string text);
    }

    /// <summary>
    /// Provides common logic for document loading.
    /// </summary>
    public interface IDocumentLoader
    {
        /// <summary>
        /// Loads the document from ILoadableFromFileAndStream instance (Document model or report model).
        /// </summary>
        /// <param name="obj">Target object instance to fill.</param>
        void Load(ILoadableFromFileAndStream obj);

        /// <summary>
        /// Identifies document format of the source document.
        /// </summary>
        DocumentFormat DocumentFormat { get; }
    }

    /// <summary>
    /// Provides access to document page rendering service.
    /// </summary>
    public interface IDocumentRenderer
    {
        /// <summary>
        /// Renders page with specified number.
        /// </summary>
        /// <param name="index">Index of the page to render.</param>
        /// <returns>Page output.</returns>
        PageView RenderPage(int index);
    }

    /// <summary>
    /// Represents document renderer factory.
    /// </summary>
    public interface IDocumentRendererFactory
    {
        /// <summary>
        /// Creates a new document renderer for specified document.
        /// </summary>
        /// <param name="context">The application context container.</param>
        /// <param name="document">The intermediate document for rendering or export.</param>
        IDocumentRenderer Create(IApplicationContext context, Model.DocumentModel document);

        /// <summary>
        /// Creates a new document renderer for specified document with initial device kind.
        /// </summary>
        /// <param name="context">The application context container.</param>
        /// <param name="document">The intermediate document for rendering or export.</param>
        /// <param name="device">Initial document model device instance.</param>
        IDocumentRenderer Create(IApplicationContext context, Model.DocumentModel document, DeviceKind device);
    }

    /// <summary>
    /// Provides access to navigation history.
    /// </summary>
    public interface IHistoryApi
    {
        /// <summary>
        /// Gets number of stored instances in history collection.
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Gets position of current page/bookmark in history collection.
        /// </summary>
        int Position { get; }

        /// <summary>
        /// Navigates history context to next element, if possible, changes <see cref="Position"/> value accordingly.
        /// </summary>
        void MoveNext();

        /// <summary>
        /// Navigates history context to previous element, if possible, changes <see cref="Position"/> value accordingly.
        /// </summary>
        void MovePrev();

        /// <summary>
        /// Clears navigation history.
        /// </summary>
        void Clear();
    }

    /// <summary>
    /// Defines methods available for loadable object classes.
    /// </summary>
    public interface ILoadableFromFileAndStream
    {
        /// <summary>
        /// Loads instance members from specified file.
        /// </summary>
        /// <param name="f">The file to load data from.</param>
        void LoadFromFile(System.IO.FileInfo f);

        /// <summary>
        /// Loads instance members from specified stream.
        /// </summary>
        /// <param name="s">The stream to load data from.</param>
        void LoadFromStream(System.IO.Stream s);

        /// <summary>
        /// Loads instance members from specified stream and uri, representing stream origin.
        /// </summary>
        /// <param name="s">The stream to load data from.</param>
        /// <param name="baseUri">Base path to use for relative URIs.</param>
        void LoadFromStream(System.IO.Stream s, Uri baseUri);
    }

    /// <summary>
    /// Provides access to printing capabilities.
    /// </summary>
    public interface IPrintService
    {
        /// <summary>
        /// Initiates printing of specified document model.
        /// </summary>
        /// <param name="documentModel">Document to print.</param>
        /// <param name="reportModel">Report model associated with the document, required to calculate pages setup.</param>
        /// <param name="context">Application context. Must belong to the same domain object.</param>
        /// <param name="showPrintDialog">Specifies, whether print dialog should be shown to the user. Dialog provides printer and copies number selection.</param>
        /// <param name="showPrintProgressDialog">Specifies, whether print precoss should be monitored by shown modal window.</param>
        /// <param name="usePrintingThread">Specifies, whether print request shoud be issued in a dedicated spooler thread, not affecting the application main loop.</param>
        /// <returns>True, if pages were sent to the spooler, false otherwise.</returns>
        bool Print(Model.DocumentModel documentModel, Model.ReportModelBase reportModel, Common.IApplicationContext context,
            bool showPrintDialog, bool showPrintProgressDialog, bool usePrintingThread);

        /// <summary>
        /// Initiates printing of specified document model using specified printing settings.
        /// </summary>
        /// <param name="documentModel">Document to print.</param>
        /// <param name="reportModel">Report model associated with the document, required to calculate pages setup.</param>
        /// <param name="context">Application context. Must belong to the same domain object.</param>
        /// <param name="settings">Printing settings.</param>
        /// <returns>True, if pages were sent to the spooler, false otherwise.</returns>
        bool Print(Model.DocumentModel documentModel, Model.ReportModelBase reportModel, Common.IApplicationContext context,
            PrintingSettings settings);

        /// <summary>
        /// Provides a value indicating, how print service is capable of working properly.
        /// </summary>
        bool CanPrint { get; }
    }

    /// <summary>
    /// Provides access to search capabilites in document model.
    /// </summary>
    public interface ISearchService
    {
        /// <summary>
        /// Initiates the report search.
        /// </summary>
        /// <param name="document">The document instance to search in.</param>
        /// <param name="findOptions">The search options.</param>
        /// <param name="startFrom">The previous search result to continue search from. Pass null to start searching from the beginning.</param>
        /// <param name="maxCount">The number of results to return. Pass int.MaxValue to return all results.</param>
        /// <param name="handler">The handler to process results.</param>
        void Find(Model.DocumentModel document, Model.FindOptions findOptions, Model.SearchResult startFrom, int maxCount,
            Action<Model.DocumentModel, IEnumerable<Model.SearchResult>> handler);
    }

    /// <summary>
    /// Provides access to services associated with application container.
    /// </summary>
    public interface IServiceContainer
    {
        /// <summary>
        /// Adds or substitutes a container service.
        /// </summary>
        /// <typeparam name="T">Service type marker.</typeparam>
        /// <param name="serviceInstance">Service instance.</param>
        void AddService<T>(T serviceInstance);

        /// <summary>
        /// Removes a container service.
        /// </summary>
        /// <typeparam name="T">Service type marker.</typeparam>
        void RemoveService<T>();

        /// <summary>
        /// Gets a container service.
        /// </summary>
        /// <typeparam name="T">Service type marker.</typeparam>
        /// <returns>Service instance.</returns>
        T GetService<T>();
    }
}
