using System.ComponentModel;

namespace GrapeCity.QuaveRen.Design.ReportsLibrary
{
	/// <summary>
	/// Interface to Reports Library.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public interface IReportsLibraryService
	{
		/// <summary>
		/// Loads a report into the Reports Library.
		/// </summary>
		/// <param name="reportPath">Report path</param>
		void LoadReport(string reportPath);

		/// <summary>
		/// Loads reports into the Reports Library from the specified folder.
		/// </summary>
		/// <param name="path">Folder name</param>
		void LoadFromFolder(string path);

		/// <summary>
		/// Clears the Reports Library.
		/// </summary>
		void Clear();
	}
}
