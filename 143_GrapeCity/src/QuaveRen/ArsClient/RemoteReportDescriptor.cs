/*
 * Holds what is needed to ask for a remote report: where the server is, a token or user
 * credentials, the report by name or id with an optional revision, parameter values, a timeout and
 * a cache flag.
 */
namespace GrapeCity.QuaveRen.ArsClient
{
    using GrapeCity.Viewer.Common;
    using System.Collections.Generic;

    public class RemoteReportDescriptor
    {
        public RemoteReportDescriptor()
        {
            // Caching is on by default, so a caller must set UseCache to false to turn it off.
            UseCache = true;
        }

        public IEnumerable<IParameter> ParametersValues { get; set; }
        public string ReportServerUrl { get; set; }
        public string AuthToken { get; set; }
        public long Timeout { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string ReportName { get; set; }
        public string ReportId { get; set; }
        public int? RevisionNumber { get; set; }
        public bool UseCache { get; set; }
    }
}
