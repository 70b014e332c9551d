using System.Windows.Forms;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.QuaveRen.Viewer.Common.Internal
{
    /// <summary>
    ///     Provides Windows-specific application context extensions for the viewer.
    /// </summary>
    /// <seealso cref="BaseApplicationContext" />
    public sealed class WindowsApplicationContext : BaseApplicationContext
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WindowsApplicationContext"/> class.
        /// </summary>
        /// <param name="model">The viewer model.</param>
        /// <param name="container">The viewer services container.</param>
        public WindowsApplicationContext(ViewerModel model, IServiceContainer container) : base(model, container) { }

        /// <summary>
        /// Creates an context for viewer with Windows services.
        /// </summary>
        /// <param name="model">The viewer model.</param>
        public static WindowsApplicationContext CreateViewerContext(ViewerModel model)
        {
            // Each call builds a new container with its own service instances, so contexts never
            // share services.
            var container = new ViewerServiceContainer();
            container.AddService<ICopySelectionService>(new CopySelectionService());
            container.AddService<ISearchService>(new DocumentSearchService());
            container.AddService<IPrintService>(new PrintService());
            container.AddService<IPrintDialogOwner>(new PrintDialogOwner());
            // The viewer model itself is registered as the error handler, not a separate object.
            container.AddService<IErrorHandler>(model);
            return new WindowsApplicationContext(model, container);
        }
    }
}
