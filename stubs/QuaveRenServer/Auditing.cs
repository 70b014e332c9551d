// Stand-in for the report server's audit service (QuaveRen.Server.Auditing), which writes who did
// what to the audit database: the contract the REST API records through, and its records. The
// server registers the service when auditing is on; the REST API skips auditing without it.
using TeslaDb.Common;

namespace QuaveRen.Server.Auditing
{
    public enum AuditActionType
    {
        AuditSwitch, DataSourceSchemaRequested, ExecuteDataSetQuery, ExecuteDataSetQueryStarted, GenerateConnectionSchema,
        GetDataSetQueryColumnsStarted, GetDataSetQuerySchema, GetDataSourceSchema, JobManage, JobStart, Login, Logoff,
        ModelCloned, ModelCreated, Print, ReportExported, ReportPrint, ReportRendered, ReportUpdated, ResourceDeleted,
        ResourceDownloaded, ResourceOverwritten, ResourceUploaded, Start, Switched, ValidateDataSetQuery, ValidateDataSetQueryStarted
    }

    public enum AuditRequestSource
    {
        RestApi, Rest, AdminConsole, System, ViewerHostServices, WebDesigner, WebDesignerRest
    }

    public class RequestOperationContext
    {
        public AuditActionType ActionType { get; set; }
        public AuditRequestSource RequestSource { get; set; }
        public string User { get; set; }
        public string Email { get; set; }
        public string Details { get; set; }
        public string ClientIp { get; set; }
        public string ServerIp { get; set; }
    }

    /// <summary>The context of an operation the server does itself (switching auditing).</summary>
    public class ServiceOperationContext : RequestOperationContext { }

    public class AuditRecord
    {
        public string Id { get; set; }
        public RequestOperationContext OperationContext { get; set; }
    }

    public interface IAuditingService
    {
        void Audit<T>(IUser user, IDocumentEnvelope<T> document, AuditRequestSource source, AuditActionType actionType);
        void AuditRequestInfo(string recordId, IUser user, AuditRequestSource source, AuditActionType actionType);
        void Log(AuditRecord record);
    }
}
