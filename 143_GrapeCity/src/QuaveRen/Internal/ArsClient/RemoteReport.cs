/*
 * Extends the report descriptor with the report's raw bytes, and can be built as a
 * property-by-property copy of an existing descriptor.
 */
namespace GrapeCity.QuaveRen.Internal.ArsClient
{
    using QuaveRen.ArsClient;

    public sealed class RemoteReport : RemoteReportDescriptor
    {
        public RemoteReport()
        {
        }

        /// <summary>
        /// Only the reference to ParametersValues is copied, so this object and the descriptor
        /// share the same sequence.
        /// </summary>
        public RemoteReport(RemoteReportDescriptor descriptor)
        {
            AuthToken = descriptor.AuthToken;
            ReportServerUrl = descriptor.ReportServerUrl;
            ReportName = descriptor.ReportName;
            ReportId = descriptor.ReportId;
            RevisionNumber = descriptor.RevisionNumber;
            UserName = descriptor.UserName;
            Password = descriptor.Password;
            UseCache = descriptor.UseCache;
            Timeout = descriptor.Timeout;
            ParametersValues = descriptor.ParametersValues;
        }

        /// <summary>
        /// The copy constructor does not set this, so it is null until it is assigned.
        /// </summary>
        public byte[] Data { get; set; }
    }
}
