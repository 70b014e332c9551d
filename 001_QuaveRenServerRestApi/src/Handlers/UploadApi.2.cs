/*
 * Serves the REST endpoints that upload, replace and download the stored content of server
 * documents: reports, data models, model drafts, themes, report styles, schedule templates,
 * resources, shared data sources and data sets, style sheets and images. Upload and update routes
 * open a document session and pass the bound settings object to a private worker. That worker
 * picks a branch with IsCollection using the collection name from the route. Upload branches
 * describe the content into metadata, optionally validate it, patch links to other documents, then
 * add or overwrite; update branches first require the document to exist. Downloads go through
 * GetContent, where a per-collection callback can rewrite the stream before it is sent. The JSON
 * routes convert between the page report JSON form and the stored RDL form.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Web;
using System.Xml;
using System.Xml.Linq;
using QuaveRen.DataModel.RelationalProvider.Extensions;
using QuaveRen.DataModel.RelationalProvider.Extractor.SchemaExtractor;
using QuaveRen.DataModel.SemanticModeling;
using QuaveRen.DataModel.SemanticModeling.Definition;
using QuaveRen.DataModel.SemanticModeling.Serialization;
using QuaveRen.Server.Documents;
using QuaveRen.Server.Errors;
using QuaveRen.Server.Extensibility.ReportExecutionResult;
using QuaveRen.Server.Extensibility.ScheduleExecutionResult;
using QuaveRen.Server.Extensions;
using QuaveRen.Server.RestApi.Compression;
using QuaveRen.Server.RestApi.Data.Providers;
using QuaveRen.Server.RestApi.Exceptions;
using QuaveRen.Server.RestApi.Negotiation;
using QuaveRen.Server.RestApi.Notification;
using QuaveRen.Server.RestApi.Rendering;
using QuaveRen.Server.RestApi.Resources;
using QuaveRen.Server.RestApi.SemanticTransform;
using QuaveRen.Server.RestApi.Servicing;
using QuaveRen.Server.RestApi.Utility;
using QuaveRen.Server.Security;
using QuaveRen.Server.Security.Authorization;
using QuaveRen.Server.Serialization;
using QuaveRen.Server.Storage;
using QuaveRen.Server.Validation;
using QuaveRen.Server.Validation.Describe;
using GrapeCity.QuaveRen;
using GrapeCity.QuaveRen.PageReportModel.Json;
using GrapeCity.Enterprise.Data.DataEngine;
using Microsoft.Owin;
using Moq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Owin.Routing;
using QuaveRen.Server.Remoting.Controller;
using QuaveRen.Server.RestApi.ModelDraft;
using TeslaDb;
using TeslaDb.Common;
using TeslaDb.Linq;
using TeslaDb.Mailer;
using TeslaDb.Server;
using TeslaDb.Querying.Service;
using QuaveRen.Server.Remoting.WebViewerService;
using System.Text;
using QuaveRen.Server.Remoting.BackgroundNotification;

namespace QuaveRen.Server.RestApi.Handlers
{
	/// <summary>
	/// The upload and update workers share SecurityProvider and the model draft storage; each call
	/// works inside the session opened by its public route.
	/// </summary>
	internal class UploadApi : BaseApi
	{
		/// <summary>
		/// Binds the fields common to every upload from the route, the query string and the request
		/// body.
		/// </summary>
		internal class BaseUploadSetting
		{
			public string CollectionName { get; private set; }

			public string Name { get; private set; }

			public string Description { get; private set; }

			public string Comment { get; private set; }

			public DocumentStatus Status { get; private set; }

			/// <summary>
			/// Has a public setter, unlike the other properties, so a worker can replace the bytes
			/// after converting them.
			/// </summary>
			public byte[] Content { get; set; }

			public BaseUploadSetting(
				[FromRoute] string collection,
				[FromUri] string name,
				[FromUri] string description,
				[FromUri] string comment,
				[FromUri] bool temporary,
				System.IO.Stream content)
			{
				// The body stream is required; collection and name are not checked here.
				if (content == null) throw new ArgumentNullException(nameof(content));

				CollectionName = collection;
				// The whole body is read into memory and passed through DecompressGZip and then
				// Unzip. UpdateSetting applies only DecompressGZip, so this extra unpacking
				// happens on upload but not on replace.
				Content = content.ToByteArray().DecompressGZip().Unzip();
				Name = name;
				Description = description;
				Comment = comment;
				// The temporary flag selects the stored status; absent or false gives
				// DocumentStatus.Normal.
				Status = temporary ? DocumentStatus.Temporary : DocumentStatus.Normal;
			}
		}

		/// <summary>
		/// Upload settings for the general content route and the JSON route, adding tagging,
		/// template, default, validation and overwrite choices.
		/// </summary>
		internal sealed class UploadSetting : BaseUploadSetting
		{
			public string TagId { get; private set; }

			public bool IsTemplate { get; private set; }

			/// <summary>
			/// When not blank, the Model branch of Upload patches it into the stored model content.
			/// </summary>
			public string ConnectionString { get; private set; }

			/// <summary>
			/// Used only by the Theme branch, and only when a new theme is created.
			/// </summary>
			public bool IsDefault { get; private set; }

			public bool SkipValidation { get; private set; }

			public bool Overwrite { get; private set; }

			public bool CreateNew { get; private set; }

			public UploadSetting(
				[FromRoute] string collection,
				[FromUri] string name,
				[FromUri] string description,
				[FromUri] string comment,
				[FromUri] string tagId,
				[FromUri] string connectionString,
				[FromUri("default")] bool isDefault,
				[FromUri] bool temporary,
				[FromUri] bool isTemplate,
				[FromUri("overwrite")] string overwriteBehavior,
				[FromUri("novalidation")] bool skipValidation,
				System.IO.Stream content)
				: base(collection, name, description, comment, temporary, content)
			{
				// The base constructor has already read the body by the time the collection is
				// checked, so a missing collection is still rejected, but only after the content
				// was consumed.
				if (string.IsNullOrEmpty(collection)) throw new ArgumentNullException(nameof(collection));
				if (content == null) throw new ArgumentNullException(nameof(content));

				TagId = tagId;
				IsTemplate = isTemplate;
				ConnectionString = connectionString;
				IsDefault = isDefault;
				// A missing overwrite value is read as "no", so the default is to refuse to
				// overwrite.
				overwriteBehavior = overwriteBehavior ?? "no";
				// Worked values: null or "no" or "FALSE" give Overwrite false; "yes", "true",
				// "new" or any other text give Overwrite true. Only the Model branch reads
				// Overwrite.
				Overwrite = !String.Equals(overwriteBehavior, "false", StringComparison.OrdinalIgnoreCase) && !String.Equals(overwriteBehavior, "no", StringComparison.OrdinalIgnoreCase);
				// CreateNew is true only for "new" in any case, and then Overwrite is also true;
				// Upload uses it to store a colliding model as a new document instead of replacing
				// the match.
				CreateNew = String.Equals(overwriteBehavior, "new", StringComparison.OrdinalIgnoreCase);
				SkipValidation = skipValidation;
			}
		}
		/// <summary>
		/// Settings for replacing the content of an existing document, identified by collection and
		/// id from the route.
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

			public UpdateSetting(
				[FromRoute] string collection,
				[FromRoute] string id,
				[FromUri] string comment,
				[FromUri] string description,
				[FromUri("novalidation")] bool skipValidation,
				[FromUri] bool isTemplate,
				System.IO.Stream content)
			{
				// Collection, id and body are all required, and the checks run before the body is
				// read.
				if (string.IsNullOrEmpty(collection)) throw new ArgumentNullException(nameof(collection));
				if (string.IsNullOrEmpty(id)) throw new ArgumentNullException(nameof(id));
				if (content == null) throw new ArgumentNullException(nameof(content));

				CollectionName = collection;
				Id = id;
				// Only gzip decompression is applied here, with no Unzip step as in
				// BaseUploadSetting.
				Content = content.ToByteArray().DecompressGZip();
				Comment = comment;
				Description = description;
				IsTemplate = isTemplate;
				SkipValidation = skipValidation;
			}
		}

		/// <summary>
		/// Namespace that FixNamespace looks for on the theme root and applies to unqualified theme
		/// elements and attributes.
		/// </summary>
		private const string ThemeNamespace = "http://www.datadynamics.com/sidewinder/theme";
		/// <summary>
		/// Application setting key read after report uploads; its value decides whether a cache
		/// policy is created.
		/// </summary>
		private const string NoCacheByDefaultProperty = "ControllerService.NoCacheByDefault";
		private readonly IModelDraftStorage _modelDraftStorage;

		/// <summary>
		/// The security provider is required and is passed to Validate; the model draft storage is
		/// stored without a null check and is used to drop drafts after model and draft updates.
		/// </summary>
		public UploadApi(IOwinContext owinContext, ISecurityProvider securityProvider, IModelDraftStorage modelDraftStorage)
			: base(owinContext)
		{
			if (securityProvider == null) throw new ArgumentNullException(nameof(securityProvider));

			SecurityProvider = securityProvider;
			_modelDraftStorage = modelDraftStorage;
		}

		[ResponseSerializerSettings]
		public static JsonSerializerSettings Settings { get { return BaseJsonSettings; } }

		public ISecurityProvider SecurityProvider { get; private set; }

		#region Post

		[HttpPost, Route("api/{collection}/content")]
		public object Upload(UploadSetting settings)
		{
			// The session is opened around the worker, so every document write in Upload happens
			// within that single session.
			return OwinContext.OpenDocumentSession(session => Upload(session, settings));
		}

		#endregion Post

		#region Put

		[HttpPut, Route("api/{collection}/{id}/content")]
		public object Update(UpdateSetting settings)
		{
			// Same pattern as Upload: the worker runs inside the session opened here.
			return OwinContext.OpenDocumentSession(session => Update(session, settings));
		}

		#endregion Put

		#region Get

		/// <summary>
		/// No HTTP verb attribute, unlike the upload and update routes; idrev may carry a version
		/// as well as the document id.
		/// </summary>
		[Route("api/{collection}/{id}/content")]
		public void DownloadDocument(
			[FromRoute("collection")] string collectionName,
			[FromRoute("id")] string idrev,
			[FromUri("resolvenames")] bool resolveNames)
		{
			// Each branch passes a callback that receives the session, the stored envelope and the
			// raw content stream, and returns the stream to send.
			if (IsCollection<Report>(collectionName))
			{
				GetContent(collectionName, idrev, (session, doc, stream) =>
				{
					// The id and version are parsed again from idrev because the callback needs
					// the exact revision asked for.
					var version = Tools.ParseVersion(idrev, false);
					var report = ArsDocumentCollections.Reports(session).Get(version.DocumentId, version.Version);
					// If the revision cannot be loaded, the stored content is returned unchanged.
					if (report == null)
						return stream;

					// Code-based reports return the bytes of their assembly resource, with no
					// audit record and no patching.
					if (report.Value.Type == ReportType.Code)
					{
						var assemblyId = report.Value.AssemblyResourceId;
						var resource = assemblyId.IfNotNull(session.Get<Resource>);
						if (resource == null)
							throw new DocumentNotFoundException("Assembly was not found for code based report");

						return session.GetContent(resource);
					}

					// The audit record is written only for reports that go through the patching
					// path.
					AuditImpl.OnDownload<Report>(OwinContext, session, version.DocumentId, version.Version);
					var patcher = new ReportPatcher(report.Value.Type, stream.ToByteArray());
					// Name resolution is optional and runs before the server URI is patched in;
					// the patched bytes replace the original stream.
					if (resolveNames) patcher.ResolveNames(session);
					patcher.PatchReportServerUri(GetReportServerUri());
					return new MemoryStream(patcher.CommitChanges());
				});
			}
			else if (IsCollection<Model>(collectionName))
			{
				GetContent(collectionName, idrev, (session, doc, stream) =>
				{
					// The model content is patched with the stored document version before it is
					// sent.
					var patch = ModelPatcher.Patch(stream, doc.Version);
					AuditImpl.OnDownload<Model>(OwinContext, session, doc.Id, doc.Version);
					return patch;
				});
			}
			else if (IsCollection<DataSource>(collectionName))
			{
				// Checked before any content is read, so a non-admin caller never reaches the
				// decryption below.
				EnsureAdminUser();
				GetContent(collectionName, idrev, (session, doc, stream) =>
				{
					// Stored data sources are encrypted; the download deserializes, decrypts and
					// serializes again, so the caller receives the decrypted form.
					var dataSource = SharedDataSourceSerializer.Deserialize(stream).Decrypt();
					return SharedDataSourceSerializer.Serialize(dataSource);
				});
			}
			else if (IsCollection<DataSet>(collectionName))
			{
				GetContent(collectionName, idrev, (session, doc, stream) =>
				{
					// Without resolvenames the stored data set stream is returned as it is.
					if (resolveNames)
					{
						var patcher = new DataSetPatcher(stream.ToByteArray());
						patcher.ResolveNames(session);
						return new MemoryStream(patcher.CommitChanges());
					}
					return stream;
				});
			}
			else
				GetContent(collectionName, idrev);
		}

		/// <summary>
		/// Builds the base URI of the server as the client sees it. The X-ARS-Original-URI and
		/// X-ARS-AppPath headers, when present, take the place of the request URI and PathBase.
		/// </summary>
		private string GetReportServerUri()
		{
			var currentUri = OwinContext.Request.Headers["X-ARS-Original-URI"] ??
			                 OwinContext.Request.Uri.ToString();
			var appPath = OwinContext.Request.Headers["X-ARS-AppPath"] ?? OwinContext.Request.PathBase.Value;
			// GetLeftPart(Authority) keeps only the scheme, host and port, and the path is then
			// set to the application path. For example, a request to the content route under the
			// application path /ars gives scheme, host and port followed by /ars, with the route
			// path and query dropped.
			var uri = new UriBuilder(new Uri(currentUri).GetLeftPart(UriPartial.Authority))
			{
				Path = appPath
			};
			return uri.Uri.ToString();
		}

		/// <summary>
		/// Every download goes through RestImpl.ReadDocumentContentImpl; a null callback sends the
		/// stored content unchanged, and GetFileName supplies the download file name.
		/// </summary>
		private void GetContent(
			string collectionName,
			string idrev,
			Func<IDocumentSession, IDocumentEnvelope<JObject>, Stream, Stream> processContent = null)
		{
			RestImpl.ReadDocumentContentImpl(OwinContext, collectionName, idrev, processContent, GetFileName);
		}

		/// <summary>
		/// Picks the download file name from the document Name and its type. Path.ChangeExtension
		/// replaces only the last extension, so a report named Sales.v1 of type PageReport becomes
		/// Sales.rpx.
		/// </summary>
		private static string GetFileName(Type type, JObject document)
		{
			var name = document.Value<string>("Name") ?? string.Empty;
			if (type == typeof(Report))
			{
				// Report extensions depend on the report type: PageReport gives rpx, Code gives
				// dll, and every other type gives rdlx, or rdlx-master for master reports.
				var report = document.ToObject<Report>();
				switch (report.Type)
				{
					case ReportType.PageReport:
						return Path.ChangeExtension(name, "rpx");
					case ReportType.Code:
						return Path.ChangeExtension(name, "dll");
					default:
						return Path.ChangeExtension(name, report.IsMaster ? "rdlx-master" : "rdlx");
				}
			}
			if (type == typeof(Theme))
				return Path.ChangeExtension(name, "rdlx-theme");
			if (type == typeof(ReportStyle))
				return Path.ChangeExtension(name, "style");
			if (type == typeof(Model) || type == typeof(ModelDraft))
				return Path.ChangeExtension(name, "datamodel");
			if (type == typeof(DataSource))
				return Path.ChangeExtension(name, "rdsx");
			if (type == typeof(DataSet))
				return Path.ChangeExtension(name, "rsdx");
			if (type == typeof(StyleSheet))
				return Path.ChangeExtension(name, "rdlx-styles");
			if (type == typeof(Image))
			{
				var resource = document.ToObject<Image>();
				// The image extension is looked up by matching MIME type, ignoring case, in
				// ImageType.List; with no match the plain name is returned.
				var ext = ImageType.List.FirstOrDefault(t => string.Equals(t.MimeType, resource.MimeType, StringComparison.OrdinalIgnoreCase));
				if (ext != null)
					return Path.ChangeExtension(name, ext.Extension);
			}
			return name;
		}

		#endregion Get

		/// <summary>
		/// Replaces the content of an existing document and refreshes the metadata derived from
		/// that content. The first lookup uses the generic collection, so an unknown id fails with
		/// DocumentNotFoundException before any branch runs.
		/// </summary>
		private object Update(IDocumentSession session, UpdateSetting setting)
		{
			if (session.GetCollection(setting.CollectionName).Get(setting.Id) == null)
				throw new DocumentNotFoundException(setting.CollectionName, setting.Id);

			// Shared by every branch that validates; the novalidation flag turns it into a no-op.
			Action<Document, byte[]> validate = (doc, content) =>
			{
				if (setting.SkipValidation)
					return;

				Validate(doc, content, session, SecurityProvider);
			};

			if (IsCollection<Report>(setting.CollectionName))
			{
				var reportCollection = ArsDocumentCollections.Reports(session);
				var report = reportCollection.Get(setting.Id).Value;
				// The new content is described first, and the stored report takes its type, model,
				// theme and layout flags from that description; the description is kept unless a
				// new one is given.
				var describe = DescribeImpl.DescribeReport(setting.Content, session);
				report.Description = setting.Description ?? report.Description;
				report.Type = describe.Type;
				report.ModelId = describe.ModelId;
				report.ModelVersion = describe.ModelVersion;
				report.ThemeId = describe.ThemeId;
				report.IsParametrized = describe.IsParametrized;
				report.IsMaster = describe.IsMaster;
				report.IsCpl = describe.IsCpl;
				report.HasEmbeddedDataSource = describe.HasEmbeddedDataSource;
				report.Orientation = describe.Orientation;
				// Validation runs on the updated metadata, before links are patched and before
				// anything is written.
				validate(report, setting.Content);
				// The patcher receives the existing id and name so the rewritten content refers to
				// this document, and PatchReport reports which subreports, data sets, images, data
				// sources, master report and style sheet the content links to.
				var reportPatcher = new ReportPatcher(report.Type, setting.Content, setting.Id, report.Name);
				var reportUpdateInfo = reportPatcher.PatchReport(session);
				var data = reportPatcher.CommitChanges();
				// The link id lists are rebuilt entirely from the new content, so links dropped
				// from the report are dropped from the metadata as well.
				report.SubreportIds = reportUpdateInfo.ReportLinks.Select(s => (DocumentId)s).ToArray();
				report.DataSetIds = reportUpdateInfo.DataSetLinks.Select(s => (DocumentId)s).ToArray();
				report.ImageIds = reportUpdateInfo.ImageLinks.Select(s => (DocumentId)s).ToArray();
				report.DataSourceIds = reportUpdateInfo.DataSourcesLinks.Select(s => (DocumentId)s).ToArray();
				report.MasterReportId = reportUpdateInfo.MasterReportLink;
				report.StyleSheetId = reportUpdateInfo.StyleSheetLink;
				// The patched bytes are written, not the uploaded ones; the final true argument is
				// passed for every report update here.
				reportCollection.Update(setting.Id, report, stream => { stream.Write(data, 0, data.Length); }, setting.Comment, true);
				AuditImpl.OnUpdateReport(OwinContext, session, setting.Id);
			}
			else if (IsCollection<Model>(setting.CollectionName))
			{
				var oldModel = ArsDocumentCollections.Models(session).Get(setting.Id);
				var model = oldModel.Value;
				// The model content is patched with the version it will have after this update,
				// the stored version plus one, so the embedded version matches the new revision.
				var data = ModelPatcher.Patch(new MemoryStream(setting.Content), oldModel.Version + 1).ToArray();
				model.Description = setting.Description ?? model.Description;
				DescribeImpl.DescribeDataModel(data);
				validate(model, data);
				ArsDocumentCollections.Models(session).Update(setting.Id, model, stream => { stream.Write(data, 0, data.Length); }, setting.Comment, true);
				// After a model is replaced, the stored draft for the same id is removed through
				// the draft storage.
				_modelDraftStorage.RemoveModelDraft(model.Id, session);
			}
			else if (IsCollection<ModelDraft>(setting.CollectionName))
			{
				var draft = ArsDocumentCollections.ModelDrafts(session).Get(setting.Id).Value;
				draft.Description = setting.Description ?? draft.Description;
				// The description result is not kept here; the uploaded bytes are written
				// unchanged.
				DescribeImpl.DescribeDataModel(setting.Content);
				validate(draft, setting.Content);
				ArsDocumentCollections.ModelDrafts(session).
					Update(setting.Id, draft, stream => { stream.Write(setting.Content, 0, setting.Content.Length); }, setting.Comment);
				_modelDraftStorage.RemoveModelDraft(draft.Id, session);
			}
			else if (IsCollection<Theme>(setting.CollectionName))
			{
				var oldTheme = ArsDocumentCollections.Themes(session).Get(setting.Id).Value;
				// The theme is validated against the stored theme before the new content is
				// described; name is kept from the stored theme, and the description is kept
				// unless a new one is given.
				validate(oldTheme, setting.Content);
				var theme = DescribeImpl.DescribeTheme(setting.Content);
				theme.Name = oldTheme.Name;
				theme.Description = setting.Description ?? oldTheme.Description;
				ArsDocumentCollections.Themes(session).
					Update(setting.Id, theme, stream => { stream.Write(setting.Content, 0, setting.Content.Length); }, setting.Comment);
			}
			else if (IsCollection<ReportStyle>(setting.CollectionName))
			{
				var reportStyle = ArsDocumentCollections.Styles(session).Get(setting.Id).Value;
				reportStyle.Description = setting.Description ?? reportStyle.Description;
				// Style targets are recomputed from the new content on every update.
				reportStyle.TargetTypes = ReportUtility.GetReportStyleTargets(setting.Content);
				validate(reportStyle, setting.Content);
				ArsDocumentCollections.Styles(session).
					Update(setting.Id, reportStyle, stream => { stream.Write(setting.Content, 0, setting.Content.Length); }, setting.Comment);
			}
			else if (IsCollection<ScheduleTemplate>(setting.CollectionName))
			{
				var schedule = ArsDocumentCollections.ScheduleTemplates(session).Get(setting.Id).Value;
				schedule.Description = setting.Description ?? schedule.Description;
				validate(schedule, setting.Content);
				ArsDocumentCollections.ScheduleTemplates(session).Update(setting.Id, schedule,
					stream => { stream.Write(setting.Content, 0, setting.Content.Length); },
					setting.Comment);
			}
			else if (IsCollection<DataSource>(setting.CollectionName))
			{
				var oldDataSource = ArsDocumentCollections.SharedDataSources(session).Get(setting.Id).Value;
				// The uploaded data source is encrypted before storage; if deserialization gives
				// null, the update fails with a validation error.
				var dataSource = SharedDataSourceSerializer.Deserialize(setting.Content).Encrypt();
				if (dataSource == null)
					throw new ValidationException(
						ValidationResult.FatalError(SR.InvalidSharedDataSource, "InvalidDataSourceContent"));

				dataSource.Description = setting.Description ?? oldDataSource.Description;

				// The serialized encrypted object is stored, not the uploaded bytes.
				var data = SharedDataSourceSerializer.Serialize(dataSource).ToArray();
				ArsDocumentCollections.SharedDataSources(session).
					Update(setting.Id, dataSource, stream => { stream.Write(data, 0, data.Length); }, setting.Comment);
			}
			else if (IsCollection<DataSet>(setting.CollectionName))
			{
				var dataSet = ArsDocumentCollections.SharedDataSets(session).Get(setting.Id).Value;
				// Despite its name, oldDataSet holds the metadata parsed from the uploaded
				// content, while dataSet is the stored document.
				var oldDataSet = SharedDataSetSerializer.Deserialize(setting.Content);
				if (oldDataSet == null)
					throw new ValidationException(
						ValidationResult.FatalError(SR.InvalidSharedDataSet, "InvalidDataSetContent"));

				oldDataSet.Description = setting.Description ?? dataSet.Description;
				// The stored DataSourceId is copied first and then replaced by the id that
				// PatchDataSet returns from the new content.
				oldDataSet.DataSourceId = dataSet.DataSourceId;
				var patcher = new DataSetPatcher(setting.Content);
				var dataSourceId = patcher.PatchDataSet(session);
				var data = patcher.CommitChanges();
				oldDataSet.DataSourceId = dataSourceId;

				ArsDocumentCollections.SharedDataSets(session).
					Update(setting.Id, oldDataSet, stream => { stream.Write(data, 0, data.Length); }, setting.Comment);
			}
			else if (IsCollection<StyleSheet>(setting.CollectionName))
			{
				var oldStyleSheet = ArsDocumentCollections.StyleSheets(session).Get(setting.Id).Value;
				oldStyleSheet.Description = setting.Description ?? oldStyleSheet.Description;
				validate(oldStyleSheet, setting.Content);
				// Image references inside the style sheet are patched against the session, and the
				// patched bytes are what get stored.
				var patcher = new StylesheetPatcher(setting.Content);
				patcher.PatchImages(session);
				var data = patcher.CommitChanges();
				ArsDocumentCollections.StyleSheets(session).
					Update(setting.Id, oldStyleSheet, stream => { stream.Write(data, 0, data.Length); }, setting.Comment);
			}
			else if (IsCollection<Image>(setting.CollectionName))
			{
				var oldImage = ArsDocumentCollections.Images(session).Get(setting.Id).Value;
				// Image metadata such as MIME type comes from the new bytes, while name and, when
				// no new one is given, description come from the stored image.
				var image = DescribeImpl.DescribeImage(setting.Content);
				image.Name = oldImage.Name;
				image.Description = setting.Description ?? oldImage.Description;
				ArsDocumentCollections.Images(session).
					Update(setting.Id, image, stream => { stream.Write(setting.Content, 0, setting.Content.Length); }, setting.Comment);
			}
			else
			{
				// Collections without a branch, such as resources, cannot be updated through this
				// route.
				throw new DocumentNotFoundException(string.Format("Collection was not found '{0}'", setting.CollectionName));
			}


			return new {id = setting.Id};
		}

		/// <summary>
		/// Creates a document from uploaded content, or overwrites one when a same-named or same-id
		/// document is found and overwriting applies. When no name is given, a unique name is
		/// generated from the lower-cased document type name, for example from "report" for
		/// reports. Tagging and sharing follow whichever branch ran.
		/// </summary>
		private object Upload(IDocumentSession session, UploadSetting setting)
		{
			var type = session.GetDocumentType(setting.CollectionName);
			var entityName = type.Name.ToLowerInvariant();
			var documentName = string.IsNullOrEmpty(setting.Name) ? session.GetUniqueName(setting.CollectionName, entityName) : setting.Name;
			string id;

			Action<Document, byte[]> validate = (doc, content) =>
			{
				if (setting.SkipValidation)
					return;

				Validate(doc, content, session, SecurityProvider);
			};
			if (IsCollection<Report>(setting.CollectionName))
			{
				var report = DescribeImpl.DescribeReport(setting.Content, session);
				report.Name = documentName;
				report.Description = setting.Description;
				// CheckUniqueName returns the stored report with the same name, or null; when one
				// is returned, its id is reused and the report is overwritten.
				var existent = session.CheckUniqueName(report, setting, SR.ReportAlreadyExists);
				validate(report, setting.Content);
				// A new report is first added without content so it has an id, because the patcher
				// must embed that id in the content before the real bytes are written.
				id = (string)(existent == null
						? ArsDocumentCollections.Reports(session).Add(report, null, setting.Comment, setting.Status)
						: existent.Id);
				var reportPatcher = new ReportPatcher(report.Type, setting.Content, id, documentName);
				var reportUpdateInfo = reportPatcher.PatchReport(session);
				var data = reportPatcher.CommitChanges();
				report.SubreportIds = reportUpdateInfo.ReportLinks.Select(s => (DocumentId)s).ToArray();
				report.DataSetIds = reportUpdateInfo.DataSetLinks.Select(s => (DocumentId)s).ToArray();
				report.ImageIds = reportUpdateInfo.ImageLinks.Select(s => (DocumentId)s).ToArray();
				report.DataSourceIds = reportUpdateInfo.DataSourcesLinks.Select(s => (DocumentId)s).ToArray();
				report.MasterReportId = reportUpdateInfo.MasterReportLink;
				report.StyleSheetId = reportUpdateInfo.StyleSheetLink;
				report.IsTemplate = setting.IsTemplate;
				// The last argument is true only when an existing report is overwritten.
				ArsDocumentCollections.Reports(session).Update(id, report, stream => { stream.Write(data, 0, data.Length); }, setting.Comment, existent != null);
				// Changes are applied before the cache policy step, so the report exists when the
				// controller service is asked to create a policy for it.
				session.ApplyChanges();
				bool noCacheByDefault;
				// A missing or unparsable setting counts as true, so a cache policy is created
				// only when the setting is explicitly "false".
				if (!bool.TryParse(ConfigurationManager.AppSettings[NoCacheByDefaultProperty], out noCacheByDefault))
					noCacheByDefault = true;
				if (!noCacheByDefault)
					SetCachePolicy(id);
				// Only new reports get an upload audit record; overwrites of reports are not
				// audited here.
				if (existent == null)
					AuditImpl.OnUpload<Report>(OwinContext, session, id);
			}
			else if (IsCollection<Model>(setting.CollectionName))
			{
				var content = setting.Content;
				var model = DescribeImpl.DescribeDataModel(content);
				model.Name = documentName;
				model.Description = setting.Description;
				// Existing models are matched both by the id inside the content and by the chosen
				// name; a match on either is treated as a collision.
				var existingModelById = ArsDocumentCollections.Models(session).Find(m => m.Id == model.Id).FirstOrDefault();
				var existingModelByName = ArsDocumentCollections.Models(session).Find(m => m.Name == documentName).FirstOrDefault();
				// Without overwrite permission any collision is rejected.
				if ((existingModelById != null || existingModelByName != null) && !setting.Overwrite)
					throw new DuplicateDocumentException(
						string.Format(SR.ModelAlreadyExists, documentName));
				// With overwrite "new", a model whose id collides gets a fresh GUID, written into
				// the content by SetModelId, and a model whose name collides gets a unique name;
				// clearing the matches makes the Put below create a new document.
				if ((existingModelById != null || existingModelByName != null) && setting.CreateNew)
				{
					if (existingModelById != null)
					{
						model.Id = Guid.NewGuid().ToString();
						content = SetModelId(content, model.Id);
						existingModelById = null;
					}
					if (existingModelByName != null)
					{
						model.Name = session.GetUniqueName(model);
						existingModelByName = null;
					}
				}
				// Validation sees the content before the connection string is patched in.
				validate(model, content);
				if (!string.IsNullOrWhiteSpace(setting.ConnectionString))
					content = ModelPatcher.Patch(new MemoryStream(content), connectionString: setting.ConnectionString).ToArray();
				// When overwriting, a match by id is preferred over a match by name.
				var existent = existingModelById ?? existingModelByName;
				id = ArsDocumentCollections.Models(session).Put(model, existent, content, setting.Comment, setting.Status);
				// New models get an upload audit record; overwritten ones get an overwrite record
				// for the replaced id.
				if (existent == null)
					AuditImpl.OnUpload<Model>(OwinContext, session, id);
				else
					AuditImpl.OnOverwrite<Model>(OwinContext, session, existent.Id);
			}
			else if (IsCollection<ModelDraft>(setting.CollectionName))
			{
				var content = setting.Content;
				var model = DescribeImpl.DescribeDataModel(content);
				validate(model, content);

				// The draft takes the model id found in the content and is owned by the current
				// user; the uploaded bytes are stored unchanged.
				var modelDraft = new ModelDraft
				{
					Id = model.Id,
					Name = documentName,
					Description = setting.Description,
					User = CurrentUser.Name
				};
				id = (string)ArsDocumentCollections.ModelDrafts(session).Add(modelDraft,
					stream => { stream.Write(setting.Content, 0, setting.Content.Length); }, setting.Comment, setting.Status);
			}
			else if (IsCollection<Theme>(setting.CollectionName))
			{
				var theme = new Theme();
				// The namespace fix runs first, and the fixed bytes are what get validated,
				// described and stored.
				var fixedContent = FixNamespace(setting.Content);
				// An empty Theme object is validated, since the content is described into a theme
				// only afterwards.
				validate(theme, fixedContent);
				theme = DescribeImpl.DescribeTheme(fixedContent);
				theme.Name = documentName;
				theme.Description = setting.Description;
				var existent = session.CheckUniqueName(theme, setting, SR.ThemeAlreadyExists);
				id = ArsDocumentCollections.Themes(session).Put(theme, existent, fixedContent, setting.Comment, setting.Status);
				// The default theme is changed only when a new theme is created, not when an
				// existing one is overwritten.
				if (existent == null && setting.IsDefault)
					session.UpdateDefaultTheme(id);
			}
			else if (IsCollection<ReportStyle>(setting.CollectionName))
			{
				var reportStyle = new ReportStyle();
				validate(reportStyle, setting.Content);
				reportStyle.Name = documentName;
				reportStyle.Description = setting.Description;
				reportStyle.TargetTypes = ReportUtility.GetReportStyleTargets(setting.Content);
				var existent = session.CheckUniqueName(reportStyle, setting, SR.StyleAlreadyExists);
				id = ArsDocumentCollections.Styles(session).Put(reportStyle, existent, setting.Content, setting.Comment, setting.Status);
			}
			else if (IsCollection<ScheduleTemplate>(setting.CollectionName))
			{
				var scheduleTemplate = new ScheduleTemplate
				{
					Name = documentName,
					Description = setting.Description
				};
				validate(scheduleTemplate, setting.Content);
				id = (string)ArsDocumentCollections.ScheduleTemplates(session).Add(scheduleTemplate,
					stream => { stream.Write(setting.Content, 0, setting.Content.Length); }, setting.Comment, setting.Status);
			}
			else if (IsCollection<Resource>(setting.CollectionName))
			{
				// The MIME type of a resource is taken from the request Content-Type header.
				var docResource = new Resource
				{
					Name = documentName,
					Description = setting.Description,
					MimeType = OwinContext.Request.ContentType
				};
				validate(docResource, setting.Content);
				id = (string)ArsDocumentCollections.Resources(session).Add(docResource,
					stream => { stream.Write(setting.Content, 0, setting.Content.Length); }, setting.Comment, setting.Status);
			}
			else if (IsCollection<DataSource>(setting.CollectionName))
			{
				var dataSource = SharedDataSourceSerializer.Deserialize(setting.Content).Encrypt();
				// A data source without a name in its content is rejected, as well as content that
				// does not deserialize.
				if (dataSource == null || String.IsNullOrEmpty(dataSource.Name))
					throw new ValidationException(
						ValidationResult.FatalError(SR.InvalidSharedDataSource, "InvalidDataSourceContent"));

				dataSource.Description = setting.Description;

				var data = SharedDataSourceSerializer.Serialize(dataSource).ToArray();
				// The uniqueness check uses the name from the content, not documentName, and the
				// stored bytes are the encrypted serialization.
				var existent = session.CheckUniqueName(dataSource, setting, SR.SharedDataSourceAlreadyExists);
				id = ArsDocumentCollections.SharedDataSources(session).Put(dataSource, existent, data, setting.Comment, setting.Status);
			}
			else if (IsCollection<DataSet>(setting.CollectionName))
			{
				var dataSet = SharedDataSetSerializer.Deserialize(setting.Content);
				if (dataSet == null || String.IsNullOrEmpty(dataSet.Name))
					throw new ValidationException(ValidationResult.FatalError(SR.InvalidSharedDataSet, "InvalidDataSetContent"));

				dataSet.Description = setting.Description;
				var existent = session.CheckUniqueName(dataSet, setting, SR.SharedDataSetAlreadyExists);
				var patcher = new DataSetPatcher(setting.Content);
				var dataSourceId = patcher.PatchDataSet(session);
				var data = patcher.CommitChanges();
				// The data source id comes from the patched data set content rather than from the
				// parsed metadata.
				dataSet.DataSourceId = dataSourceId;
				id = ArsDocumentCollections.SharedDataSets(session).Put(dataSet, existent, data, setting.Comment, setting.Status);
			}
			else if (IsCollection<StyleSheet>(setting.CollectionName))
			{
				var styleSheet = new StyleSheet();
				validate(styleSheet, setting.Content);
				styleSheet.Name = documentName;
				styleSheet.Description = setting.Description;
				var stylesheetPatcher = new StylesheetPatcher(setting.Content);
				stylesheetPatcher.PatchImages(session);
				var data = stylesheetPatcher.CommitChanges();
				// The uniqueness check runs after the style sheet images are patched.
				var existent = session.CheckUniqueName(styleSheet, setting, SR.StyleSheetAlreadyExists);
				id = ArsDocumentCollections.StyleSheets(session).Put(styleSheet, existent, data, setting.Comment, setting.Status);
			}
			else if (IsCollection<Image>(setting.CollectionName))
			{
				var image = DescribeImpl.DescribeImage(setting.Content);
				image.Name = documentName;
				image.Description = setting.Description;
				var existent = session.CheckUniqueName(image, setting, SR.ImageNameAlreadyExists);
				id = ArsDocumentCollections.Images(session).Put(image, existent, setting.Content, setting.Comment, setting.Status);
			}
			else
				throw new NotSupportedException(string.Format("Unsupported collection type '{0}'", setting.CollectionName));

			// At most one tag, taken from the tagId query value, is assigned, using the caller's
			// role id.
			if (!string.IsNullOrEmpty(setting.TagId))
			{
				DocumentTagsHelpers.AssignTags(session, setting.CollectionName, id, new[] { setting.TagId }, CurrentUserRoleId);
			}
			if (CurrentUser.IsAdmin() && !(IsCollection<Report>(setting.CollectionName) ||
				IsCollection<Model>(setting.CollectionName) || IsCollection<ModelDraft>(setting.CollectionName) ||
				IsCollection<DataSource>(setting.CollectionName) || IsCollection<DataSet>(setting.CollectionName)) ||
				(IsCollection<StyleSheet>(setting.CollectionName) || IsCollection<Image>(setting.CollectionName)))
			{
				TeslaDb.Common.AclHelpers.Share(session, setting.CollectionName, id);
			}

			return new { id };
		}

		/// <summary>
		/// Loads the model XML with external resolution turned off, sets the root ID attribute to
		/// the new id prefixed with "G", and returns the saved bytes.
		/// </summary>
		private static byte[] SetModelId(byte[] modelBytes, string newId)
		{
			var memStream = new MemoryStream();
			using (var stream = new MemoryStream(modelBytes))
			{
				var document = new XmlDocument();
				document.XmlResolver = null;
				document.Load(stream);
				if (document.DocumentElement != null)
				{
					var id = document.DocumentElement.Attributes["ID"];
					id.Value = string.Format("G{0}", newId);
				}
				document.Save(memStream);
				return memStream.ToArray();
			}
		}

		/// <summary>
		/// Compares the route collection name, ignoring case, with the conventional collection name
		/// of the type.
		/// </summary>
		private static bool IsCollection<T>(string name)
		{
			return string.Equals(name, Conventions.GetCollectionName<T>(), StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Creates a report cache policy for the current user with the caller's auth token; if no
		/// controller service is registered, it does nothing.
		/// </summary>
		private void SetCachePolicy(string reportId)
		{
			var authToken = OwinContext.GetAuthToken();
			var controllerService = OwinContext.LookupService<IControllerService>();
			if (controllerService == null) return;
			controllerService.CreateCachePolicy(authToken, reportId, CurrentUser.Name);
		}

		/// <summary>
		/// Puts theme content whose root does not declare the theme namespace into that namespace.
		/// Unqualified elements and their unqualified attributes are renamed into it, so a root
		/// element Theme with attribute Name becomes a Theme element and Name attribute in the
		/// theme namespace. Content that already declares it, has no root, or fails to parse is
		/// returned unchanged.
		/// </summary>
		private static byte[] FixNamespace(byte[] data)
		{
			XDocument document;
			try
			{
				using (var memStream = new MemoryStream(data))
				using (var textReader = new StreamReader(memStream))
				{
					document = XDocument.Load(textReader);
					if (document.Root == null)
						return data;
					// Only a namespace declaration on the root with exactly the theme namespace
					// value counts.
					var definedNamespaces = document.Root.Attributes().Any(x => x.IsNamespaceDeclaration && x.Value == ThemeNamespace);
					if (!definedNamespaces)
					{
						XNamespace themeNamespace = ThemeNamespace;
						//iterate through all elements that have no namespace specified
						foreach (var element in document.Root.DescendantsAndSelf().Where(element => string.IsNullOrEmpty(element.Name.NamespaceName)))
						{
							//add namespace to element name
							element.Name = themeNamespace.GetName(element.Name.LocalName);

							//add namespace to attributes names
							var attributesToFix = element.Attributes().Where(x => string.IsNullOrEmpty(x.Name.NamespaceName)).ToArray();
							// The attributes are copied to an array before they are removed from
							// the element, so the loop below can still read their names and values
							// and add them back in the theme namespace.
							attributesToFix.Remove();

							foreach (var attribute in attributesToFix)
							{
								element.Add(new XAttribute(themeNamespace.GetName(attribute.Name.LocalName), attribute.Value));
							}
						}
						using (var newMemStream = new MemoryStream())
						{
							using (var newWriter = new StreamWriter(newMemStream))
							{
								// The writer is flushed before the stream is copied out, so no
								// buffered text is lost from the returned bytes.
								document.Save(newWriter);
								newWriter.Flush();
								newMemStream.Flush();
								return newMemStream.ToArray();
							}
						}
					}
				}
			}
			catch
			{
				// don't do anything if an exception is thrown, just go on with the original data
			}
			return data;
		}

		#region region Report Json support

		#region Post

		[Route("api/{collection}/contentjson")]
		[HttpPost]
		public object UploadJson(UploadSetting settings)
		{
			// Same session pattern as Upload, but only the Report collection is accepted.
			return OwinContext.OpenDocumentSession(session => UploadJson(session, settings));
		}

		#endregion Post

		#region Put

		[Route("api/{collection}/{id}/contentjson")]
		[HttpPut]
		public object UpdateJson(UpdateSetting settings)
		{
			return OwinContext.OpenDocumentSession(session => UpdateJson(session, settings));
		}

		#endregion Put

		#region Get

		/// <summary>
		/// Like DownloadDocument, but reports, models, data sets, themes and report styles are sent
		/// as JSON; other collections get their stored content unchanged.
		/// </summary>
		[Route("api/{collection}/{id}/contentjson")]
		public void DownloadDocumentJson(
			[FromRoute("collection")] string collectionName,
			[FromRoute("id")] string idrev,
			[FromUri("resolvenames")] bool resolveNames,
			[FromUri("summary")] bool summary)
		{
			if (IsCollection<Report>(collectionName))
			{
				GetContent(collectionName, idrev, (session, doc, stream) =>
				{
					var version = Tools.ParseVersion(idrev, false);
					var report = ArsDocumentCollections.Reports(session).Get(version.DocumentId, version.Version);
					if (report == null)
						return stream;

					if (report.Value.Type == ReportType.Code)
					{
						var assemblyId = report.Value.AssemblyResourceId;
						var resource = assemblyId.IfNotNull(session.Get<Resource>);
						if (resource == null)
							throw new DocumentNotFoundException("Assembly was not found for code based report");

						return session.GetContent(resource);
					}

					AuditImpl.OnDownload<Report>(OwinContext, session, version.DocumentId, version.Version);
					var patcher = new ReportPatcher(report.Value.Type, stream.ToByteArray());
					if (resolveNames) patcher.ResolveNames(session);
					patcher.PatchReportServerUri(GetReportServerUri());
					var content = patcher.CommitChanges();
					// The content is patched as in DownloadDocument and then converted; only
					// semantic and Mysql reports actually become JSON.
					content = AdaptDownloadReportContentJson(content, report.Value, session);
					return new MemoryStream(content);
				});
			}
			else if (IsCollection<Model>(collectionName))
			{
				GetContent(collectionName, idrev, (session, doc, stream) =>
				{
					MemoryStream patch = ModelPatcher.Patch(stream, doc.Version);
					AuditImpl.OnDownload<Model>(OwinContext, session, doc.Id, doc.Version);
					var semanticModel = new SemanticModelDefinition(patch).Model;
					// The summary query flag chooses a compact summary of the semantic model over
					// full details.
					if (summary)
						return SemanticModelSummary.CreateStream(semanticModel);
					else
						return SemanticModelDetails.CreateStream(semanticModel);
				});
			}
			else if (IsCollection<DataSet>(collectionName))
			{
				GetContent(collectionName, idrev, (session, doc, stream) =>
				{
					// Reads the stored content again through the session rather than using the
					// stream passed in, then converts the XML root element to JSON text encoded as
					// UTF-8.
					var rsds = session.GetContent(doc).ToByteArray();
					XDocument document = XDocument.Load(new StreamReader(new MemoryStream(rsds)));
					var json = XmlToJson.ToJson(document.Root);
					string jsonText = json.ToString();
					return new MemoryStream(Encoding.UTF8.GetBytes(jsonText));
				});
			}
			else if (IsCollection<Theme>(collectionName))
			{
				GetContent(collectionName, idrev, (session, doc, stream) =>
				{
					var rpt = session.GetContent(doc).ToByteArray();
					XDocument document = XDocument.Load(new StreamReader(new MemoryStream(rpt)));
					var json = XmlToJson.ToJson(document.Root);
					string jsonText = json.ToString();
					return new MemoryStream(Encoding.UTF8.GetBytes(jsonText));
				});
			}
			else if (IsCollection<ReportStyle>(collectionName))
			{
				GetContent(collectionName, idrev, (session, doc, stream) =>
				{
					var style = session.GetContent(doc).ToByteArray();
					var xDoc = XDocument.Load(new StreamReader(new MemoryStream(style)));
					// Report styles go through StyleConverter on the root element's XML text
					// instead of XmlToJson.
					var jsonData = StyleConverter.ConvertXMLtoJSON(xDoc.Root.ToString());
					return new MemoryStream(Encoding.UTF8.GetBytes(jsonData));
				});
			}
			else
				GetContent(collectionName, idrev);
		}

		#endregion Get

		/// <summary>
		/// JSON version of Update, handling only reports; any other collection gets
		/// DocumentNotFoundException after the existence check.
		/// </summary>
		private object UpdateJson(IDocumentSession session, UpdateSetting setting)
		{
			if (session.GetCollection(setting.CollectionName).Get(setting.Id) == null)
				throw new DocumentNotFoundException(setting.CollectionName, setting.Id);

			Action<Document, byte[]> validate = (doc, content) =>
			{
				if (setting.SkipValidation)
					return;

				Validate(doc, content, session, SecurityProvider);
			};

			if (IsCollection<Report>(setting.CollectionName))
			{
				// The JSON body is converted to RDL first, and the converted bytes replace
				// Content, so every later step works on RDL.
				setting.Content = AdaptUploadReportContentJson(setting.Content, session);
				var reportCollection = ArsDocumentCollections.Reports(session);
				var report = reportCollection.Get(setting.Id).Value;
				var describe = DescribeImpl.DescribeReport(setting.Content, session);
				report.Description = setting.Description ?? report.Description;
				report.Type = describe.Type;
				report.ModelId = describe.ModelId;
				report.ModelVersion = describe.ModelVersion;
				report.ThemeId = describe.ThemeId;
				report.IsParametrized = describe.IsParametrized;
				report.IsMaster = describe.IsMaster;
				report.IsCpl = describe.IsCpl;
				report.HasEmbeddedDataSource = describe.HasEmbeddedDataSource;
				report.Orientation = describe.Orientation;

				validate(report, setting.Content);
				var reportPatcher = new ReportPatcher(report.Type, setting.Content, setting.Id, report.Name);
				var reportUpdateInfo = reportPatcher.PatchReport(session);
				// Unlike Update, the template flag from the request is applied on replace.
				report.IsTemplate = setting.IsTemplate;
				var data = reportPatcher.CommitChanges();
				report.SubreportIds = reportUpdateInfo.ReportLinks.Select(s => (DocumentId)s).ToArray();
				report.DataSetIds = reportUpdateInfo.DataSetLinks.Select(s => (DocumentId)s).ToArray();
				report.ImageIds = reportUpdateInfo.ImageLinks.Select(s => (DocumentId)s).ToArray();
				report.DataSourceIds = reportUpdateInfo.DataSourcesLinks.Select(s => (DocumentId)s).ToArray();
				report.MasterReportId = reportUpdateInfo.MasterReportLink;
				report.StyleSheetId = reportUpdateInfo.StyleSheetLink;
				reportCollection.Update(setting.Id, report, stream => { stream.Write(data, 0, data.Length); }, setting.Comment, true);
				AuditImpl.OnUpdateReport(OwinContext, session, setting.Id);
			}
			else
				throw new DocumentNotFoundException(string.Format("Collection was not found '{0}'", setting.CollectionName));
			return new { id = setting.Id };
		}

		/// <summary>
		/// JSON version of Upload for reports only; it does not run the sharing step that Upload
		/// runs after tagging.
		/// </summary>
		private object UploadJson(IDocumentSession session, UploadSetting setting)
		{
			var type = session.GetDocumentType(setting.CollectionName);
			var entityName = type.Name.ToLowerInvariant();
			var documentName = string.IsNullOrEmpty(setting.Name) ? session.GetUniqueName(setting.CollectionName, entityName) : setting.Name;
			string id;

			Action<Document, byte[]> validate = (doc, content) =>
			{
				if (setting.SkipValidation)
					return;

				Validate(doc, content, session, SecurityProvider);
			};
			if (IsCollection<Report>(setting.CollectionName))
			{
				// The conversion to RDL must come before describing, since DescribeReport and the
				// patcher read the converted bytes.
				setting.Content = AdaptUploadReportContentJson(setting.Content, session);
				var report = DescribeImpl.DescribeReport(setting.Content, session);
				report.Name = documentName;
				report.Description = setting.Description;
				// The template flag is set before validation here, while Upload sets it only after
				// patching.
				report.IsTemplate = setting.IsTemplate;
				var existent = session.CheckUniqueName(report, setting, SR.ReportAlreadyExists);
				validate(report, setting.Content);
				id = (string)(existent == null
						? ArsDocumentCollections.Reports(session).Add(report, null, setting.Comment, setting.Status)
						: existent.Id);
				var reportPatcher = new ReportPatcher(report.Type, setting.Content, id, documentName);
				var reportUpdateInfo = reportPatcher.PatchReport(session);
				var data = reportPatcher.CommitChanges();
				report.SubreportIds = reportUpdateInfo.ReportLinks.Select(s => (DocumentId)s).ToArray();
				report.DataSetIds = reportUpdateInfo.DataSetLinks.Select(s => (DocumentId)s).ToArray();
				report.ImageIds = reportUpdateInfo.ImageLinks.Select(s => (DocumentId)s).ToArray();
				report.DataSourceIds = reportUpdateInfo.DataSourcesLinks.Select(s => (DocumentId)s).ToArray();
				report.MasterReportId = reportUpdateInfo.MasterReportLink;
				report.StyleSheetId = reportUpdateInfo.StyleSheetLink;
				ArsDocumentCollections.Reports(session).Update(id, report, stream => { stream.Write(data, 0, data.Length); }, setting.Comment, existent != null);
				session.ApplyChanges();

				bool noCacheByDefault;
				if (!bool.TryParse(ConfigurationManager.AppSettings[NoCacheByDefaultProperty], out noCacheByDefault))
					noCacheByDefault = true;
				if (!noCacheByDefault)
					SetCachePolicy(id);
				if (existent == null)
					AuditImpl.OnUpload<Report>(OwinContext, session, id);
			}
			else
				throw new NotSupportedException(string.Format("Unsupported collection type '{0}'", setting.CollectionName));

			if (!string.IsNullOrEmpty(setting.TagId))
			{
				DocumentTagsHelpers.AssignTags(session, setting.CollectionName, id, new[] { setting.TagId }, CurrentUserRoleId);
			}

			return new { id };
		}

		/// <summary>
		/// Converts report content from JSON format to the format suitable for server.
		/// </summary>
		private static byte[] AdaptUploadReportContentJson(byte[] content, IDocumentSession session)
		{
			// The session is not used; the JSON is loaded as a page report and written out as an
			// RDL string encoded as UTF-8.
			var pageReport = GrapeCity.QuaveRen.PageReportModel.Json.ReportJsonSerializer.Load(new MemoryStream(content));
			return Encoding.UTF8.GetBytes(pageReport.ToRdlString());
		}

		/// <summary>
		/// Converts report content from format suitable for server to JSON.
		/// </summary>
		private static byte[] AdaptDownloadReportContentJson(byte[] content, Report reportDocument, IDocumentSession session)
		{
			// Semantic and Mysql reports are loaded and saved as JSON; every other report type is
			// returned as the original bytes.
			switch (reportDocument.Type)
			{
				case ReportType.Semantic:
				case ReportType.Mysql:
					using (var pageReport = LoadReport(content))
					{
						// A semantic report must name its model, and it is upgraded against the
						// model version it records before conversion.
						if (reportDocument.Type == ReportType.Semantic)
						{
							var modelId = reportDocument.ModelId;
							var modelVersion = reportDocument.ModelVersion;
							if (String.IsNullOrEmpty(modelId))
							{
								throw new InvalidDefinitionException("Unable to resolve semantic model.");
							}
							var semanticModel = GetSemanticModel(session, modelId, modelVersion);
							SemanticReportTransformer.UpgradeSemanticReport(pageReport, semanticModel, modelId, modelVersion);
						}
						return ConvertPageReportToJson(pageReport);
					}
				default:
					return content;
			}
		}

		/// <summary>
		/// The reader is disposed once the PageReport constructor returns, so the report must be
		/// fully read during construction.
		/// </summary>
		private static GrapeCity.QuaveRen.PageReport LoadReport(byte[] content)
		{
			PageReport pageReport;
			using (var reportStream = new StreamReader(new MemoryStream(content)))
				pageReport = new GrapeCity.QuaveRen.PageReport(reportStream);
			return pageReport;
		}

		private static byte[] ConvertPageReportToJson(GrapeCity.QuaveRen.PageReport pageReport)
		{
			using (var repStream = new MemoryStream())
			{
				// The report is serialized into a fresh memory stream and its bytes are copied out
				// before the stream is disposed.
				ReportJsonSerializer.Save(pageReport, repStream);
				return repStream.ToArray();
			}
		}

		/// <summary>
		/// Finds the model by id and, when a version is given that differs from the version found,
		/// loads that exact version before reading it as a semantic model.
		/// </summary>
		private static SemanticModel GetSemanticModel(IDocumentSession session, string modelId, int? modelVersion)
		{
			var m = session.FindModel(modelId);
			if (modelVersion.HasValue && (m.Version != modelVersion || !modelVersion.HasValue))
				m = session.Get<Model>(m.Id, modelVersion);
			using (var modelStream = session.GetContent(m))
			{
				var serializationManager = new SemanticModelSerializationManager();
				return serializationManager.Read(modelStream);
			}
		}

		#endregion

	}
}
