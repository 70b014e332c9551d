using GrapeCity.QuaveRen.Viewer.Win;
using GrapeCity.QuaveRen.Viewer.Win.Internal.Export;

namespace GrapeCity.QuaveRen.Design.Advanced
{
	/// <summary>
	/// This interface is used to create the viewer wich is using to create exported report in advance processing. 
	/// </summary>
	public interface IExportViewerFactory
	{
		/// <summary>
		/// Creates viewer.
		/// </summary>
		/// <param name="viewer">Source viewer instance.</param>
		/// <returns>Viewer instance to create exported report.</returns>
		IExportViewer CreateExportViewer(Viewer.Win.Viewer viewer);
	}
}
