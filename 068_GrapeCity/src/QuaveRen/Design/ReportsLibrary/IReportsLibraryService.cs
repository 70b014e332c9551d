/*
 * Reports library operations: load one report by path, load all reports from a folder, or clear
 * the library; the interface is hidden from editor browsing.
 */
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Design.ReportsLibrary
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface IReportsLibraryService
    {
        void LoadReport(string reportPath);
        void LoadFromFolder(string path);
        void Clear();
    }
}
