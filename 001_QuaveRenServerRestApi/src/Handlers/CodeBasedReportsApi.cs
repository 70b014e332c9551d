/*
 * Lets clients register compiled code-based reports in two calls. UploadAssembly reads the
 * uploaded assembly, describes and validates it, stores it as a hidden resource and returns that
 * resource id with each report class found, flagged where a server report of the same name exists.
 * CreateReports takes that id and the chosen class names, marks the resource Ready and adds or
 * overwrites one Report document per class. After the session changes are applied, it creates a
 * cache policy, an audit entry and an ACL rewrite for each new report. Both endpoints do their
 * work inside a document session opened on the request context.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using QuaveRen.Server.Auditing;
using QuaveRen.Server.Common;
using QuaveRen.Server.Documents;
using QuaveRen.Server.Errors;
using QuaveRen.Server.Extensions;
using QuaveRen.Server.Remoting.Controller;
using QuaveRen.Server.RestApi.Servicing;
using QuaveRen.Server.Storage;
using QuaveRen.Server.Validation.Describe;
using Microsoft.Owin;
using Owin.Routing;
using TeslaDb.Common;
using TeslaDb.Linq;
using TeslaDb.Server;

namespace QuaveRen.Server.RestApi.Handlers
{    
    internal class CodeBasedReportsApi : BaseApi
    {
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

            this.Controller = controllerService;
        }

        public IControllerService Controller { get; private set; }
        
        /// <summary>
        /// The result of the session callback is returned as the response body.
        /// </summary>
        [Route(@"api/reports/assemblies")]
        [HttpPost]
        public object UploadAssembly(Stream assemblyStream)
        {
            return OwinContext.OpenDocumentSession(session =>
            {
                return UploadAssembly(session, assemblyStream);
            });
        }

        [Route(@"api/reports/codebased")]
        [HttpPost]
        public DocumentId[] CreateReports(
            string assemblyResourceId, 
            string[] classNames,
            string[] overwrite)
        {
            // Only a null resource id is rejected here; an unknown id fails later with
            // DocumentNotFoundException. Class names must be present and non-empty.
            if (assemblyResourceId == null)
            {
                throw new InvalidRequestException("Assembly resource id must be specified");
            }

            if (classNames == null || classNames.Length == 0)
            {
                throw new InvalidRequestException("Class names must be specified");
            }

            return OwinContext.OpenDocumentSession(session =>
            {
                return CreateReports(session, assemblyResourceId, classNames, overwrite);
            });
        }

        private static object UploadAssembly(IDocumentSession session, Stream content)
        {            
            // The whole upload is held in memory because the same bytes are used both to describe
            // the assembly and to store it.
            byte[] rawAssembly = content.ToByteArray();
            var assemblyInfo = DescribeImpl.DescribeAssembly(rawAssembly);

            // Any fatal validation error stops the upload before anything is stored.
            if (assemblyInfo.ValidationResult.HasFatalErrors)
            {
                throw new ValidationException(assemblyInfo.ValidationResult);
            }

            var resource = new Resource
            {                
                Name = UploadExt.GetUniqueName(session, Conventions.GetCollectionName<Resource>(), assemblyInfo.Name),
                MimeType = "application/x-microsoft.net.object.binary"
            };
            // The assembly is stored hidden. It becomes Ready only when reports are created
            // from it.
            DocumentId resourceId = ArsDocumentCollections.Resources(session).Add(resource, stream =>
            {
                stream.Write(rawAssembly, 0, rawAssembly.Length);
            }, "", DocumentStatus.Hidden);

            CodeReportInfo[] reportInfos = assemblyInfo.Reports.ToArray();
            // All server report names are scanned; the lookup runs again for each report info when
            // the results are turned into an array below.
            var serverReportNames = session.GetCollection<Report>().Scan().Select(r => r.Value.Name);
            // isOverwrite only tells the client that a report of that name already exists; nothing
            // is replaced until CreateReports is called with the class in overwrite.
            var codeReports = reportInfos.Select((report) =>
                new
                {
                    report.Name,
                    className = report.ClassName,
                    isParametrized = report.IsParametrized,
                    validationResult = report.ValidationResult,
                    isOverwrite = serverReportNames.Contains(report.Name)
                });
            return new
            {
                assemblyResourceId = resourceId,
                results = codeReports.ToArray()
            };
        }

        private DocumentId[] CreateReports(IDocumentSession session, string assemblyResourceId, string[] classNames, string[] overwrite)
        {
            var assemblyRes = ArsDocumentCollections.Resources(session).Get(assemblyResourceId);
            if (assemblyRes == null)
            {
                throw new DocumentNotFoundException(Conventions.GetCollectionName<Resource>(), assemblyResourceId);
            }
            
            ArsDocumentCollections.Resources(session).ChangeStatus(assemblyResourceId, DocumentStatus.Ready);

            // The assembly is described again from the stored bytes, so report data comes from the
            // saved resource and not from the client.
            var assemblyInfo = DescribeImpl.DescribeAssembly(
                ArsDocumentCollections.Resources(session).OpenContentRead(assemblyRes).ToByteArray());

            List<DocumentId> reportIds = new List<DocumentId>();
            foreach (var className in classNames)
            {
                // The first report whose class name matches is used; an unknown class throws and
                // stops the whole request, together with any reports not yet processed.
                var reportInfo = assemblyInfo.Reports.FirstOrDefault(a => a.ClassName == className);
                if (reportInfo == null)
                {
                    throw new ArsException("CodeBasedReportClassNotFound", 
                        string.Format("Code-based report class '{0}' was not found in the assembly", className),
                        new string[] { className });
                }

                if (reportInfo.ValidationResult.HasFatalErrors)
                {
                    throw new ValidationException(reportInfo.ValidationResult);
                }

                var report = new Report
                {
                    AssemblyResourceId = assemblyResourceId,
                    ClassName = reportInfo.ClassName,
                    Type = ReportType.CodeBasedReport,
                    IsParametrized = reportInfo.IsParametrized
                };

                DocumentId reportId;
                // overwrite holds class names, but the existing document is then looked up by the
                // report's Name.
                if (overwrite != null && overwrite.Length > 0 && overwrite.Contains(className))
                {
                    // Retrieve the existing document to overwrite
                    var existing = ArsDocumentCollections.Reports(session).Find(r => r.Name == reportInfo.Name).FirstOrDefault();
                    // If no report with that name exists, overwrite behaves like a normal add
                    // under a unique name.
                    if (existing == null)
                    {
                        report.Name = UploadExt.GetUniqueName(session, Conventions.GetCollectionName<Report>(), reportInfo.Name);
                        reportId = ArsDocumentCollections.Reports(session).Add(report, null, null, DocumentStatus.Ready);
                    }
                    else
                    {
                        // The existing content bytes are passed back through Put, so the replaced
                        // report keeps its name and content while its fields are taken from the
                        // new Report.
                        var content = session.GetContent(existing);
                        report.Name = reportInfo.Name;
                        reportId = UploadExt.Put(ArsDocumentCollections.Reports(session), report, existing, content.ToByteArray(), null, DocumentStatus.Ready);
                    }
                }
                else
                {
                    // Without overwrite, a name clash gives the new report a unique name instead
                    // of replacing the existing one.
                    report.Name = UploadExt.GetUniqueName(session, Conventions.GetCollectionName<Report>(), reportInfo.Name);
                    reportId = ArsDocumentCollections.Reports(session).Add(report, null, null, DocumentStatus.Ready);
                }

                reportIds.Add(reportId);
            }
            
            // Changes are applied first, so the new report ids exist before cache policies, audit
            // entries and ACLs refer to them.
            session.ApplyChanges();
                        
            foreach (DocumentId reportId in reportIds)
            {
                Controller.CreateCachePolicy(AuthToken, reportId, CurrentUser.Name);

                AuditImpl.OnUpload<Report>(OwinContext, session, reportId);

                // ToArray reads the current ACL entries in full before ReplaceAcl writes them back
                // for the same report.
                var acl = AclHelpers.RetrieveAcl(session, "reports", reportId).ToArray();
                AclHelpers.ReplaceAcl(session, "reports", reportId, acl);
            }
            
            return reportIds.ToArray();
        }        
    }
}
