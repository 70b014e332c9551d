/*
 * A plain data holder for a report's name, parameters, exports and display options.
 */
using GrapeCity.QuaveRen.Document;

namespace GrapeCity.QuaveRen.Aspnetcore.Viewer.Services
{
    internal class ReportInfo
    {
        public string Name;
        public bool GalleyModeAllowed;
        public object[] Parameters;
        public string[] Exports;
        public string DisplayType;
        public string SizeType;
    }
}
