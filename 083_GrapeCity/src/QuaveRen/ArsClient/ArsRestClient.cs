/*
 * Wraps a RestClient to talk to a report server over REST. It connects with either a token or a
 * user name and password, maps each document type to a resource path, and uploads, updates and
 * downloads document content. It also runs server jobs by posting a request and polling until the
 * job finishes. All of this shares one _restClient field: it is null while disconnected, replaced
 * on each connect, and cleared on logout or a failed connect. Most methods use that field
 * directly, so a Connect call must succeed first. Server errors reach HandleRestClientException,
 * which turns them into typed exceptions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Security.Authentication;
using System.Text;
using GrapeCity.QuaveRen.ArsClient.Client;
using GrapeCity.QuaveRen.ArsClient.Resources;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.ReportsCore;
using GrapeCity.QuaveRen.ReportsCore.Tools;
using GrapeCity.QuaveRen.Viewer.Win.Ars;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using HttpStatusCode = System.Net.HttpStatusCode;

namespace GrapeCity.QuaveRen.ArsClient
{
    /// <summary>
    /// Represents the QuaveRen Report Server client control that encapsulates a RESTful client
    /// and allows you to request operations on server.
    /// </summary>
    public class ArsRestClient
    {
        /// <summary>
        /// Response header read by CheckArsVersion, matched case-insensitively. A response is
        /// accepted only when the major version in this header equals the major version of the
        /// executing assembly.
        /// </summary>
        private const string ArsVersionHeader = "X-ARS-Version";

        /// <summary>
        /// Account and theme paths are absolute and used as they are; document paths below are
        /// joined with relative segments through BuildPath.
        /// </summary>
        private const string LoginPath = "/api/accounts/login";
        private const string CheckLoginPath = "/api/accounts/check";
        private const string LogoutPath = "/api/accounts/logout";
        private const string TagsPath = "/api/tags";
        private const string ReportsPath = "/api/reports";
        private const string ThemesPath = "/api/themes";
        private const string DefaultThemesPath = "/api/themes/default";

        /// <summary>
        /// Relative segment appended to a document type path, for example BuildPath("/api/reports",
        /// "abc/versions") gives "/api/reports/abc/versions".
        /// </summary>
        private const string VersionsPath = "{0}/versions";

        /// <summary>
        /// Has no id placeholder, because new content is posted to the collection itself, for
        /// example "/api/reports/content".
        /// </summary>
        private const string UploadContentPath = "content";
        /// <summary>
        /// Update and download use the same template; for download the id may carry a ".version"
        /// suffix from GetVersionedId.
        /// </summary>
        private const string UpdateContentPath = "{0}/content";
        private const string DownloadContentPath = "{0}/content";

        /// <summary>
        /// Each job type below has a pair of paths: the first is posted to start the job, and the
        /// second is polled with the RequestId the server returns.
        /// </summary>
        private const string DataSourcesPath = "/api/datasources";
        private const string TestConnectionPath = "/api/datasources/jobs/connect";
        private const string TestConnectionAwaitPath = "/api/datasources/jobs/connect/{0}";

        private const string DataSourceSchemaPath = "/api/datasources/{0}/schema";
        private const string DataSourceSchemaAwaitPath = "/api/datasources/schema/{0}";

        private const string DataSetsPath = "/api/datasets";

        private const string ValidateQueryPath = "/api/datasources/{0}/query/validate";
        private const string ValidateQueryAwaitPath = "/api/datasources/query/validate/{0}";

        private const string ExecuteQueryPath = "/api/datasources/{0}/query/execute";
        private const string ExecuteQueryAwaitPath = "/api/datasources/query/execute/{0}";

        private const string QuerySchemaPath = "/api/datasources/{0}/query/schema";
        private const string QuerySchemaAwaitPath = "/api/datasources/query/schema/{0}";

        private const string StoredProcedureParametersPath = "/api/datasources/{0}/storedprocedure/parameters";
        private const string StoredProcedureParametersAwaitPath = "/api/datasources/storedprocedure/parameters/{0}";

        /// <summary>
        /// Both parameter templates are relative and are joined to ReportsPath, so a report id
        /// "abc" gives "/api/reports/abc/parameters".
        /// </summary>
        private const string ParametersPath = "{0}/parameters";
        private const string ValidateParametersPath = "{0}/parameters/validateValues";
        private const string RenderingPath = "/api/reports/{0}/jobs/render";
        private const string RenderingAwaitPath = "/api/reports/jobs/render/{0}";

        private const string DataSnapshotPath = "/api/reports/{0}/jobs/snapshot/";
        private const string DataSnapshotAwaitPath = "/api/reports/jobs/snapshot/{0}";

        private const string UserPath = "/api/user";

        private const string StyleSheetsPath = "/api/stylesheets";
        private const string ImagesPath = "/api/images";

        /// <summary>
        /// JSON keys and error codes that DoTask and HandleRestClientException look up in server
        /// error bodies.
        /// </summary>
        private const string ValidationFailed = "ValidationFailed";
        private const string Error = "Error";
        private const string ErrorCode = "ErrorCode";
        private const string ErrorsInfo = "ErrorsInfo";
        private const string Type = "Type";
        private const string ErrorParameters = "ErrorParameters";
        private const string MasterReportNotFound = "MasterReportNotFound";
        private const string AccessDenied = "AccessDenied";
        /// <summary>
        /// Unlike the other codes here, this one only fills the message text and leads to no
        /// dedicated exception type.
        /// </summary>
        private const string DataSetNotFound = "ReportError.DataSetNotFound";
        private const string InvalidKeyInConnectionString = "ReportError.InvalidKeyInConnectionString";
        private const string AuthenticationFailed = "AuthenticationFailed";

        /// <summary>
        /// Null means not connected, which is what IsConnected reports. Endpoint reads this field
        /// without a null check, so read it only while connected.
        /// </summary>
        private RestClient _restClient;

        /// <summary>
        /// Gets authentication token.
        /// </summary>
        public string AuthToken => _restClient?.AuthToken;

        /// <summary>
        /// Gets endpoint.
        /// </summary>
        public string Endpoint => _restClient.Endpoint;

        /// <summary>
        /// Gets a value indicating whether rest client was connected to server.
        /// </summary>
        public bool IsConnected => _restClient != null;

        /// <summary>
        /// Gets document by name.
        /// </summary>
        /// <typeparam name="T">Document type.</typeparam>
        /// <param name="name">Document name.</param>
        /// <param name="version">Document version.</param>
        /// <returns>Document with specified name and version. If version is not specified, then the latest version is found.</returns>
        public T GetDocumentByName<T>(string name, int? version) where T : ArsDocument
        {
            // The name selector is always sent. The version parameter is added only when a version
            // is given; otherwise the server picks which version matches.
            var query = new ArsQuery().AddSelector(ArsJsonSelector.ByName(name));
            if (version != null)
                query.AddParameter("version", version.Value);
            // The server returns an array; the first element is taken, or null when the array is
            // empty.
            return _restClient.Get<T[]>(GetPath<T>(), query.ToUri()).FirstOrDefault();
        }

        internal T[] GetDocumentVersions<T>(string id) where T : ArsDocument
        {
            // An empty id would collapse the path to "/api/reports//versions"-style gaps, so it is
            // rejected before the request is sent.
            if (string.IsNullOrEmpty(id))
                throw new ArgumentException("Id can't be empty");

            return _restClient.Get<T[]>(BuildPath(GetPath<T>(), string.Format(VersionsPath, id)), null);
        }

        /// <summary>
        /// Uploads document content into server.
        /// </summary>
        /// <param name="docsPath">Report docs path.</param>
        /// <param name="query">Query.</param>
        /// <param name="content">Document content.</param>
        /// <returns>Document identifier.</returns>
        private string UploadDocumentContent(string docsPath, string query, byte[] content)
        {
            // Posts the raw bytes with the prepared query string and returns only the Id from the
            // server's response.
            return _restClient.Post<ArsIdResponse>(BuildPath(docsPath, UploadContentPath), query, content).Id;
        }

        /// <summary>
        /// Uploads document content into server.
        /// </summary>
        /// <typeparam name="T">Document type.</typeparam>
        /// <param name="document">Document to upload.</param>
        /// <param name="createNew">If true, document with version of 1 will be created.</param>
        /// <param name="overwrite">
        /// If true and document exists then new version will be created;
        /// If false and document exists then <see cref="DocumentExistsException"/> will be thrown.
        /// </param>
        /// <returns>Id of uploaded document.</returns>
        public string UploadDocumentContent<T>(T document, bool createNew = false, bool overwrite = false) where T : ArsDocument
        {
            // Only reports carry a comment and tags; for every other document type both stay null
            // and are left out of the query.
            if (document == null)
                throw new ArgumentNullException(nameof(document));
            string comment = null;
            string tagId = null;
            if (document is ArsReport report)
            {
                comment = report.Metadata.Comment;
                // Only the first tag is sent, and a report with no tags sends none.
                tagId = report.Tags.FirstOrDefault();
            }

            // createNew takes precedence over overwrite: createNew=true with overwrite=true still
            // yields New, which is sent as "new".
            var overwriteBehavior = createNew ? OverwriteBehavior.New : overwrite ? OverwriteBehavior.Yes : OverwriteBehavior.No;
            // Content is sent as UTF-8 bytes. Empty content becomes an empty array and is rejected
            // by the overload below.
            return UploadDocumentContent(GetPath<T>(), Encoding.UTF8.GetBytes(document.Content), document.Name, document.Description, comment, tagId, overwriteBehavior);
        }

        private string UploadDocumentContent(string docsPath, byte[] content, string name, string description, string comment, string tagId, OverwriteBehavior overwriteBehavior)
        {
            // This is the only upload path that checks the connection before validating its
            // arguments; the other public methods use _restClient directly.
            if (!IsConnected)
                throw new ArsException("Connection is closed.");
            if (content == null || content.Length == 0)
                throw new ArgumentException("Doc content can't be empty");
            if (string.IsNullOrEmpty(name))
                throw new ArgumentException("Doc name can't be empty");

            var overwriteBehaviorValue = GetOverwriteBehaviorValue(overwriteBehavior);
            // name, description and overwrite are always sent, while comment and tagId are sent
            // only when they are non-empty.
            var query = new ArsQuery()
                .AddParameter("name", name)
                .AddParameter("description", description)
                .AddParameter("overwrite", overwriteBehaviorValue);
            if (!string.IsNullOrEmpty(comment))
                query.AddParameter("comment", comment);
            if (!string.IsNullOrEmpty(tagId))
                query.AddParameter("tagId", tagId);
            return UploadDocumentContent(docsPath, query.ToUri(), content);
        }

        /// <summary>
        /// Uploads document content into server (as temporary).
        /// </summary>
        /// <typeparam name="T">Document type.</typeparam>
        /// <param name="content">Document content.</param>
        /// <param name="reportName">Report name.</param>
        /// <returns>Document identifier.</returns>
        public string UploadTemporaryDocument<T>(byte[] content, string reportName = null) where T : ArsDocument
        {
            // Temporary uploads skip the name and content checks, so reportName may be null here.
            if (!IsConnected)
                throw new ArsException("Connection is closed.");

            var query = new ArsQuery()
                        .AddParameter("temporary", "true")
                        .AddParameter("name", reportName);
            return UploadDocumentContent(GetPath<T>(), query.ToUri(), content);
        }

        /// <summary>
        /// Updates document content in server.
        /// </summary>
        /// <typeparam name="T">Document type.</typeparam>
        /// <param name="id">Document id.</param>
        /// <param name="content">Updated document content.</param>
        /// <param name="description">Updated document description.</param>
        /// <param name="comment">Updated document comment.</param>
        public void UpdateDocWithContent<T>(string id, byte[] content, string description, string comment) where T : ArsDocument
        {
            // Unlike the upload path there is no connection check, so this method requires an open
            // connection.
            if (string.IsNullOrEmpty(id))
                throw new ArgumentException("Doc id can't be empty");
            if (content == null || content.Length == 0)
                throw new ArgumentException("Doc content can't be empty");
            var query = new ArsQuery()
                .AddParameter("description", description)
                .AddParameter("comment", comment)
                .ToUri();
            // PUT target is "{type path}/{id}/content". Description and comment are both passed to
            // AddParameter even when they are null.
            _restClient.Put(BuildPath(GetPath<T>(), string.Format(UpdateContentPath, id)), query, content);
        }

        /// <summary>
        /// Gets document content by specified document id.
        /// </summary>
        /// <typeparam name="T">Document type.</typeparam>
        /// <param name="id">Document identifier.</param>
        /// <param name="version">Document version.</param>
        /// <returns>Document content as a string.</returns>
        internal string GetDocumentContent<T>(string id, int? version = null) where T : ArsDocument
            => GetDocumentContent(GetPath<T>(), id, version);

        private string GetDocumentContent(string documentsPath, string id, int? version)
        {
            if (string.IsNullOrEmpty(id))
                throw new ArgumentException("Id can't be empty");
            // The body comes back as a string; the version, when given, is folded into the id
            // segment.
            return
                _restClient.Get<string>(BuildPath(documentsPath, string.Format(DownloadContentPath, GetVersionedId(id, version))),
                    null);
        }

        /// <summary>
        /// Builds the id segment used in document paths. For example ("abc", 3) gives "abc.3", and
        /// ("abc", null) gives "abc".
        /// </summary>
        private static string GetVersionedId(string id, int? version)
        {
            if (version == null)
                return id;

            return $"{id}.{version}";
        }

        /// <summary>
        /// Gets document content stream by specified document id.
        /// </summary>
        /// <typeparam name="T">Document type.</typeparam>
        /// <param name="id">Document identifier.</param>
        /// <returns>Document content stream.</returns>
        public Stream GetDocumentContentStream<T>(string id) where T : ArsDocument
        {
            if (string.IsNullOrEmpty(id))
                throw new ArgumentException("Id can't be empty");
            // No version is accepted here, so the path always targets the unversioned id.
            var res = _restClient.Get(BuildPath(GetPath<T>(), string.Format(DownloadContentPath, id)), null);
            // Any status other than 200 yields null rather than a stream, so callers must check
            // the result for null.
            return res.StatusCode == HttpStatusCode.OK ? res.Stream : null;
        }

        /// <summary>
        /// Gets report parameters.
        /// </summary>
        /// <param name="reportId">Report identifier.</param>
        /// <returns>Report parameters.</returns>
        public ArsParameterInfo[] GetReportParameters(string reportId)
        {
            // Only null is rejected; an empty id is not checked here.
            if (reportId == null) throw new ArgumentNullException(nameof(reportId));
            return _restClient.Get<ArsParameterInfo[]>(BuildPath(GetPath<ArsReport>(), string.Format(ParametersPath, reportId)), null);
        }

        /// <summary>
        /// Validates parameters.
        /// </summary>
        /// <param name="reportId">Report identifier.</param>
        /// <param name="parameters">Report parameters.</param>
        /// <returns>Report parameters.</returns>
        public ArsParameterInfo[] ValidateReportParameters(string reportId, IEnumerable<ArsParameter> parameters)
        {
            if (reportId == null) throw new ArgumentNullException(nameof(reportId));
           
            // Parameters are serialized to a UTF-8 JSON body and posted to
            // "/api/reports/{id}/parameters/validateValues". The server answers with parameter
            // info.
            var content = _restClient.Serializer.Serialize(parameters, Encoding.UTF8);
            return _restClient.Post<ArsParameterInfo[]>(BuildPath(GetPath<ArsReport>(), string.Format(ValidateParametersPath, reportId)), null, content);
        }

        /// <summary>
        /// Gets document by identifier.
        /// </summary>
        /// <typeparam name="T">Document type.</typeparam>
        /// <param name="id">Document id.</param>
        /// <param name="version">Document version.</param>
        /// <returns>Document.</returns>
        public T GetDocument<T>(string id, int? version = null) where T : ArsDocument
        {
            if (string.IsNullOrEmpty(id))
                throw new ArgumentException("Id can't be empty");
            // With a version, the path becomes "/api/reports/abc.2", for example; without one, it
            // becomes "/api/reports/abc".
            return _restClient.Get<T>(BuildPath(GetPath<T>(), GetVersionedId(id, version)), null);
        }

        /// <summary>
        /// Gets documents by specified query.
        /// </summary>
        /// <typeparam name="T">Document type.</typeparam>
        /// <param name="query">Get documents query (see <see cref="ArsJsonSelector"/> type for more info).</param>
        /// <returns>Collection of documents.</returns>
        public T[] GetDocuments<T>(string query = null) where T : ArsDocument => _restClient.Get<T[]>(GetPath<T>(), query);

        /// <summary>
        /// Updates document content.
        /// </summary>
        /// <typeparam name="T">Document type.</typeparam>
        /// <param name="document">Document to update.</param>
        public void UpdateDocumentContent<T>(T document) where T : ArsDocument
        {
            // document itself is not null-checked, and only Id and Content are validated.
            if (string.IsNullOrEmpty(document.Id))
                throw new ArgumentException("Doc id can't be empty");
            if (string.IsNullOrEmpty(document.Content))
                throw new ArgumentException("Doc content can't be empty");
            // The query string is built by hand here rather than through ArsQuery, so the
            // description is escaped explicitly. A null description is sent as "description=", and
            // no comment is sent.
            var encodedDescription = Uri.EscapeDataString(document.Description ?? string.Empty);
            var content = Encoding.UTF8.GetBytes(document.Content);
            _restClient.Put(BuildPath(GetPath<T>(), string.Format(UpdateContentPath, document.Id)),
                            $"description={encodedDescription}", content);
        }

        /// <summary>
        /// Gets the default theme.
        /// </summary>
        /// <returns>Default theme.</returns>
        public ArsTheme GetDefaultTheme() => _restClient.Get<ArsTheme>(DefaultThemesPath, null);

        /// <summary>
        /// Occurs when client connected to the server.
        /// </summary>
        public event ArsConnectedEventHandler Connected;

        /// <summary>
        /// Occurs when client disconnected from the server.
        /// </summary>
        public event EventHandler Disconnected;

        /// <summary>
        /// Connects to the server using an authentication token.
        /// </summary>
        /// <param name="endpoint">Server address.</param>
        /// <param name="authToken">Authentication token.</param>
        /// <returns>True if operation succeed; otherwise, false.</returns>
        public bool ConnectToServer(string endpoint, string authToken)
        {
            // LogOut ends any previous session first. The connection state is then decided only by
            // this call.
            try
            {
                LogOut();
                // An empty token is reported through Disconnected and a false result; no request
                // is made.
                if (string.IsNullOrEmpty(authToken))
                {
                    OnDisconnected();
                    return false;
                }

                _restClient = CreateRestClient(endpoint);

                // The token must be set before the check call so that the check request is
                // authenticated with it.
                _restClient.AuthToken = authToken;

                // An invalid token throws; the catch below clears the client, raises Disconnected
                // and rethrows. As a result, this method returns false only for an empty token.
                if (!_restClient.Get<ArsCheckLoginResponse>(CheckLoginPath, string.Empty).Valid)
                    throw new InvalidOperationException("Invalid auth token.");
            }
            catch
            {
                _restClient = null;
                OnDisconnected();
                throw;
            }

            // No user name is known when connecting by token, so Connected reports an empty one.
            OnConnected(endpoint, string.Empty);

            return true;
        }

        /// <summary>
        /// Connects to the server using user name and password.
        /// </summary>
        /// <param name="endpoint">Server address.</param>
        /// <param name="userName">User name</param>
        /// <param name="password">Password</param>
        /// <returns>True if operation succeed; otherwise, false.</returns>
        public bool ConnectToServer(string endpoint, string userName, string password)
        {
            try
            {
                LogOut();
                // Missing credentials behave like the empty-token case: Disconnected is raised and
                // false is returned.
                if (string.IsNullOrEmpty(userName) || string.IsNullOrEmpty(password))
                {
                    OnDisconnected();
                    return false;
                }

                _restClient = CreateRestClient(endpoint);
                // The login response's token becomes the client's AuthToken. Any failure,
                // including an exception thrown by HandleRestClientException, falls into the
                // catch, which leaves the client null.
                _restClient.AuthToken = _restClient.Post<ArsAuthToken>(LoginPath, string.Empty, new ArsCredentials(userName, password)).Token;
            }
            catch
            {
                _restClient = null;
                OnDisconnected();
                throw;
            }
            OnConnected(endpoint, userName);

            return true;
        }

        private void LogOut()
        {
            try
            {
                // AuthToken is null-safe, so this covers both no client and an unauthenticated
                // client. In that case the method returns without raising Disconnected.
                if (string.IsNullOrEmpty(AuthToken))
                    return;
                // Sends the current token to the logout endpoint. If this call throws, the
                // exception is swallowed and the field keeps its old client, but Disconnected is
                // still raised below.
                _restClient?.Post(LogoutPath, null, new ArsAuthToken(AuthToken));
                _restClient = null;
            }
            catch { /* do nothing */ }
            OnDisconnected();
        }

        private void OnConnected(string endpoint, string userName)
        {
            Connected?.Invoke(this, new ArsConnectedEventArgs(endpoint, userName));
        }

        private void OnDisconnected()
        {
            Disconnected?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Maps the enum to the lowercase strings sent as the upload's "overwrite" parameter.
        /// </summary>
        private string GetOverwriteBehaviorValue(OverwriteBehavior overwriteBehavior)
        {
            switch (overwriteBehavior)
            {
                case OverwriteBehavior.Yes:
                    return "yes";
                case OverwriteBehavior.No:
                    return "no";
                case OverwriteBehavior.New:
                    return "new";
                default:
                    return null;
            }
        }

        /// <summary>
        /// Joins the non-empty segments with "/" and does not trim slashes. For example,
        /// ("/api/reports", null) gives "/api/reports", and ("/api/reports", "abc/content") gives
        /// "/api/reports/abc/content".
        /// </summary>
        private static string BuildPath(params string[] path) =>
            string.Join("/", path.Where(s => !string.IsNullOrEmpty(s)).ToArray());

        /// <summary>
        /// Compares exact types, so a subclass of a listed document type, or ArsDocument itself,
        /// throws NotSupportedException.
        /// </summary>
        private static string GetPath<T>() where T : ArsDocument
        {
            if (typeof(T) == typeof(ArsImage))
                return ImagesPath;
            if (typeof(T) == typeof(ArsStyleSheet))
                return StyleSheetsPath;
            if (typeof(T) == typeof(ArsDataSet))
                return DataSetsPath;
            if (typeof(T) == typeof(ArsDataSource))
                return DataSourcesPath;
            if (typeof(T) == typeof(ArsReport))
                return ReportsPath;
            if (typeof(T) == typeof(ArsTag))
                return TagsPath;
            if (typeof(T) == typeof(ArsTheme))
                return ThemesPath;
            throw new NotSupportedException("Unknown doc type: " + typeof(T));
        }

        /// <summary>
        /// Keyed by request type, with ArsDataSource standing for the test-connection request.
        /// Templates that contain {0} expect the caller's routeParameter.
        /// </summary>
        private static string GetTaskPath<T>()
        {
            if (typeof(T) == typeof(ArsValidateQueryRequest))
                return ValidateQueryPath;
            if (typeof(T) == typeof(ArsExecuteQueryRequest))
                return ExecuteQueryPath;
            if (typeof(T) == typeof(ArsQuerySchemaRequest))
                return QuerySchemaPath;
            if (typeof(T) == typeof(ArsGetDataSourceSchemaRequest))
                return DataSourceSchemaPath;
            if (typeof(T) == typeof(ArsDataSource))
                return TestConnectionPath;
            if (typeof(T) == typeof(ArsStoredProcedureParametersRequest))
                return StoredProcedureParametersPath;
            if (typeof(T) == typeof(ArsDataSnapshotRequest))
                return DataSnapshotPath;
            if (typeof(T) == typeof(ArsRenderRequest))
                return RenderingPath;
            throw new NotSupportedException("Unknown task type: " + typeof(T));
        }

        /// <summary>
        /// Must list the same types as GetTaskPath. If a type is missing here, polling throws only
        /// after the job has already been posted.
        /// </summary>
        private static string GetTaskAwaitPath<T>()
        {
            if (typeof(T) == typeof(ArsValidateQueryRequest))
                return ValidateQueryAwaitPath;
            if (typeof(T) == typeof(ArsExecuteQueryRequest))
                return ExecuteQueryAwaitPath;
            if (typeof(T) == typeof(ArsQuerySchemaRequest))
                return QuerySchemaAwaitPath;
            if (typeof(T) == typeof(ArsGetDataSourceSchemaRequest))
                return DataSourceSchemaAwaitPath;
            if (typeof(T) == typeof(ArsDataSource))
                return TestConnectionAwaitPath;
            if (typeof(T) == typeof(ArsStoredProcedureParametersRequest))
                return StoredProcedureParametersAwaitPath;
            if (typeof(T) == typeof(ArsDataSnapshotRequest))
                return DataSnapshotAwaitPath;
            if (typeof(T) == typeof(ArsRenderRequest))
                return RenderingAwaitPath;
            throw new NotSupportedException("Unknown task type: " + typeof(T));
        }

        /// <summary>
        /// Does a query to server.
        /// </summary>
        /// <typeparam name="T">The type of request.</typeparam>
        /// <typeparam name="TR">The type of the expected response.</typeparam>
        /// <param name="request">The parameters of request.</param>
        /// <param name="routeParameter">Route parameter.</param>
        /// <returns>The task result.</returns>
        public ArsTaskResult<TR> DoTask<T, TR>(T request, string routeParameter = null) where TR : class
        {
            // The data source id, or the report id, goes into {0}. TestConnectionPath has no
            // placeholder, so its formatting changes nothing.
            var url = GetTaskPath<T>();
            if (routeParameter != null)
                url = string.Format(url, routeParameter);
            var result = _restClient.Post(url, null, request);
            // 202 means the job is still running. Each poll reads RequestId from the latest
            // response, and the loop blocks the caller until another status arrives.
            while (result.StatusCode == HttpStatusCode.Accepted)
            {
                url = string.Format(GetTaskAwaitPath<T>(), result.GetJsonValue<string>("RequestId"));
                result = _restClient.Get(url, null);
            }

            // errorText stays empty when the final response has no JSON body, so the result is
            // then read from the raw stream.
            string errorText = string.Empty;
            if (result.Json != null)
            {
                errorText = result.GetJsonValue<string>(Error);

                var errorCode = result.GetJsonValue<string>(ErrorCode);
                var errorParameters = result.GetJsonValue<JArray>(ErrorParameters);

                // When an error code is present, its localized resource text replaces the server's
                // Error text; if no resource exists for the code, the server text is kept.
                if (!string.IsNullOrEmpty(errorCode))
                    errorText = GetLocalizedErrorText(errorText, errorCode);

                // For this code the first error parameter is appended to the message. A null array
                // appends nothing, while an empty array makes First throw.
                if (errorCode == InvalidKeyInConnectionString)
                {
                    var errorParameter = errorParameters?.Select(x => x.Value<string>()).First();
                    errorText += errorParameter;
                }

                // Only a non-200 response with non-empty text is returned as an error without a
                // result. A 200 response that carries error text still yields a result, with Error
                // set.
                if (result.StatusCode != HttpStatusCode.OK && !string.IsNullOrEmpty(errorText))
                {
                    return new ArsTaskResult<TR>
                    {
                        Error = errorText
                    };
                }
            }

            // When the caller asks for a Stream, the raw response stream is handed back as it is,
            // without deserialization.
            if (typeof(TR) == typeof(Stream))
            {
                return new ArsTaskResult<TR>
                {
                    Result = result.Stream as TR,
                    Error = !string.IsNullOrEmpty(errorText) ? errorText : string.Empty
                };
            }

            // Otherwise the response body is deserialized as JSON into TR with the client's
            // serializer.
            return new ArsTaskResult<TR>
            {
                Result = _restClient.Serializer.Deserialize<TR>(new JsonTextReader(new StreamReader(result.Stream))),
                Error = !string.IsNullOrEmpty(errorText) ? errorText : string.Empty
            };
        }

        internal ArsUser GetUser()
        {
            // Unlike most members, this throws a clear exception when there is no connection.
            if (_restClient == null)
                throw new InvalidOperationException("There is no connection.");
            return _restClient.Get<ArsUser>(UserPath, null);
        }

        /// <summary>
        /// Determines whether user has administration privileges.
        /// </summary>
        /// <returns>True if user has administration privileges, not otherway.</returns>
        public bool IsAdmin() => GetUser().IsAdmin();

        /// <summary>
        /// Class represents ARS errors.
        /// </summary>
        public class ErrorCodes
        {
            /// <summary>
            /// An item name is invalid.
            /// </summary>
            public const string InvalidName = "InvalidName";
        }

        /// <summary>
        /// Translated to its query value by GetOverwriteBehaviorValue; which value is used is
        /// chosen from the createNew and overwrite flags.
        /// </summary>
        private enum OverwriteBehavior
        {
            Yes,
            No,
            New
        }

        /// <summary>
        /// Class represents remote report exception,
        /// which is thrown when something goes wrong on server side.
        /// </summary>
        public class RemoteReportException : Exception
        {
            /// <summary>Initializes a new instance of the <see cref="RemoteReportException"/> class.
            /// </summary>
            /// <param name="message">The error message that explains the reason for the exception.</param>
            public RemoteReportException(string message)
                : base(message)
            {
                
            }
        }

        /// <summary>
        /// Shape of the first ErrorsInfo entry in a ValidationFailed response. Json.NET fills it by
        /// property name, and IsFatal is not read in this class.
        /// </summary>
        private class ErrorInfo
        {
            public string ErrorCode { get; set; }
            public List<string> Parameters { get; set; }
            public bool IsFatal { get; set; }
        }

        /// <summary>
        /// Passed to RestClient as its error callback. It maps the server's error body to typed
        /// exceptions, and every path through it ends in a throw.
        /// </summary>
        private void HandleRestClientException(RestClient.RestClientException ex)
        {
            // Network-level failures raise Disconnected, while HTTP error responses
            // (ProtocolError) do not. In either case the field is left set.
            if (ex.Status != WebExceptionStatus.ProtocolError)
                OnDisconnected();

            // Without a dictionary body there is nothing to map, so the original exception is
            // rethrown.
            if (!(ex.ResponseContent is IDictionary<string, object> error))
                throw ex;

            // Computed once and then used as a format template by several branches below.
            var localizedErrorText = GetLocalizedErrorText(error);

            // A missing key yields a default pair, so the value is null instead of an exception
            // being thrown.
            object type = error.FirstOrDefault(x => x.Key == Type).Value;

            var parameters = error.FirstOrDefault(x => x.Key == ErrorParameters).Value as JArray;

            var errorCode = error.FirstOrDefault(x => x.Key == ErrorCode).Value?.ToString();
            var errorInfo = error.FirstOrDefault(x => x.Key == ErrorsInfo).Value;
            // Matched by short type name and only when there are exactly two parameters. For
            // example, ["Report","abc"] fills {0} and {1} of the localized text.
            if (type is string && type.ToString() == typeof(DocumentNotFoundException).Name && parameters != null && parameters.Count == 2)
            {
                var v = parameters.Select(x => x.Value<string>()).ToArray();
                throw new DocumentNotFoundException(string.Format(localizedErrorText, v[0], v[1]), v[0], v[1]);
            }
            else if (type as string == typeof(DataSourceException).FullName)
            {
                throw new DataSourceException(localizedErrorText);
            }
            else if (errorCode == ValidationFailed && errorInfo != null)
            {
                // The first ErrorsInfo entry is turned back into JSON text and then deserialized
                // into ErrorInfo. If the result is null, execution falls through to the generic
                // throws below.
                var errorInfoValue = ((JContainer)errorInfo).FirstOrDefault().ToString();
                var info = JsonConvert.DeserializeObject<ErrorInfo>(errorInfoValue);
                if (info != null)
                {
                    // The inner error code is localized, and the outer localized text is used as a
                    // fallback. A single parameter is formatted into {0}; any other count leaves
                    // the text unformatted.
                    string errMsg = info.Parameters.Count == 1 ? string.Format(GetLocalizedErrorText(localizedErrorText, info.ErrorCode), info.Parameters[0]) : GetLocalizedErrorText(localizedErrorText, info.ErrorCode);
                    throw new ValidationErrorException(errMsg, info.ErrorCode, info.Parameters);
                }
            }
            else if (errorCode == MasterReportNotFound)
            {
                throw new MasterReportNotFoundException();
            }
            else if (errorCode == AccessDenied)
            {
                // The first parameter, if any, fills {0} in the localized access-denied text.
                string path = parameters?.Select(x => x.Value<string>()).FirstOrDefault();
                throw new AccessDeniedException(string.Format(localizedErrorText, path));
            }
            else if (errorCode == DataSetNotFound)
            {
                // Only the message is refined here. Execution continues to the generic throws
                // below, which use the filled-in text.
                var notFound = parameters?.Select(x => x.Value<string>()).FirstOrDefault();
                localizedErrorText = string.Format(localizedErrorText, notFound);
            }
            else if (errorCode == AuthenticationFailed)
            {
                throw new AuthenticationException(ArsReportExplorer.AuthenticationError, ex);
            }

            // Any error body with a Type becomes an ArsRestClientException carrying the text,
            // type, original exception and code. Without a Type, the HTTP status selects a
            // resource message: 401, 403 and 404 are mapped, and anything else keeps the original
            // message.
            if (type != null)
                throw new ArsRestClientException(localizedErrorText, type.ToString(), ex, errorCode);
            else if (ex.HttpStatusCode == HttpStatusCode.Unauthorized)
                throw new AuthenticationException(ArsReportExplorer.AuthenticationError, ex);
            else if (ex.HttpStatusCode == HttpStatusCode.Forbidden)
                throw new Exception(ArsReportExplorer.AccessDenied, ex);
            else if (ex.HttpStatusCode == HttpStatusCode.NotFound)
                throw new Exception(ArsReportExplorer.ErrorConnectingToServer, ex);
            throw new Exception(ex.Message, ex);
        }

        private void ValidateResponse(HttpWebResponse response)
        {
            int expectedVersion = Assembly.GetExecutingAssembly().GetName().Version.Major;
            if (!CheckArsVersion(response.Headers, expectedVersion))
                throw new ArsException(ArsErrors.CannotConnectToServer);
        }

        /// <summary>
        /// Each connect builds a fresh client and passes version validation and error mapping as
        /// callbacks, so every response and error is routed through this class.
        /// </summary>
        private RestClient CreateRestClient(string endpoint) =>
            new RestClient(
                endpoint,
                new JsonSerializer(),
                ValidateResponse,
                HandleRestClientException);

        /// <summary>
        /// Looks up a localized resource by ErrorCode and falls back to the Error text. When
        /// neither key is present, it returns an empty string.
        /// </summary>
        private static string GetLocalizedErrorText(IDictionary<string, object> answer)
        {
            object message = answer.FirstOrDefault(x => x.Key == Error).Value;
            object errCode = answer.FirstOrDefault(x => x.Key == ErrorCode).Value;

            string errorMessage = message?.ToString() ?? string.Empty;
            string errorCode = errCode?.ToString() ?? string.Empty;

            if (!string.IsNullOrEmpty(errorCode))
            {
                var localizedError = ArsErrors.ResourceManager.GetString(errorCode);
                return localizedError ?? errorMessage;
            }

            return errorMessage;
        }

        /// <summary>
        /// Same fallback rule as the dictionary overload, for callers that already hold the message
        /// and the code.
        /// </summary>
        private static string GetLocalizedErrorText(string errorMessage, string errrorCode)
        {
            if (!string.IsNullOrEmpty(errrorCode))
            {
                var localizedError = ArsErrors.ResourceManager.GetString(errrorCode);
                return localizedError ?? errorMessage;
            }

            return errorMessage;
        }

        private static bool CheckArsVersion(WebHeaderCollection headers, int expectedVersion)
        {
            // Header names are compared case-insensitively, so "x-ars-version" matches as well.
            var name = headers.AllKeys.FirstOrDefault(k => string.Equals(k, ArsVersionHeader, StringComparison.OrdinalIgnoreCase));
            if (name != null)
            {
                string versionString = headers[name];
                try
                {
                    var actualVersion = new System.Version(versionString);
                    return actualVersion.Major == expectedVersion || versionString == "0.0.0.0";
                }
                catch
                {
                    //Do nothing.
                }
            }

            // A missing header, or one that cannot be parsed as a version, rejects the response.
            return false;
        }
    }
}
