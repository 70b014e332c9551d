/*
 * Builds the Windows viewer context: a WindowsServiceContainer holding clipboard copying, document
 * search and Windows printing, plus the model itself as error handler, all passed to the base
 * context.
 */
namespace GrapeCity.QuaveRen.Viewer.Win
{
    using GrapeCity.Viewer.Common;
    using GrapeCity.Viewer.Common.Model;

    internal sealed class WindowsApplicationContext : BaseApplicationContext
    {
        public WindowsApplicationContext(ViewerModel model, IServiceContainer container) : base(model, container)
        {
        }

        public static WindowsApplicationContext CreateViewerContext(ViewerModel model)
        {
            var container = new WindowsServiceContainer();
            container.AddService<ICopySelectionService>(new ClipboardCopySelectionService());
            container.AddService<ISearchService>(new DocumentSearchService());
            container.AddService<IPrintService>(new WindowsPrintService());
            // Each interface can be added once, since a second AddService for the same type makes
            // the dictionary throw.
            container.AddService<IErrorHandler>(model);
            return new WindowsApplicationContext(model, container);
        }
    }
}
