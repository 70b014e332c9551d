/*
 * Uploads code-based reports in two steps. UploadAssembly stores the raw assembly as a Resource
 * with status Validating. It returns the resource id and the report classes that DescribeImpl
 * finds, each flagged Overwrite when a server report already has its name. The client then calls
 * CreateReports with that id and the chosen class names. That call marks the resource Actual,
 * describes the stored bytes again, adds or overwrites one Report per class and applies the
 * changes. After that, each saved report gets a cache policy, an audit entry and its ACL
 * rewritten.
 */
using System;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Collections.Generic;
using TeslaDb.Abstractions.Querying;
using TeslaDb.Common;
using TeslaDb.Linq;
using TeslaDb.Server;
using QuaveRen.Server.Errors;
using QuaveRen.Server.RestApi.DataContracts;
using QuaveRen.Server.Remoting.Controller;
using QuaveRen.Server.Documents;
using QuaveRen.Server.Storage;
using QuaveRen.Server.Validation;
using QuaveRen.Server.Validation.Describe;
using QuaveRen.Server.Configuration;
using QuaveRen.Server.Extensions;
using LinqExpressionVisitor = TeslaDb.Abstractions.Querying.LinqExpressionVisitor;
using QuaveRen.Server.Users;
using Microsoft.AspNet.SignalR;
using Microsoft.Owin;
using Owin.Routing;

namespace QuaveRen.Server.RestApi.Handlers
{
    using Owin;

    using Newtonsoft.Json.Linq;

    using QuaveRen.Server.RestApi.DataContracts;
    using QuaveRen.Server.RestApi;
    using System;
    using System.IO;
    using TeslaDb.Common;
    using TeslaDb.Server;

    using TeslaDb.Abstractions.Querying;

    using QuaveRen.Server.RestApi.Resources;
    using QuaveRen.Server.Documents;
    using QuaveRen.Server.Remoting.Controller;
    using QuaveRen.Server.Storage;
    using QuaveRen.Server.Query;
    using QuaveRen.Server.Validation.Describe;
    using QuaveRen.Server.Errors;
    using QuaveRen.Server.Ioc;
    using QuaveRen.Server.Permissions;
    using QuaveRen.Server.Users;
    using System.Collections.Generic;
    using QuaveRen.Server.Validation;

    internal class CodeBasedReportsApi : BaseApi
    {

        /// <summary>
        /// Both arguments are required; the injected controller service is kept for creating cache
        /// policies after reports are saved.
        /// </summary>
        public CodeBasedReportsApi(IOwinContext owinContext, IControllerService controllerService) : base(owinContext)
        {
            if (owinContext == null)
            {
                throw new ArgumentNullException("owinContext");
            }
            if (controllerService == null)
            {
                throw new ArgumentNullException("controllerService");
            }
            Controller = controllerService;
        }

        public IControllerService Controller { get; private set; }


        #region POST Routes

        [HttpPost]
        [Route("api/reports/assemblies")]
        public object UploadAssembly(Stream assemblyStream)
        {
            // The public route only opens a document session and delegates to the private static
            // overload with the request body stream.
            return OwinContext.OpenDocumentSession(session => UploadAssembly(session, assemblyStream));
        }

        [Route("api/reports/codebased")]
        [HttpPost]
        public DocumentId[] CreateReports(string assemblyResourceId, string[] classNames, string[] overwrite)
        {
           
            // Only null is rejected for the resource id, and classNames must hold at least one
            // entry; overwrite may be null or empty, meaning every class is added as a new report.
            if (assemblyResourceId == null)
            {
                throw new InvalidRequestException("Assembly resource id must be specified");
            }
            if (classNames == null || classNames.Length == 0)
            {
                throw new InvalidRequestException("Class names must be specified");
            }
                        
            return OwinContext.OpenDocumentSession(session => CreateReports(session, assemblyResourceId, classNames, overwrite));
        }

        private static object UploadAssembly(IDocumentSession session, Stream content)
        {
            // The whole stream is read into memory, and the assembly is rejected before anything
            // is stored if its description has fatal errors.
            var rawAssembly = content.ToByteArray();
            var describedAssembly = DescribeImpl.DescribeAssembly(rawAssembly);
            if (describedAssembly.ValidationResult.HasFatalErrors)
            {
                throw new ValidationException(describedAssembly.ValidationResult);
            }

            // The resource name is made unique within the Resource collection, starting from the
            // assembly's own name.
            Resource resourceCode = new Resource { Name = session.GetUniqueName(Conventions.GetCollectionName<Resource>(), describedAssembly.Name), MimeType = "application/x-microsoft.net.object.binary" };
            // The Validating status marks the stored assembly as pending; CreateReports switches
            // it to Actual.
            var assemblyId = session.Resources().Add(resourceCode, stream => stream.Write(rawAssembly, 0, rawAssembly.Length),"", DocumentStatus.Validating);

            var storedReports = describedAssembly.Reports.ToArray();
            // The name projection is deferred, so it is enumerated again for each described report
            // when the array is built at the return.
            var serverReportNames = session.GetCollection<Report>().Scan().Select(r => r.Value.Name);
            // Overwrite is true when a server report has exactly the same Name, e.g. described
            // "Sales" with a stored "Sales"; the client can then send that class name back in the
            // overwrite list.
            var reports = storedReports.Select(report => new
            {
                Name = report.Name,
                ClassName = report.ClassName,
                IsParametrized = report.IsParametrized,
                ValidationResult = report.ValidationResult,
                Overwrite = serverReportNames.Contains(report.Name)
            });
            return new { CodeResourceId = assemblyId, Reports = reports.ToArray() };
        }

        private DocumentId[] CreateReports(IDocumentSession session, string assemblyResourceId, string[] classNames, string[] overwrite)
        {
            var assemblyResource = session.Resources().Get(assemblyResourceId);
            if (assemblyResource == null)
                throw new DocumentNotFoundException(Conventions.GetCollectionName<Resource>(), assemblyResourceId);
            // The resource is marked Actual before any requested class is looked up or validated.
            session.Resources().ChangeStatus(assemblyResourceId, DocumentStatus.Actual);
            
            // The description is rebuilt from the stored bytes, so the classes and validation come
            // from the server copy, not from the client.
            var assemblyBytes = session.Resources().OpenContentRead(assemblyResource).ToByteArray();
            var describedAssembly = DescribeImpl.DescribeAssembly(assemblyBytes);

            var createdIds = new List<DocumentId>();
            // Classes are handled in request order; the first class that is not found or has fatal
            // errors throws and stops the loop before ApplyChanges is reached.
            foreach (var className in classNames)
            {
                // Matching is by exact class name, and the first match wins.
                var reportInfo = describedAssembly.Reports.FirstOrDefault(a => a.ClassName == className);
                if (reportInfo == null)
                {
                    throw new ArsException("CodeBasedReportClassNotFound", string.Format("Code-based report class '{0}' was not found in the assembly", className), new[]{className});
                }
                if (reportInfo.ValidationResult.HasFatalErrors)
                {
                    throw new ValidationException(reportInfo.ValidationResult);
                }
                var report = new Report()
                {
                    AssemblyResourceId = assemblyResourceId,
                    ClassName = reportInfo.ClassName,
                    Type = ReportType.CodeBased,
                    IsParametrized = reportInfo.IsParametrized
                };

                DocumentId savedReportId;
                // The overwrite list is matched against class names, e.g. overwrite ["Acme.Sales"]
                // affects only that class.
                if (overwrite != null && overwrite.Length > 0 && overwrite.Contains(className))
                {
                    // The existing report is looked up by the described report name, not by class
                    // name.
                    var existing = session.Reports().Find(r => r.Name == reportInfo.Name).FirstOrDefault();
                    if (existing == null)
                    {
                        // Nothing to overwrite, so the report is added under a unique name just
                        // like the non-overwrite path.
                        report.Name = session.GetUniqueName(Conventions.GetCollectionName<Report>(), reportInfo.Name);
                        savedReportId = session.Reports().Add(report);
                    }
                    else
                    {
                        // The existing report keeps its exact name, and Put receives the existing
                        // envelope along with its current content bytes.
                        var existingContent = session.GetContent(existing);

                        report.Name = reportInfo.Name;
                        savedReportId = session.Reports().Put(report, existing, existingContent.ToByteArray());
                    }
                }
                else
                {
                    report.Name = session.GetUniqueName(Conventions.GetCollectionName<Report>(), reportInfo.Name);
                    savedReportId = session.Reports().Add(report);
                }

                createdIds.Add(savedReportId);
            }
            // All added and overwritten reports are applied together, and only after that does the
            // loop below run on the saved ids.
            session.ApplyChanges();

            foreach (var reportId in createdIds)
            {
                // Each report gets a cache policy created with the caller's auth token and user
                // name, followed by an upload audit entry.
                Controller.CreateCachePolicy(AuthToken, reportId, CurrentUser.Name);
                AuditImpl.OnUpload<Documents.Report>(OwinContext, session, reportId);

                // The current ACL entries are read and then written back unchanged through
                // ReplaceAcl.
                var currentAcl = session.RetrieveAcl("reports", reportId).ToArray();
                session.ReplaceAcl("reports", reportId, currentAcl);
            }

            // The ids come back in the same order as classNames.
            return createdIds.ToArray();
        }
        #endregion
    }
}
