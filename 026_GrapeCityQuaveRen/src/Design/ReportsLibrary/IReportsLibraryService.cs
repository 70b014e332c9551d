using System.ComponentModel;

namespace GrapeCity.QuaveRen.Design.ReportsLibrary
{
    /// <summary>
    /// Report Library service
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface IReportsLibraryService
    {
        /// <summary>
        /// Loads the report file path.
        /// </summary>
        /// <param name="reportPath">The report path.</param>
        void LoadReport(string reportPath);

        /// <summary>
        /// Loads the reports from folder.
        /// </summary>
        /// <param name="path">The path.</param>
        void LoadFromFolder(string path);

        /// <summary>
        /// Clears this instance.
        /// </summary>
        void Clear();
    }
}
