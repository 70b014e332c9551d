/*
 * Holds the report's name, folder, language, user and execution time for expressions to read. The
 * first constructor copies these from another service when one is given, falling back to empty
 * strings and the current culture's name. The second constructor takes the folder and name
 * directly. ExecutionTime is always stamped with the local time at construction and never copied
 * from another service.
 */
using GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using System;
using System.ComponentModel;
using System.Globalization;

namespace GrapeCity.QuaveRen.Expressions
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class ReportInformationService : IReportInformationService
    {
        private string _userID;
        private readonly string _language;
        private readonly string _reportFolder;
        private readonly string _reportName;

        public ReportInformationService(IReportInformationService service = null)
        {
            ((IReportInformationService)this).ExecutionTime = DateTime.Now;
            _reportName = service?.ReportName ?? "";
            _reportFolder = service?.ReportFolder ?? "";
            _language = service?.Language ?? CultureInfo.CurrentCulture.Name;
            _userID = service?.UserID ?? "";
        }

        public ReportInformationService(string reportFolder, string reportName)
        {
            ((IReportInformationService)this).ExecutionTime = DateTime.Now;
            _reportName = reportName;
            _reportFolder = reportFolder;
            _language = CultureInfo.CurrentCulture.Name;
        }

        DateTime IReportInformationService.ExecutionTime { get; set; }

        string IReportInformationService.UserID
        {
            get
            {
                // The user ID is fetched from User.GetUserID on first read and then kept. The
                // second constructor leaves it null, so it is always fetched in that case, and an
                // empty result is fetched again on the next read.
                if (string.IsNullOrEmpty(_userID))
                {
                    _userID = User.GetUserID();
                }
                return _userID;
            }
        }

        string IReportInformationService.Language => _language;

        string IReportInformationService.ReportFolder => _reportFolder;

        string IReportInformationService.ReportName => _reportName;
    }
}
