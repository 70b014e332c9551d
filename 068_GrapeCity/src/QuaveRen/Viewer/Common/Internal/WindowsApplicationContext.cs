/*
 * Builds a WindowsApplicationContext whose service container supplies clipboard copy, document
 * search and printing services. The viewer model itself is registered as the error handler.
 */
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.QuaveRen.Viewer.Common.Internal
{
	public sealed class WindowsApplicationContext : BaseApplicationContext
	{
		public WindowsApplicationContext(ViewerModel model, IServiceContainer container) : base(model, container)
		{
		}

		public static WindowsApplicationContext CreateViewerContext(ViewerModel model)
		{
			var container = new WindowsServiceContainer();
			container.AddService<ICopySelectionService>(new ClipboardCopySelectionService());
			container.AddService<ISearchService>(new DocumentSearchService());
			container.AddService<IPrintService>(new PrintService());
			// The model handles errors, so errors raised through the context surface on the viewer
			// model.
			container.AddService<IErrorHandler>(model);

			return new WindowsApplicationContext(model, container);
		}
	}
}
