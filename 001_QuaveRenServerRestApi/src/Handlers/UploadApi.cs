/*
 * Accepts, replaces and returns the stored content of documents in many collections, including
 * reports, data models, model drafts, themes, styles, schedule templates, resources, shared data
 * sources, shared data sets, style sheets and images, with JSON variants for reports. Each route
 * binds the query, route and body into a settings object that reads and unpacks the body, then
 * opens a document session and hands it to a private overload that branches on the collection name
 * through IsCollection. Uploads and updates describe the bytes into metadata, validate them unless
 * the caller opts out, patch cross-document links, store content and metadata, and may then tag or
 * share the result. Downloads pass a per-collection transform and GetFileName to a shared content
 * reader. The JSON routes turn report JSON into RDL before the same steps, and turn stored reports
 * back into JSON on the way out.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Configuration;
using System.Text;
using System.Xml;
using QuaveRen.Server.Audits;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Owin.Routing;
using GrapeCity.QuaveRen.Rdl.Json;
using GrapeCity.QuaveRen.Rdl.Tools;

using QuaveRen.Server.Documents;
using QuaveRen.Server.Storage;
using QuaveRen.Server.Validation.Describe;
using QuaveRen.Server.Validation;
using QuaveRen.Server.Remoting.Controller;
using QuaveRen.Server.Security;
using QuaveRen.Server.RestApi.Resources;
using QuaveRen.Server.RestApi.Servicing;

using TeslaDb.Common;
using TeslaDb.Linq;
using TeslaDb.Server;

using QuaveRen.Server.Extensions;
using QuaveRenDb = TeslaDb.Common;
using System.Linq;
using QuaveRen.Server.RestApi.SemanticTransform;
using QuaveRen.Server.Remoting.Controller;
using QuaveRen.Server.Serialization;
using QuaveRen.Server.Storage;
using QuaveRen.DataModel.SemanticModeling.Serialization;

namespace QuaveRen.Server.RestApi.Handlers
{
    internal partial class UploadApi : BaseApi
    {
        /// <summary>
        /// Used only by the Model and ModelDraft update branches, which remove the draft kept for
        /// that document after the update.
        /// </summary>
        private readonly IModelDraftStorage _modelDraftStorage;
        /// <summary>
        /// Namespace that FixNamespace moves uploaded theme elements into when the root does not
        /// already declare it.
        /// </summary>
        private const string ThemeNamespace = "http://www.reportvendor.example/sidewinder/theme";
        /// <summary>
        /// App settings key read after a report upload; it decides whether a cache policy is
        /// created for the new report.
        /// </summary>
        private const string NoCacheByDefaultProperty = "ControllerService.NoCacheByDefault";

        /// <summary>
        /// Holds the bound request values shared by uploads; the body is fully read and unpacked in
        /// the constructor, so later steps work on bytes rather than on the request stream.
        /// </summary>
        internal class BaseUploadSetting
        {
            public string CollectionName { get; private set; }
            public string Name { get; private set; }
            public string Description { get; private set; }
            public string Comment { get; private set; }
            public DocumentStatus Status { get; private set; }
            public byte[] Content { get; set; }

            /// <summary>
            /// Every parameter comes from the route or query string except the body stream; a null
            /// body is rejected before anything else is stored.
            /// </summary>
            public BaseUploadSetting([FromRoute] string collection, [FromUri] string name, [FromUri] string description,
                [FromUri] string comment, [FromUri] bool temporary, Stream content)
            {
                if (content == null)
                {
                    throw new ArgumentNullException("content");
                }

                CollectionName = collection;
                // The body is read to bytes, passed through DecompressGZip and then through Unzip,
                // so every later step sees the unpacked bytes.
                Content = content.ToByteArray().DecompressGZip().Unzip();
                Name = name;
                Description = description;
                Comment = comment;
                // A temporary upload is stored as Hidden; any other upload becomes Ready at once.
                Status = temporary ? DocumentStatus.Hidden : DocumentStatus.Ready;
            }
        }

        /// <summary>
        /// Adds the upload-only options to the shared settings; the base constructor runs first, so
        /// a null body throws from there before the collection check below.
        /// </summary>
        internal sealed class UploadSetting : BaseUploadSetting
        {
            public string TagId { get; private set; }
            public bool IsTemplate { get; private set; }
            public string ConnectionString { get; private set; }
            public bool IsDefault { get; private set; }
            public bool SkipValidation { get; private set; }
            public bool Overwrite { get; private set; }
            public bool CreateNew { get; private set; }

            /// <summary>
            /// The "default", "overwrite" and "novalidation" query keys bind to differently named
            /// parameters; overwriteBehavior is a string so that it can carry three outcomes rather
            /// than two.
            /// </summary>
            public UploadSetting([FromRoute] string collection, [FromUri] string name, [FromUri] string description, [FromUri] string comment, [FromUri] string tagId, [FromUri] string connectionString, [FromUri("default")] bool isDefault,
                [FromUri] bool temporary,
                [FromUri] bool isTemplate, [FromUri("overwrite")] string overwriteBehavior, [FromUri("novalidation")] bool skipValidation, Stream content)
                : base(collection, name, description, comment, temporary, content)
            {
                if (string.IsNullOrEmpty(collection))
                {
                    throw new ArgumentNullException("collection");
                }

                if (content == null)
                {
                    throw new ArgumentNullException("content");
                }

                TagId = tagId;
                IsTemplate = isTemplate;
                ConnectionString = connectionString;
                IsDefault = isDefault;
                // A missing overwrite value counts as "no", so by default nothing is overwritten.
                overwriteBehavior = overwriteBehavior ?? "no";
                // Only "false" and "no" (any case) turn overwriting off; "true", "yes", "new" or
                // any other text turn it on, so "maybe" also counts as an overwrite.
                Overwrite = !overwriteBehavior.Equals("false", StringComparison.OrdinalIgnoreCase) &&
                            !overwriteBehavior.Equals("no", StringComparison.OrdinalIgnoreCase);
                // CreateNew is set only for "new", which also sets Overwrite; the model upload
                // branch uses this pair to store a renamed or re-identified copy instead of
                // replacing the existing one.
                CreateNew = overwriteBehavior.Equals("new", StringComparison.OrdinalIgnoreCase);
                SkipValidation = skipValidation;
            }
        }
        /// <summary>
        /// Bound settings for replacing the content of an existing document; the collection and the
        /// id both come from the route and must not be empty.
        /// </summary>
        internal sealed class UpdateSetting
        {
            public string CollectionName { get; private set; }
            public string Id { get; private set; }
            public string Comment { get; private set; }
            public string Description { get; private set; }
            public byte[] Content { get; set; }
            public bool IsTemplate { get; private set; }
            public bool SkipValidation { get; private set; }

            public UpdateSetting([FromRoute] string collection, [FromRoute] string id, [FromUri] string comment,
                [FromUri] string description, [FromUri("novalidation")] bool skipValidation, [FromUri] bool isTemplate, Stream content)
            {
                if (string.IsNullOrEmpty(collection))
                {
                    throw new ArgumentNullException("collection");
                }
                if (string.IsNullOrEmpty(id))
                {
                    throw new ArgumentNullException("id");
                }
                if (content == null)
                {
                    throw new ArgumentNullException("content");
                }

                CollectionName = collection;
                Id = id;
                // Update bodies go through DecompressGZip only and are not passed to Unzip, unlike
                // upload bodies.
                Content = content.ToByteArray().DecompressGZip();
                Comment = comment;
                Description = description;
                IsTemplate = isTemplate;
                SkipValidation = skipValidation;
            }
        }

        /// <summary>
        /// The security provider is required and handed to Validate on every validated upload or
        /// update; the model draft storage is not null-checked here.
        /// </summary>
        public UploadApi(Microsoft.Owin.IOwinContext owinContext, ISecurityProvider securityProvider, IModelDraftStorage modelDraftStorage) : base(owinContext)
        {
            if (securityProvider == null) throw new ArgumentNullException("securityProvider");
            SecurityProvider = securityProvider;
            _modelDraftStorage = modelDraftStorage;
        }

        /// <summary>
        /// Returns the shared BaseJsonSettings, so responses from these routes serialize the same
        /// way as those of the base API.
        /// </summary>
        [ResponseSerializerSettings]
        public static JsonSerializerSettings Settings { get { return BaseJsonSettings; } }
        public ISecurityProvider SecurityProvider { get; private set; }

        /// <summary>
        /// POST with the raw content as the body; the optional query values fill UploadSetting, and
        /// the response is an object carrying the stored id.
        /// </summary>
        [Route("api/{collection}/content")]
        [HttpPost]
        public object Upload(UploadSetting settings)
        {
            // The private overload does the work inside the session that OpenDocumentSession opens
            // for this request.
            return OwinContext.OpenDocumentSession(session => Upload(session, settings));
        }

        [Route("api/{collection}/{id}/content")]
        [HttpPut]
        public object Update(UpdateSetting settings)
        {
            // PUT to an existing id; the private Update overload fails with
            // DocumentNotFoundException when the id is not in the collection.
            return OwinContext.OpenDocumentSession(session => Update(session, settings));
        }

        /// <summary>
        /// Streams a document's stored content; idrev can carry a version, and resolveNames asks
        /// for referenced ids to be replaced by names in reports and data sets.
        /// </summary>
        [Route("api/{collection}/{id}/content")]
        public void DownloadDocument([FromRoute("collection")] string collectionName, [FromRoute("id")] string idrev, [FromUri("resolvenames")] bool resolveNames)
        {
            // Each branch supplies its own transform of the stored stream and returns early; a
            // collection with no branch is streamed unchanged at the end.
            if (IsCollection<Report>(collectionName))
            {
                GetContent(collectionName, idrev, (session, doc, stream) =>
                {
                    // The id/revision string is parsed again here so that the exact requested
                    // version of the report metadata is loaded.
                    var docVersion = idrev.ParseVersion(false);
                    var data = session.Reports().Get(docVersion.DocumentId, docVersion.Version);
                    // With no metadata for that version, the stored stream is sent back without
                    // patching.
                    if (data == null)
                    {
                        return stream;
                    }
                    // A code-based report is served as its assembly resource instead of the stored
                    // stream, and no download event is raised for it.
                    if (data.Value.Type == ReportType.CodeBase)
                    {
                        var asm = data.Value.AssemblyResourceId.IfNotNull(assemblyId => session.Get<Resource>(assemblyId));
                        if (asm == null)
                        {
                            throw new DocumentNotFoundException("Assembly was not found for code based report");
                        }
                        return session.GetContent(asm);
                    }

                    // The download event is raised only for reports that reach patching, after the
                    // code-based case has returned.
                    OwinContext.OnDownload<Report>(session, docVersion.DocumentId, docVersion.Version);

                    // A null id and name are passed because the patcher only reads and rewrites
                    // links here and does not re-register the report.
                    var patcher = new ReportPatcher(data.Value.Type, stream.ToByteArray(), null, null);
                    if (resolveNames)
                    {
                        patcher.ResolveNames(session);
                    }

                    // Stored reports get the address of this server as seen by the caller, built
                    // by GetReportServerUri.
                    patcher.PatchReportServerUri(GetReportServerUri());

                    return new MemoryStream(patcher.CommitChanges());
                });
                return;
            }

            if (IsCollection<Model>(collectionName))
            {
                GetContent(collectionName, idrev, (session, doc, stream) =>
                {
                    // The model content is patched with the stored version number before it is
                    // returned, and the download event is raised afterwards.
                    var result = ModelPatcher.Patch(stream, doc.Version, null);
                    OwinContext.OnDownload<Model>(session, doc.Id, doc.Version);
                    return result;
                });
                return;
            }

            if (IsCollection<DataSource>(collectionName))
            {
                // Data source downloads are limited to administrators because the returned content
                // is decrypted.
                EnsureAdminUser();

                GetContent(collectionName, idrev, (session, doc, stream) =>
                {
                    // Content is deserialized, decrypted and serialized again, so the caller gets
                    // the data source with its secrets in clear form.
                    var sharedDataSource = SharedDataSourceSerializer.Deserialize(stream).Decrypt();
                    return SharedDataSourceSerializer.Serialize(sharedDataSource);
                });
                return;
            }

            if (IsCollection<DataSet>(collectionName))
            {
                GetContent(collectionName, idrev, (session, doc, stream) =>
                {
                    // Without resolveNames the data set is returned exactly as stored.
                    if (resolveNames)
                    {
                        var patcher = new DataSetPatcher(stream.ToByteArray());
                        patcher.ResolveNames(session);
                        return new MemoryStream(patcher.CommitChanges());
                    }

                    return stream;
                });
                return;
            }

            // Any other collection is streamed as stored, with only the file name worked out by
            // GetFileName.
            GetContent(collectionName, idrev, null);
        }

        /// <summary>
        /// Builds the server base address from the caller's view: the forwarding headers win when
        /// present, otherwise the request's own URI and PathBase are used.
        /// </summary>
        private string GetReportServerUri()
        {
            var uri = OwinContext.Request.Headers["X-ARS-Original-URI"] ?? OwinContext.Request.Uri.ToString();
            var path = OwinContext.Request.Headers["X-ARS-AppPath"] ?? OwinContext.Request.PathBase.Value;
            // GetLeftPart(Authority) keeps only scheme, host and port, and the application path
            // then replaces the whole path; a request to any route under host and port with
            // PathBase "/app" becomes scheme, host, port and "/app".
            var uriBuilder = new UriBuilder(new Uri(uri).GetLeftPart(UriPartial.Authority))
            {
                Path = path
            };
            return uriBuilder.Uri.ToString();
        }

        /// <summary>
        /// Thin wrapper that always supplies GetFileName; a null transform means the content is
        /// sent unchanged.
        /// </summary>
        private void GetContent(string collectionName, string idrev, Func<IDocumentSession, IDocumentEnvelope<JObject>, Stream, Stream> processContent = null)
        {
            OwinContext.ReadDocumentContentImpl(collectionName, idrev, processContent, GetFileName);
        }

        /// <summary>
        /// Picks the download file name from the stored document name and the document type by
        /// replacing the last extension; Path.ChangeExtension("Sales.v1", "rdlx") gives
        /// "Sales.rdlx", and an empty name stays empty.
        /// </summary>
        private static string GetFileName(Type type, JObject document)
        {
            // A document without a Name value falls back to an empty string so that the extension
            // calls never receive null.
            var name = document.Value<string>("Name") ?? string.Empty;
            if (type == typeof(Report))
            {
                var report = document.ToObject<Report>();
                // Master RDLX reports get their own extension; any report type not listed falls
                // back to the RDLX naming.
                switch (report.Type)
                {
                    case ReportType.CodeBase:
                        return Path.ChangeExtension(name, "dll");
                    case ReportType.Rdlx:
                        return Path.ChangeExtension(name, report.IsMaster ? "rdlx-master" : "rdlx");
                    case ReportType.Rpx:
                        return Path.ChangeExtension(name, "rpx");

                    default:
                        return Path.ChangeExtension(name, report.IsMaster ? "rdlx-master" : "rdlx");
                }
            }
            if (type == typeof(Theme))
            {
                return Path.ChangeExtension(name, "rdlx-theme");
            }
            if (type == typeof(ReportStyle))
            {
                return Path.ChangeExtension(name, "style");
            }
            if (type == typeof(Model) || type == typeof(ModelDraft))
            {
                return Path.ChangeExtension(name, "datamodel");
            }
            if (type == typeof(DataSource))
            {
                return Path.ChangeExtension(name, "rdsx");
            }
            if (type == typeof(DataSet))
            {
                return Path.ChangeExtension(name, "rsdx");
            }
            if (type == typeof(StyleSheet))
            {
                return Path.ChangeExtension(name, "rdlx-styles");
            }
            if (type == typeof(Image))
            {
                var image = document.ToObject<Image>();
                // The image extension comes from the first known image type whose MIME type
                // matches, compared ignoring case.
                var mediaType = ImageType.List.FirstOrDefault(t => string.Equals(t.MimeType, image.MimeType, StringComparison.OrdinalIgnoreCase));
                if (mediaType != null)
                {
                    return Path.ChangeExtension(name, mediaType.Extension);
                }
            }
            // Reached for unknown types and for images whose MIME type matches no known image
            // type; the name is returned without an extension change.
            return name;
        }

        /// <summary>
        /// Replaces the content of one existing document, re-derives its metadata from the new
        /// bytes, and returns the unchanged id.
        /// </summary>
        private object Update(IDocumentSession session, UpdateSetting setting)
        {
            // The existence check goes through the generic collection lookup, so each branch below
            // can read .Value from its typed Get without a null check.
            if (session.GetCollection(setting.CollectionName).Get(setting.Id) == null)
            {
                throw new DocumentNotFoundException(setting.CollectionName, setting.Id);
            }

            // Shared validation step that each branch calls with the metadata and the bytes it is
            // about to store; novalidation turns it into a no-op.
            Action<Document, byte[]> validate = (doc, content) =>
            {
                if (setting.SkipValidation)
                {
                    return;
                }

                Validate(doc, content, session, SecurityProvider);
            };

            // Branches are tested in order against case-insensitive collection names; any name
            // that matches none ends in DocumentNotFoundException.
            if (IsCollection<Report>(setting.CollectionName))
            {
                var collection = session.Reports();
                // The stored report keeps its own name, id and link lists until patching; only the
                // fields derived from the new content are copied from the fresh description.
                var doc = collection.Get(setting.Id).Value;
                // DescribeReport reads type, model reference, theme, parameters, master and
                // orientation flags from the new bytes; these values overwrite the stored ones
                // below.
                var describe = DescribeImpl.DescribeReport(setting.Content, session);
                // A null description keeps the stored one, so omitting the query value never
                // clears it.
                doc.Description = setting.Description ?? doc.Description;
                doc.Type = describe.Type;
                doc.ModelId = describe.ModelId;
                doc.ModelVersion = describe.ModelVersion;
                doc.ThemeId = describe.ThemeId;
                doc.IsParametrized = describe.IsParametrized;
                doc.IsMaster = describe.IsMaster;
                doc.IsCpl = describe.IsCpl;
                doc.HasEmbeddedDataSource = describe.HasEmbeddedDataSource;
                doc.Orientation = describe.Orientation;

                // Validation sees the metadata already updated from the new content, but the
                // content before patching.
                validate(doc, setting.Content);

                // The patcher gets the existing id and name so that the links it rewrites and
                // reports point at this document.
                var patcher = new ReportPatcher(doc.Type, setting.Content, setting.Id, doc.Name);
                var reportLinks = patcher.PatchReport(session);
                var content = patcher.CommitChanges();
                // Link lists are rebuilt entirely from the patched content, so references removed
                // from the report are dropped from the metadata as well.
                doc.SubreportIds = reportLinks.ReportLinks.Select(s => (DocumentId)s).ToArray();
                doc.DataSetIds = reportLinks.DataSetLinks.Select(s => (DocumentId)s).ToArray();
                doc.ImageIds = reportLinks.ImageLinks.Select(s => (DocumentId)s).ToArray();
                doc.DataSourceIds = reportLinks.DataSourcesLinks.Select(s => (DocumentId) s).ToArray();
                doc.MasterReportId = reportLinks.MasterReportLink;
                doc.StyleSheetId = reportLinks.StyleSheetLink;
                // No isNewVersion argument is passed for reports, unlike the other collections
                // below, which pass false.
                collection.Update(setting.Id, doc,
                    stream => stream.Write(content, 0, content.Length),
                    setting.Comment);
                // Raised after the stored update so that handlers see the new content and links.
                OwinContext.OnUpdateReport(session, setting.Id);
            }
            else if (IsCollection<Model>(setting.CollectionName))
            {
                var envelope = session.Models().Get(setting.Id);
                var doc = envelope.Value;
                // The model content is stamped with the version it will carry after this update,
                // one more than the stored version, before it is described, validated and stored.
                var content = ModelPatcher.Patch(new MemoryStream(setting.Content), envelope.Version + 1, null).ToArray();
                doc.Description = setting.Description ?? doc.Description;
                DescribeImpl.DescribeDataModel(content);

                validate(doc, content);
                session.Models().Update(setting.Id, doc, stream => stream.Write(content, 0, content.Length),
                    setting.Comment);

                // After a model update, the model draft stored under the same id is removed
                // through _modelDraftStorage.
                _modelDraftStorage.RemoveModelDraft(doc.Id, session);
            }
            else if (IsCollection<ModelDraft>(setting.CollectionName))
            {
                // Drafts are updated in place (isNewVersion: false), and the draft stored under
                // the same id is then removed through _modelDraftStorage.
                var doc = session.ModelDrafts().Get(setting.Id).Value;
                doc.Description = setting.Description ?? doc.Description;
                DescribeImpl.DescribeDataModel(setting.Content);

                validate(doc, setting.Content);
                session.ModelDrafts().Update(setting.Id, doc,
                    stream => stream.Write(setting.Content, 0, setting.Content.Length),
                    setting.Comment, isNewVersion: false);

                _modelDraftStorage.RemoveModelDraft(doc.Id, session);
            }
            else if (IsCollection<Theme>(setting.CollectionName))
            {
                var doc = session.Themes().Get(setting.Id).Value;

                // The theme is validated against the stored metadata before it is described from
                // the new content.
                validate(doc, setting.Content);

                // A fresh description replaces the stored metadata; only the name and, when none
                // is given, the description are carried over.
                var newDoc = DescribeImpl.DescribeTheme(setting.Content);
                newDoc.Name = doc.Name;
                newDoc.Description = setting.Description ?? doc.Description;
                session.Themes().Update(setting.Id, newDoc,
                    stream => stream.Write(setting.Content, 0, setting.Content.Length),
                    setting.Comment, isNewVersion: false);
            }
            else if (IsCollection<ReportStyle>(setting.CollectionName))
            {
                var doc = session.Styles().Get(setting.Id).Value;
                doc.Description = setting.Description ?? doc.Description;
                // Style target types are re-read from the new content so that the metadata matches
                // what the style applies to.
                doc.TargetTypes = ReportUtility.GetReportStyleTargets(setting.Content);

                validate(doc, setting.Content);

                session.Styles().Update(setting.Id, doc,
                    stream => stream.Write(setting.Content, 0, setting.Content.Length),
                    setting.Comment, isNewVersion: false);
            }
            else if (IsCollection<ScheduleTemplate>(setting.CollectionName))
            {
                var doc = session.ScheduleTemplates().Get(setting.Id).Value;
                doc.Description = setting.Description ?? doc.Description;

                validate(doc, setting.Content);

                session.ScheduleTemplates().Update(setting.Id, doc,
                    stream => stream.Write(setting.Content, 0, setting.Content.Length),
                    setting.Comment, isNewVersion: false);
            }
            else if (IsCollection<DataSource>(setting.CollectionName))
            {
                // Data source content is deserialized and encrypted before storing; a body that
                // cannot be deserialized into a data source is reported as a fatal validation
                // error.
                var doc = session.SharedDataSources().Get(setting.Id).Value;
                var newDoc = SharedDataSourceSerializer.Deserialize(setting.Content).Encrypt();
                if (newDoc == null)
                {
                    throw new Errors.ValidationException(Errors.ValidationResult.FatalError(SR.InvalidSharedDataSource, "InvalidDataSourceContent"));
                }

                // The stored bytes are the serialized encrypted object, not the raw request body.
                newDoc.Description = setting.Description ?? doc.Description;
                var content = SharedDataSourceSerializer.Serialize(newDoc).ToArray();
                session.SharedDataSources().Update(setting.Id, newDoc,
                    stream => stream.Write(content, 0, content.Length),
                    setting.Comment, isNewVersion: false);
            }
            else if (IsCollection<DataSet>(setting.CollectionName))
            {
                // Data set content must deserialize into a data set; otherwise a fatal validation
                // error is raised.
                var doc = session.SharedDataSets().Get(setting.Id).Value;
                var newDoc = SharedDataSetSerializer.Deserialize(setting.Content);
                if (newDoc == null)
                {
                    throw new Errors.ValidationException(Errors.ValidationResult.FatalError(SR.InvalidSharedDataSet, "InvalidDataSetContent"));
                }

                newDoc.Description = setting.Description ?? doc.Description;
                newDoc.DataSourceId = doc.DataSourceId;

                // The patcher rewrites the data source reference inside the content, and the id it
                // returns becomes the data set's DataSourceId.
                var patch = new DataSetPatcher(setting.Content);
                var newDataSourceId = patch.PatchDataSet(session);
                var content = patch.CommitChanges();

                newDoc.DataSourceId = newDataSourceId;
                session.SharedDataSets().Update(setting.Id, newDoc,
                    stream => stream.Write(content, 0, content.Length),
                    setting.Comment, isNewVersion: false);
            }
            else if (IsCollection<StyleSheet>(setting.CollectionName))
            {
                var doc = session.StyleSheets().Get(setting.Id).Value;
                doc.Description = setting.Description ?? doc.Description;

                validate(doc, setting.Content);

                // Image references in the style sheet are patched against the session before the
                // bytes are stored.
                var patcher = new StylesheetPatcher(setting.Content);
                patcher.PatchImages(session);
                var content = patcher.CommitChanges();

                session.StyleSheets().Update(setting.Id, doc,
                    stream => stream.Write(content, 0, content.Length),
                    setting.Comment, isNewVersion: false);
            }
            else if (IsCollection<Image>(setting.CollectionName))
            {
                var doc = session.Images().Get(setting.Id).Value;
                // Image metadata is re-described from the new bytes, keeping only the stored name
                // and, when none is given, the description.
                var newDoc = DescribeImpl.DescribeImage(setting.Content);
                newDoc.Name = doc.Name;
                newDoc.Description = setting.Description ?? doc.Description;
                session.Images().Update(setting.Id, newDoc,
                    stream => stream.Write(setting.Content, 0, setting.Content.Length),
                    setting.Comment, isNewVersion: false);
            }
            else
            {
                // Collections not handled by the branches above cannot be updated through this
                // route.
                throw new DocumentNotFoundException(string.Format("Collection was not found '{0}'", setting.CollectionName));
            }

            return new { Id = setting.Id };
        }

        /// <summary>
        /// Stores new content in the named collection, or replaces an existing document when the
        /// overwrite rules allow, then may tag and share it; returns the id used.
        /// </summary>
        private object Upload(IDocumentSession session, UploadSetting setting)
        {
            // The lower-cased document type name is used only to generate a unique name when the
            // caller gave none.
            var docType = session.GetDocumentType(setting.CollectionName).Name.ToLowerInvariant();
            var documentName = string.IsNullOrEmpty(setting.Name) ?
                UploadExt.GetUniqueName(session, setting.CollectionName, docType) : setting.Name;

            // Same validation wrapper as in Update; each branch decides when it is called relative
            // to describing and patching.
            Action<Document, byte[]> validate = (doc, content) =>
            {
                if (setting.SkipValidation)
                {
                    return;
                }

                Validate(doc, content, session, SecurityProvider);
            };

            string id;
            if (IsCollection<Report>(setting.CollectionName))
            {
                // The metadata is described from the bytes first, so type and links are known
                // before the name check and storage.
                var doc = DescribeImpl.DescribeReport(setting.Content, session);
                doc.Name = documentName;
                doc.Description = setting.Description;
                // CheckUniqueName receives the settings and the duplicate message; a non-null
                // result is treated below as the report to replace.
                var oldReport = UploadExt.CheckUniqueName(session, doc, setting, SR.ReportAlreadyExists);

                validate(doc, setting.Content);

                // A new report is added with no content only to obtain an id, because the patcher
                // needs that id to rewrite the report's own links before the content is written.
                id = oldReport != null ? oldReport.Id : session.Reports().Add(doc, null, setting.Comment, setting.Status);

                var patcher = new ReportPatcher(doc.Type, setting.Content, id, documentName);
                var reportLinks = patcher.PatchReport(session);
                var content = patcher.CommitChanges();
                doc.SubreportIds = reportLinks.ReportLinks.Select(s => (DocumentId)s).ToArray();
                doc.DataSetIds = reportLinks.DataSetLinks.Select(s => (DocumentId)s).ToArray();
                doc.ImageIds = reportLinks.ImageLinks.Select(s => (DocumentId)s).ToArray();
                doc.DataSourceIds = reportLinks.DataSourcesLinks.Select(s => (DocumentId)s).ToArray();
                doc.MasterReportId = reportLinks.MasterReportLink;
                doc.StyleSheetId = reportLinks.StyleSheetLink;
                doc.IsTemplate = setting.IsTemplate;
                // The patched content is written in a second step; isNewVersion is true only when
                // an existing report is replaced.
                session.Reports().Update(id, doc,
                    stream => stream.Write(content, 0, content.Length),
                    setting.Comment, isNewVersion: oldReport != null);

                // Pending changes are applied before the cache policy is created, so
                // SetCachePolicy runs against a stored report id.
                session.ApplyChanges();

                // A missing or unparsable setting counts as true, so a cache policy is created
                // only when the setting parses as false ("false" in any case).
                bool testMode;
                if (!Boolean.TryParse(ConfigurationManager.AppSettings[NoCacheByDefaultProperty], out testMode))
                {
                    testMode = true;
                }

                if (!testMode)
                {
                    SetCachePolicy(id);
                }

                // The upload event fires only for a newly added report, not for one that was
                // overwritten.
                if (oldReport == null)
                {
                    OwinContext.OnUpload<Report>(session, id);
                }
            }
            else if (IsCollection<Model>(setting.CollectionName))
            {
                // Held in a local because the CreateNew path below may rewrite the model id inside
                // the bytes.
                var modelContent = setting.Content;
                var model = DescribeImpl.DescribeDataModel(modelContent);
                model.Name = documentName;
                model.Description = setting.Description;

                // Duplicates are looked for by id from the content and by the chosen name,
                // separately, so both kinds of clash are caught.
                var similarIdModel = session.Models().Find(m => m.Id == model.Id).FirstOrDefault();
                var similarNameModel = session.Models().Find(m => m.Name == documentName).FirstOrDefault();
                // Any clash without overwrite permission (overwrite absent, "no" or "false") fails
                // here with DuplicateDocumentException.
                if (similarIdModel != null || similarNameModel != null)
                {
                    if (setting.Overwrite == false)
                    {
                        throw new DuplicateDocumentException(string.Format(SR.ModelAlreadyExists, documentName));
                    }
                }
                // With overwrite=new, each clash is resolved by making the new model distinct
                // instead of replacing the old one; a name-only clash keeps the content's id and
                // only renames it.
                if ((similarIdModel != null || similarNameModel != null) && setting.CreateNew)
                {
                    if (similarIdModel != null)
                    {
                        // A new GUID replaces the id both in the metadata and, through SetModelId,
                        // in the content, and the clash is then cleared so the model is stored as
                        // new.
                        model.Id = Guid.NewGuid().ToString();
                        modelContent = SetModelId(modelContent, model.Id);
                        similarIdModel = null;
                    }
                    if (similarNameModel != null)
                    {
                        // The clashing name is replaced by a unique one, and the clash is cleared
                        // so that nothing is overwritten.
                        model.Name = UploadExt.GetUniqueName(session, model);
                        similarNameModel = null;
                    }
                }

                // Validation runs before the connection string patch, on content that may already
                // carry a new id.
                validate(model, modelContent);
                
                // A non-blank connection string from the query is written into the model content
                // before storing.
                if (!string.IsNullOrWhiteSpace(setting.ConnectionString))
                {
                    modelContent = ModelPatcher.Patch(new MemoryStream(modelContent), null, setting.ConnectionString).ToArray();
                }

                // A match by id takes precedence over a match by name when both exist and the
                // model is overwritten.
                var oldModel = similarIdModel ?? similarNameModel;

                // UploadExt.Put is given the old model or null, which decides between replacing
                // and adding.
                id = UploadExt.Put(session.Models(), model, oldModel, modelContent, setting.Comment, setting.Status);
                // A new model raises the upload event; a replaced one raises the overwrite event
                // with the old id.
                if (oldModel == null)
                {
                    OwinContext.OnUpload<Model>(session, id);
                }
                else
                {
                    OwinContext.OnOverwrite<Model>(session, oldModel.Id);
                }
            }
            else if (IsCollection<ModelDraft>(setting.CollectionName))
            {
                // The draft takes its id from the model content and records the current user; the
                // content is stored as sent.
                var model = DescribeImpl.DescribeDataModel(setting.Content);
                validate(model, setting.Content);
                var modelDraft = new ModelDraft
                {
                    Id = model.Id,
                    Name = documentName,
                    Description = setting.Description,
                    User = CurrentUser.Name

                };
                id = session.ModelDrafts().Add(modelDraft, stream => stream.Write(setting.Content, 0, setting.Content.Length),
                    setting.Comment, setting.Status);
            }
            else if (IsCollection<Theme>(setting.CollectionName))
            {
                var doc = new Theme();
                // The theme bytes are passed through FixNamespace first, and those fixed bytes are
                // what gets validated, described and stored.
                var content = FixNamespace(setting.Content);
                // Validation runs with an empty Theme because the metadata is only described on
                // the next line.
                validate(doc, content);
                doc = DescribeImpl.DescribeTheme(content);
                doc.Name = documentName;
                doc.Description = setting.Description;
                var oldTheme = UploadExt.CheckUniqueName(session, doc, setting, SR.ThemeAlreadyExists);
                id = UploadExt.Put(session.Themes(), doc, oldTheme, content, setting.Comment, setting.Status);

                // Only a newly added theme can become the default here; overwriting an existing
                // theme with default=true changes nothing.
                if (oldTheme == null && setting.IsDefault)
                {
                    session.UpdateDefaultTheme(id);
                }
            }
            else if (IsCollection<ReportStyle>(setting.CollectionName))
            {
                var doc = new ReportStyle();
                validate(doc, setting.Content);
                doc.Name = documentName;
                doc.Description = setting.Description;
                // Target types are read from the content and stored with the style's metadata.
                doc.TargetTypes = ReportUtility.GetReportStyleTargets(setting.Content);
                var oldDoc = UploadExt.CheckUniqueName(session, doc, setting, SR.StyleAlreadyExists);

                id = UploadExt.Put(session.Styles(), doc, oldDoc, setting.Content, setting.Comment, setting.Status);
            }
            else if (IsCollection<ScheduleTemplate>(setting.CollectionName))
            {
                // Schedule templates are always added as new documents, with no duplicate name
                // check.
                var doc = new ScheduleTemplate
                {
                    Name = documentName,
                    Description = setting.Description
                };

                validate(doc, setting.Content);

                id = session.ScheduleTemplates().Add(doc,
                    stream => stream.Write(setting.Content, 0, setting.Content.Length),
                    setting.Comment, setting.Status);
            }
            else if (IsCollection<Resource>(setting.CollectionName))
            {
                // Resources are always added as new documents, and the MIME type comes from the
                // request's Content-Type header.
                var doc = new Resource
                {
                    Name = documentName,
                    Description = setting.Description,
                    MimeType = OwinContext.Request.ContentType
                };
                validate(doc, setting.Content);
                id = session.Resources().Add(doc, stream => stream.Write(setting.Content, 0, setting.Content.Length),
                    setting.Comment, setting.Status);
            }
            else if (IsCollection<DataSource>(setting.CollectionName))
            {
                // Data source content is deserialized and encrypted; it must carry a name, and
                // that name from the content is kept rather than documentName.
                var doc = SharedDataSourceSerializer.Deserialize(setting.Content).Encrypt();
                if (doc == null || string.IsNullOrEmpty(doc.Name))
                {
                    throw new Errors.ValidationException(Errors.ValidationResult.FatalError(SR.InvalidSharedDataSource, "InvalidDataSourceContent"));
                }
                doc.Description = setting.Description;
                // The serialized encrypted object is what gets stored, so the stored bytes differ
                // from the request body.
                var content = SharedDataSourceSerializer.Serialize(doc).ToArray();
                var oldDataSource = UploadExt.CheckUniqueName(session, doc, setting,
                    SR.SharedDataSourceAlreadyExists);
                id = UploadExt.Put(session.SharedDataSources(), doc, oldDataSource,
                    content, setting.Comment, setting.Status);
            }
            else if (IsCollection<DataSet>(setting.CollectionName))
            {
                // Data set content must deserialize and carry its own name, which is kept instead
                // of documentName.
                var doc = SharedDataSetSerializer.Deserialize(setting.Content);
                if (doc == null || string.IsNullOrEmpty(doc.Name))
                {
                    throw new Errors.ValidationException(Errors.ValidationResult.FatalError(SR.InvalidSharedDataSet, "InvalidDataSetContent"));
                }
                doc.Description = setting.Description;
                var oldDataSet = UploadExt.CheckUniqueName(session, doc, setting,
                    SR.SharedDataSetAlreadyExists);

                // The patcher rewrites the data source reference, and the returned id is stored as
                // the data set's DataSourceId.
                var patcher = new DataSetPatcher(setting.Content);
                var dataSourceId = patcher.PatchDataSet(session);
                var content = patcher.CommitChanges();

                doc.DataSourceId = dataSourceId;

                id = UploadExt.Put(session.SharedDataSets(), doc, oldDataSet, content,
                    setting.Comment, setting.Status);
            }
            else if (IsCollection<StyleSheet>(setting.CollectionName))
            {
                // Validation runs on an empty StyleSheet before its name and description are set.
                var doc = new StyleSheet();
                validate(doc, setting.Content);
                doc.Name = documentName;
                doc.Description = setting.Description;

                // Image references are patched before the duplicate check, and the patched bytes
                // are what gets stored.
                var patcher = new StylesheetPatcher(setting.Content);
                patcher.PatchImages(session);
                var content = patcher.CommitChanges();

                var oldDoc = UploadExt.CheckUniqueName(session, doc, setting, SR.StyleSheetAlreadyExists);
                id = UploadExt.Put(session.StyleSheets(), doc, oldDoc, content, setting.Comment, setting.Status);
            }
            else if (IsCollection<Image>(setting.CollectionName))
            {
                // The image metadata is described from the bytes before the name and duplicate
                // check.
                var doc = DescribeImpl.DescribeImage(setting.Content);
                doc.Name = documentName;
                doc.Description = setting.Description;
                var oldImage = UploadExt.CheckUniqueName(session, doc, setting, SR.ImageNameAlreadyExists);
                id = UploadExt.Put(session.Images(), doc, oldImage, setting.Content, setting.Comment, setting.Status);
            }
            else
            {
                // Collection names without a branch above are rejected here, after docType has
                // already been resolved.
                throw new NotSupportedException(string.Format("Unsupported collection type '{0}'", setting.CollectionName));
            }

            // One tag is attached to the stored document, on behalf of the current user's role.
            if (!string.IsNullOrEmpty(setting.TagId))
            {
                session.AssignTags(setting.CollectionName, id, new[] { setting.TagId }, CurrentUserRoleId, false);
            }

            // && binds tighter than ||: an administrator's upload is shared unless it is a report,
            // model, model draft, data source or data set, and style sheets and images are shared
            // for every user; an admin theme is shared, an admin report is not.
            if (CurrentUser.IsAdmin()
                && !IsCollection<Report>(setting.CollectionName)
                && !IsCollection<Model>(setting.CollectionName)
                && !IsCollection<ModelDraft>(setting.CollectionName)
                && !IsCollection<DataSource>(setting.CollectionName)
                && !IsCollection<DataSet>(setting.CollectionName)
                || IsCollection<StyleSheet>(setting.CollectionName)
                || IsCollection<Image>(setting.CollectionName))
            {
                session.Share(setting.CollectionName, id);
            }

            // The anonymous object is serialized as the response body with the new or replaced id.
            return new { Id = id };
        }

        /// <summary>
        /// Rewrites the model id stored in the content, writing the "ID" attribute of the root
        /// element as "G" followed by the new id; the root is expected to carry that attribute.
        /// </summary>
        private static byte[] SetModelId(byte[] modelBytes, string newId)
        {
            var changedModel = new MemoryStream();
            using (var memStream = new MemoryStream(modelBytes))
            {
                XmlDocument doc = new XmlDocument();
                // A null resolver stops the loader from fetching external entities or DTDs
                // referenced by the uploaded XML.
                doc.XmlResolver = null;
                doc.Load(memStream);
                if (doc.DocumentElement != null)
                {
                    doc.DocumentElement.Attributes["ID"].Value = string.Format("G{0}", newId);
                }

                // The document is saved to a separate stream, so the caller gets new bytes and the
                // input array is left as it was.
                doc.Save(changedModel);
                return changedModel.ToArray();
            }
        }

        /// <summary>
        /// Collection names match the convention name for the type ignoring case, so "Reports" and
        /// "reports" choose the same branch.
        /// </summary>
        private static bool IsCollection<T>(string name)
        {
            return string.Equals(name, Conventions.GetCollectionName<T>(), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Asks the controller service to create a cache policy for the report, using the caller's
        /// auth token and user name.
        /// </summary>
        private void SetCachePolicy(string reportId)
        {
            var authToken = OwinContext.GetAuthToken();

            // Without a registered controller service the step is skipped silently and the upload
            // still succeeds.
            var controllerService = RestServices.LookupService<IControllerService>(OwinContext);
            if (controllerService == null)
            {
                return;
            }
            controllerService.CreateCachePolicy(authToken, reportId, CurrentUser.Name);
        }

        /// <summary>
        /// Puts theme XML that lacks the theme namespace into it; content already declaring it,
        /// content without a root, or content that fails to parse comes back as the same array.
        /// </summary>
        private static byte[] FixNamespace(byte[] data)
        {
            try
            {
                using (var stream = new MemoryStream(data))
                {
                    using (var reader = new StreamReader(stream))
                    {
                        var document = XDocument.Load(reader);
                        if (document.Root == null)
                        {
                            return data;
                        }
                        // Only a namespace declaration on the root whose value equals
                        // ThemeNamespace counts; a prefix or a default declaration both qualify.
                        var hasNamespace = document.Root.Attributes().Any(x => x.IsNamespaceDeclaration && x.Value == ThemeNamespace);

                        if (!hasNamespace)
                        {
                            var ns = (XNamespace)ThemeNamespace;
                            // Every element with no namespace, root included, is renamed into the
                            // theme namespace; elements already in another namespace are left
                            // alone.
                            foreach (var element in document.Root.DescendantsAndSelf().Where(element => string.IsNullOrEmpty(element.Name.NamespaceName)))
                            {
                                element.Name = ns.GetName(element.Name.LocalName);
                                // The attributes are copied to an array before removal, so the
                                // loop below still has their names and values after they leave the
                                // element.
                                var toRemove = element.Attributes().Where(x => string.IsNullOrEmpty(x.Name.NamespaceName)).ToArray();
                                toRemove.Remove();
                                foreach (var attr in toRemove)
                                {
                                    // Each removed plain attribute is added back under the same
                                    // local name in the theme namespace.
                                    element.Add(new XAttribute(ns.GetName(attr.Name.LocalName), attr.Value));
                                }
                            }

                            using (var writeStream = new MemoryStream())
                            {
                                using (var writer = new StreamWriter(writeStream))
                                {
                                    document.Save(writer);
                                    // The writer is flushed so that its buffered text reaches the
                                    // MemoryStream before ToArray copies the bytes.
                                    writer.Flush();
                                    writeStream.Flush();
                                    return writeStream.ToArray();
                                }
                            }
                        }
                    }
                }

                // Reached when the theme namespace is already declared; the original bytes are
                // returned untouched.
                return data;
            }
            catch
            {
                // Any failure while parsing or rewriting falls back to the original bytes, leaving
                // the later validation to deal with bad content.
                return data;
            }
        }

        /// <summary>
        /// JSON variant of the upload route; only the report collection is accepted, and the JSON
        /// body is turned into RDL before storing.
        /// </summary>
        [Route("api/{collection}/contentjson")]
        [HttpPost]
        public object UploadJson(UploadSetting settings)
        {
            return OwinContext.OpenDocumentSession<object>(session => UploadJson(session, settings));
        }

        /// <summary>
        /// JSON variant of the update route; only reports are handled.
        /// </summary>
        [Route("api/{collection}/{id}/contentjson")]
        [HttpPut]
        public object UpdateJson(UpdateSetting settings)
        {
            return OwinContext.OpenDocumentSession<object>(session => UpdateJson(session, settings));
        }

        /// <summary>
        /// JSON download: reports and models become JSON, data sets, themes and report styles are
        /// converted from XML, and summary selects the short model form.
        /// </summary>
        [Route("api/{collection}/{id}/contentjson")]
        public void DownloadDocumentJson([FromRoute("collection")] string collectionName, [FromRoute("id")] string idrev, [FromUri("resolvenames")] bool resolveNames, [FromUri("summary")] bool summary)
        {
            if (IsCollection<Report>(collectionName))
            {
                GetContent(collectionName, idrev, (session, doc, stream) =>
                {
                    // Same steps as the plain report download, except that the patched RDL is
                    // converted to JSON at the end.
                    var docVersion = idrev.ParseVersion(false);
                    var data = session.Reports().Get(docVersion.DocumentId, docVersion.Version);
                    if (data == null)
                    {
                        return stream;
                    }
                    if (data.Value.Type == ReportType.CodeBase)
                    {
                        var asm = data.Value.AssemblyResourceId.IfNotNull(assemblyId => session.Get<Resource>(assemblyId));
                        if (asm == null)
                        {
                            throw new DocumentNotFoundException("Assembly was not found for code based report");
                        }
                        return session.GetContent(asm);
                    }

                    OwinContext.OnDownload<Report>(session, docVersion.DocumentId, docVersion.Version);

                    var patcher = new ReportPatcher(data.Value.Type, stream.ToByteArray(), null, null);
                    if (resolveNames)
                    {
                        patcher.ResolveNames(session);
                    }
                    patcher.PatchReportServerUri(GetReportServerUri());

                    // AdaptDownloadReportContentJson leaves reports that are neither semantic nor
                    // RDLX in their stored format.
                    return new MemoryStream(AdaptDownloadReportContentJson(patcher.CommitChanges(), data.Value, session));
                });

                return;
            }

            if (IsCollection<Model>(collectionName))
            {
                GetContent(collectionName, idrev, (session, doc, stream) =>
                {
                    var result = ModelPatcher.Patch(stream, doc.Version, null);
                    OwinContext.OnDownload<Model>(session, doc.Id, doc.Version);
                    // The patched model stream is parsed into a semantic model definition, which
                    // is then serialized in summary or in detailed form.
                    var semanticModel = new DataModel.SemanticModeling.SemanticModelDefinition(result).Model;

                    if(summary) return SemanticModelSummary.CreateStream(semanticModel);
                    
                    return SemanticModelDetails.CreateStream(semanticModel);
                });

                return;
            }

            if (IsCollection<DataSet>(collectionName))
            {
                GetContent(collectionName, idrev, (session, doc, stream) =>
                {
                    // Data set content is read again through the session rather than from the
                    // given stream, then converted from XML to JSON and returned as UTF-8 bytes.
                    var xmldoc = XElement.Load(new StreamReader(new MemoryStream(session.GetContent(doc).ToByteArray())));
                    var jsonString = XmlToJson.ToJson(xmldoc).ToString();
                    return new MemoryStream(Encoding.UTF8.GetBytes(jsonString));
                });
                return;
            }

            // Themes use the same XML to JSON conversion as data sets.
            if (IsCollection<Theme>(collectionName))
            {
                GetContent(collectionName, idrev, (session, doc, stream) =>
                {
                    var xmldoc = XElement.Load(new StreamReader(new MemoryStream(session.GetContent(doc).ToByteArray())));
                    var jsonString = XmlToJson.ToJson(xmldoc).ToString();
                    return new MemoryStream(Encoding.UTF8.GetBytes(jsonString));
                });
                return;
            }

            if (IsCollection<ReportStyle>(collectionName))
            {
                GetContent(collectionName, idrev, (session, doc, stream) =>
                {
                    // Report styles are turned into an XML string and converted by StyleConverter
                    // rather than by the generic XML to JSON path.
                    var xmldoc = XElement.Load(new StreamReader(new MemoryStream(session.GetContent(doc).ToByteArray()))).ToString();
                    var jsonString = StyleConverter.ConvertXMLtoJSON(xmldoc);
                    return new MemoryStream(Encoding.UTF8.GetBytes(jsonString));
                });
                return;
            }


            // Other collections are returned as stored.
            GetContent(collectionName, idrev);
        }

        /// <summary>
        /// Report-only version of Update that accepts JSON content; every other collection ends in
        /// DocumentNotFoundException.
        /// </summary>
        private object UpdateJson(IDocumentSession session, UpdateSetting setting)
        {
            if (session.GetCollection(setting.CollectionName).Get(setting.Id) == null)
            {
                throw new DocumentNotFoundException(setting.CollectionName, setting.Id);
            }

            Action<Document, byte[]> validate = (doc, content) =>
            {
                if (setting.SkipValidation)
                {
                    return;
                }

                Validate(doc, content, session, SecurityProvider);
            };

            // The JSON body is replaced by RDL bytes before describing, so describing, validating,
            // patching and storing all work on RDL, as in Update.
            if (IsCollection<Report>(setting.CollectionName))
            {
                // Adapt report content
                setting.Content = AdaptUploadReportContentJson(setting.Content, session);

                var collection = session.Reports();
                var doc = collection.Get(setting.Id).Value;
                var describe = DescribeImpl.DescribeReport(setting.Content, session);
                doc.Description = setting.Description ?? doc.Description;
                doc.Type = describe.Type;
                doc.ModelId = describe.ModelId;
                doc.ModelVersion = describe.ModelVersion;
                doc.ThemeId = describe.ThemeId;
                doc.IsParametrized = describe.IsParametrized;
                doc.IsMaster = describe.IsMaster;
                doc.IsCpl = describe.IsCpl;
                doc.HasEmbeddedDataSource = describe.HasEmbeddedDataSource;
                doc.Orientation = describe.Orientation;

                validate(doc, setting.Content);

                var patcher = new ReportPatcher(doc.Type, setting.Content, setting.Id, doc.Name);
                var reportLinks = patcher.PatchReport(session);
                // Unlike Update, the template flag from the query is written to the stored report
                // here.
                doc.IsTemplate = setting.IsTemplate;
                var content = patcher.CommitChanges();
                doc.SubreportIds = reportLinks.ReportLinks.Select(s => (DocumentId)s).ToArray();
                doc.DataSetIds = reportLinks.DataSetLinks.Select(s => (DocumentId)s).ToArray();
                doc.ImageIds = reportLinks.ImageLinks.Select(s => (DocumentId)s).ToArray();
                doc.DataSourceIds = reportLinks.DataSourcesLinks.Select(s => (DocumentId) s).ToArray();
                doc.MasterReportId = reportLinks.MasterReportLink;
                doc.StyleSheetId = reportLinks.StyleSheetLink;
                collection.Update(setting.Id, doc,
                    stream => stream.Write(content, 0, content.Length),
                    setting.Comment);
                // Raised after the stored update, as in the plain update route.
                OwinContext.OnUpdateReport(session, setting.Id);
            }
            else
            {
                throw new DocumentNotFoundException(string.Format("Collection was not found '{0}'", setting.CollectionName));
            }

            return new { Id = setting.Id };
        }

        /// <summary>
        /// Report-only version of Upload for JSON content; it follows the same add-then-patch order
        /// but has no sharing step.
        /// </summary>
        private object UploadJson(IDocumentSession session, UploadSetting setting)
        {
            var docType = session.GetDocumentType(setting.CollectionName).Name.ToLowerInvariant();
            var documentName = string.IsNullOrEmpty(setting.Name) ?
                UploadExt.GetUniqueName(session, setting.CollectionName, docType) : setting.Name;

            Action<Document, byte[]> validate = (doc, content) =>
            {
                if (setting.SkipValidation)
                {
                    return;
                }

                Validate(doc, content, session, SecurityProvider);
            };

            string id;
            if (IsCollection<Report>(setting.CollectionName))
            {
                // Adapt report content
                setting.Content = AdaptUploadReportContentJson(setting.Content, session);

                var doc = DescribeImpl.DescribeReport(setting.Content, session);
                doc.Name = documentName;
                doc.Description = setting.Description;
                // The template flag is set before the duplicate check here, whereas Upload sets it
                // only after patching.
                doc.IsTemplate = setting.IsTemplate;
                var oldReport = UploadExt.CheckUniqueName(session, doc, setting, SR.ReportAlreadyExists);

                validate(doc, setting.Content);

                // A new report is added without content first so the patcher has its id, as in
                // Upload.
                id = oldReport != null ? oldReport.Id : session.Reports().Add(doc, null, setting.Comment, setting.Status);

                var patcher = new ReportPatcher(doc.Type, setting.Content, id, documentName);
                var reportLinks = patcher.PatchReport(session);
                var content = patcher.CommitChanges();
                doc.SubreportIds = reportLinks.ReportLinks.Select(s => (DocumentId)s).ToArray();
                doc.DataSetIds = reportLinks.DataSetLinks.Select(s => (DocumentId)s).ToArray();
                doc.ImageIds = reportLinks.ImageLinks.Select(s => (DocumentId)s).ToArray();
                doc.DataSourceIds = reportLinks.DataSourcesLinks.Select(s => (DocumentId)s).ToArray();
                doc.MasterReportId = reportLinks.MasterReportLink;
                doc.StyleSheetId = reportLinks.StyleSheetLink;
                session.Reports().Update(id, doc,
                    stream => stream.Write(content, 0, content.Length),
                    setting.Comment, isNewVersion: oldReport != null);

                // Changes are applied before the cache policy step, as in Upload.
                session.ApplyChanges();

                bool testMode;
                if (!Boolean.TryParse(ConfigurationManager.AppSettings[NoCacheByDefaultProperty], out testMode))
                {
                    testMode = true;
                }

                if (!testMode)
                {
                    SetCachePolicy(id);
                }

                if (oldReport == null)
                {
                    OwinContext.OnUpload<Report>(session, id);
                }
            }
            else
            {
                // Any collection other than reports is rejected for JSON uploads.
                throw new NotSupportedException(string.Format("Unsupported collection type '{0}'", setting.CollectionName));
            }

            // The optional tag is attached as in Upload.
            if (!string.IsNullOrEmpty(setting.TagId))
            {
                session.AssignTags(setting.CollectionName, id, new[] { setting.TagId }, CurrentUserRoleId, false);
            }

            return new { Id = id };
        }

        /// <summary>
        /// Parses the JSON report and returns its RDL text as UTF-8 bytes; every later step of the
        /// JSON routes works on these bytes.
        /// </summary>
        private static byte[] AdaptUploadReportContentJson(byte[] content, IDocumentSession session)
        {
            var pageReport = ReportJsonSerializer.Load(new MemoryStream(content));
            return Encoding.UTF8.GetBytes(pageReport.ToRdlString(null));
        }

        /// <summary>
        /// Converts stored RDL to JSON for download; semantic reports are first upgraded against
        /// the data model they name.
        /// </summary>
        private static byte[] AdaptDownloadReportContentJson(byte[] content, Report reportDocument, IDocumentSession session)
        {
            // Only semantic and RDLX reports are converted; any other type is returned as the
            // stored bytes.
            if (reportDocument.Type != ReportType.Semantic && reportDocument.Type != ReportType.Rdlx)
            {
                return content;
            }

            using (var pageReport = LoadReport(content))
            {
                // A semantic report must name its model; an empty model id fails instead of
                // producing JSON.
                if (reportDocument.Type == ReportType.Semantic)
                {
                    var modelId = reportDocument.ModelId;
                    int modelVersion = reportDocument.ModelVersion;
                    if (string.IsNullOrEmpty(modelId))
                    {
                        throw new GrapeCity.Enterprise.Data.DataEngine.InvalidDefinitionException("Unable to resolve semantic model.");
                    }

                    var semanticModel = GetSemanticModel(session, modelId, modelVersion);

                    // The report is upgraded against the model at the version recorded in the
                    // report before it is converted to JSON.
                    SemanticReportTransformer.UpgradeSemanticReport(pageReport, semanticModel, modelId, modelVersion);
                }
                // Conversion happens inside the using block, so the loaded report is disposed only
                // after its JSON is produced.
                return ConvertPageReportToJson(pageReport);
            }
        }

        /// <summary>
        /// Loads the current model by id and, when a version is given that differs from the current
        /// one, loads that version instead; the result is read by the semantic model serialization
        /// manager.
        /// </summary>
        private static DataModel.SemanticModeling.Definition.SemanticModel GetSemanticModel(IDocumentSession session, string modelId, int? modelVersion)
        {
            var document = session.FindModel(modelId);
            // From AdaptDownloadReportContentJson the version is always set, since the report's
            // int version converts to a non-null value.
            if (modelVersion.HasValue && document.Version != modelVersion)
            {
                document = session.Get<Model>(document.Id, modelVersion);
            }

            // The content stream is disposed once the model has been read from it.
            using (var stream = session.GetContent(document))
            {
                var serializationManager = new SemanticModelSerializationManager();
                return serializationManager.Read(stream);
            }
        }

        /// <summary>
        /// Builds a report object from RDL bytes read as text; the caller owns the result and
        /// disposes it.
        /// </summary>
        private static GrapeCity.QuaveRen.PageReport LoadReport(byte[] content)
        {
            GrapeCity.QuaveRen.PageReport report;
            using (var reader = new StreamReader(new MemoryStream(content)))
            {
                report = new GrapeCity.QuaveRen.PageReport(reader);
            }
            return report;
        }
        /// <summary>
        /// Serializes the report body to JSON in memory and returns the bytes.
        /// </summary>
        private static byte[] ConvertPageReportToJson(GrapeCity.QuaveRen.PageReport pageReport)
        {
            using (var ms = new MemoryStream())
            {
                ReportJsonSerializer.Save(pageReport.Report, ms);
                return ms.ToArray();
            }
        }
    }
}
