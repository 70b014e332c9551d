/*
 * Contract for building an export viewer around a given Viewer instance.
 */
using GrapeCity.QuaveRen.Viewer.Win;
using GrapeCity.QuaveRen.Viewer.Win.Internal.Export;

namespace GrapeCity.QuaveRen.Design.Advanced
{
	public interface IExportViewerFactory
	{
		IExportViewer CreateExportViewer(Viewer.Win.Viewer viewer);
	}
}
