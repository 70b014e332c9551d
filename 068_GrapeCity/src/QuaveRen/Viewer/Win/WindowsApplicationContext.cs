/*
 * Builds the viewer's application context with its Windows services registered: clipboard copying,
 * document search and printing. The model itself is registered as the error handler.
 */
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.QuaveRen.Viewer.Win
{
  internal sealed class WindowsApplicationContext : BaseApplicationContext
  {
    public WindowsApplicationContext(ViewerModel model, Common.IServiceContainer container)
      : base(model, container)
    {
    }

    public static WindowsApplicationContext CreateViewerContext(ViewerModel model)
    {
      var serviceContainer = new WindowsServiceContainer();

      // Services are keyed by their interface type and stored with Dictionary.Add, so each type
      // can be registered only once; a second registration throws.
      serviceContainer.AddService<Common.ICopySelectionService>(new ClipboardCopySelectionService());
      serviceContainer.AddService<Common.ISearchService>(new Common.DocumentSearchService());
      serviceContainer.AddService<Common.IPrintService>(new WindowsPrintService());
      serviceContainer.AddService<IErrorHandler>(model);

      return new WindowsApplicationContext(model, serviceContainer);
    }
  }
}
