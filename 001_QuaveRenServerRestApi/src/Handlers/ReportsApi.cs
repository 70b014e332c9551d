/*
 * Serves the api/reports routes, which count, list, fetch, thumbnail and delete report documents,
 * each inside a document session opened from the OWIN context. A listing parses a JSON selector
 * and builds a lookup of document tags for the tag ids the selector names. It then searches with
 * the tag-free selector, can pin each hit to a version, and drops model-bound reports unless
 * templates or the Invoice type are selected. Every report returned passes through
 * ExtendReportObject, which adds its tags and, for templates, a computed data-source kind.
 * Deletion loads every id first, then removes the batch so that masters go before the subreports
 * they reference, auditing each removal.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Xml.Linq;
using System.Xml.XPath;
using QuaveRen.Server.Configuration;
using QuaveRen.Server.DataContracts;
using QuaveRen.Server.Documents;
using QuaveRen.Server.Errors;
using QuaveRen.Server.RestApi.DataContracts;
using QuaveRen.Server.RestApi.Extensions;
using QuaveRen.Server.Storage;
using QuaveRen.Server.Validation.Describe;
using Akka.IO.Buffers;
using Microsoft.Owin;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Owin.Routing;
using TeslaDb.Common;
using TeslaDb.Linq;
using TeslaDb.Server;
using TeslaDb.Server.Rest;
using DocumentTag = QuaveRen.Server.Documents.DocumentTag;

namespace QuaveRen.Server.RestApi.Handlers
{
	[RoutePrefix("api/reports")]
	internal class ReportsApi : BaseCollectionApi<Report>
	{
		private readonly IConfiguration _configuration;

		public ReportsApi(IOwinContext owinContext, IConfiguration configuration) : base(owinContext, true)
		{
			_configuration = configuration;
		}

		[ResponseSerializerSettings]
		public static JsonSerializerSettings JsonSettings => BaseJsonSettings;

		[Route("/count")]
		public CountResponse GetCount([FromUri]ReportDomain domain)
		{
			return new CountResponse
			{
				Count = OwinContext.OpenDocumentSession(session => ArsDocumentCollections.Reports(session).GetReportsCount(domain))
			};
		}

		[Route("/permissions")]
		public async Task GetPermission()
		{
			await RestImpl.GetAcl(OwinContext, Conventions.GetCollectionName<Report>());
		}

		[Route("/")]
		public JObject[] GetReports([FromUri]string selector, [FromUri]int? version, [FromUri]ReportDomain domain)
		{
			return OwinContext.OpenDocumentSession(session =>
			{
				JObject selectorObj;
				try
				{
					// Any failure to parse or cast becomes an InvalidRequestException, including a
					// null selector or one that is not a JSON object.
					selectorObj = (JObject) SquashDateTok(JObject.Parse(selector));
				}
				catch (Exception)
				{
					throw new InvalidRequestException("Invalid `selector` format");
				}

				// True only when the Type condition lists Invoice; it later turns off the ModelId
				// filter.
				var selectType = HasReportType(selectorObj, ReportType.Invoice);

				var collection = session.GetCollection<Report>();

				var tagsArray = selectorObj.SelectTags().Select(t => (DocumentId)t.ToString()).ToArray();
				var selectedTags = session.GetCollection<QuaveRen.Server.Documents.Tag>().All(tagsArray).Select(t => t.Id);
				// ReSharper disable once PossibleMultipleEnumeration
				var tagIds = selectedTags as DocumentId[] ?? selectedTags.ToArray();
				// Keeps only DocumentTag rows whose first tag is both a selected tag and the row's
				// own document id. The lookup returns an empty sequence for documents without
				// rows, so untagged reports still serialize with an empty Tags array.
				var docTags = session.GetCollection<DocumentTag>()
					.Where(dt => tagIds.Contains(dt.DocumentTags[0]) && dt.DocumentTags[0] == dt.DocumentId)
					.ToLookup(dt => dt.DocumentId, dt => dt.Tags);

				// Tag conditions are removed before the search, so tags only feed the lookup above
				// and are not matched by Search.
				var filteredSelector = selectorObj.FilterTags();
				// With a version, each hit is reloaded at that version, and hits that lack it come
				// back null and are dropped.
				var reports = session.Search(filteredSelector)
					.Select(doc => version.HasValue ? collection.Get(doc.Id, version) : doc)
					.Where(doc => doc != null);

				// The domain narrows nothing here except through this check: outside Templates,
				// and without an Invoice type filter, reports bound to a ModelId are hidden.
				if (domain != ReportDomain.Templates && selectType == false)
				{
					reports = reports.Where(x => string.IsNullOrWhiteSpace(x.Value.ModelId));
				}

				return reports
					.Select(doc => ExtendReportObject(doc, docTags[doc.Id].SelectMany(tags=>tags)))
					.ToArray();
			});
		}

		[Route("/{id}")]
		public JObject GetReport([FromRoute]string id)
		{
			return OwinContext.OpenDocumentSession(session =>
			{
				var collection = session.GetCollection<Report>();
				// The route id may carry a version suffix, which ParseVersion splits from the
				// document id.
				var version = id.ParseVersion();
				var doc = collection.Get(version.DocumentId, version.Version);
				if (doc == null)
				{
					throw new DocumentNotFoundException(collection.Name, id);
				}

				// Tags are read for the current user's role.
				var docTags = session.GetDocumentTags(doc.Id, session.GetCurrentUserRoleId());

				return ExtendReportObject(doc, docTags);
			});
		}

		[Route("/{id}/thumbnail")]
		public void GetReportThumbnail([FromRoute]string id, [FromUri]int? maxSize)
		{
			OwinContext.OpenDocumentSession(session =>
			{
				var collection = session.GetCollection<Report>();
				var version = id.ParseVersion();
				var doc = collection.Get(version.DocumentId, version.Version);
				if (doc == null)
				{
					throw new DocumentNotFoundException(collection.Name, version.DocumentId);
				}

				using (var embeddedImages = collection.OpenContentRead(doc))
				{
					var root = XDocument.Load(embeddedImages);

					var rootNode = root.Root;
					if (rootNode == null || !rootNode.HasElements)
					{
						throw new ArsException("InvalidReportContent", 
							"The report content should contain root element and body");
					}

					// EmbeddedImages is searched only among the root element's direct children,
					// matched by local name so any XML namespace works.
					var embeddedImagesNode = root.Elements().FirstOrDefault()
						.Elements().Where(x => x.Name.LocalName == "EmbeddedImages").FirstOrDefault();
					// The XPath starts with //, so it searches the whole document; EmbeddedImages
					// only has to exist.
					var thumbnailNode = embeddedImagesNode?.XPathSelectElement("//*[@Name='template_thumbnail']");
					if (thumbnailNode == null)
					{
						// No thumbnail gives 204 with an empty body rather than an error.
						OwinContext.Response.StatusCode = 204;
						return;
					}

					var data = thumbnailNode.Elements()
						.Where(x => x.Name.LocalName == "ImageData").FirstOrDefault()?.Value;

					if (string.IsNullOrWhiteSpace(data))
					{
						throw new ArsException("InvalidEmbeddedImage", "The embedded image is invalid.");
					}

					// First throws if the thumbnail element has no MIMEType child.
					var mimeType = thumbnailNode.Elements().Where(x => x.Name.LocalName == "MIMEType").First().Value;
					OwinContext.Response.ContentType = mimeType;
					// 86400 seconds lets clients cache the image for one day.
					OwinContext.Response.Headers.Add("Cache-control", new[] { "public", "max-age=86400" });
					using (var rawThumbnailImage = new MemoryStream(Convert.FromBase64String(data)))
					{
						// Only a positive maxSize rescales; null, zero or negative values stream
						// the decoded bytes unchanged.
						if (maxSize.HasValue && maxSize.Value > 0)
						{
							Image image;
							try
							{
								image = Image.FromStream(rawThumbnailImage);
							}
							catch (Exception)
							{
								throw new ArsException("InvalidEmbeddedImage", 
									"The embedded image is invalid.");
							}

							using (var outStream = new MemoryStream())
							{
								var size = ImageUtils.GetThumbnailSize(image.Size, maxSize.Value);
								image
									.GetThumbnailImage(size.Width, size.Height, null, IntPtr.Zero)
									.Save(outStream, ImageUtils.GetRawFormatFromMimeType(mimeType));
								// Save leaves the stream positioned at its end, so without
								// rewinding CopyTo would write nothing.
								outStream.Seek(0, SeekOrigin.Begin);
								outStream.CopyTo(OwinContext.Response.Body);
							}
						}
						else
						{
							rawThumbnailImage.CopyTo(OwinContext.Response.Body);
						}

						OwinContext.Response.Body.Close();
					}
				}
			});
		}

		[Route("/{ids}")]
		public void DeleteReports(string[] ids)
		{
			// An empty id list is rejected before any session opens; a successful delete answers
			// 204 No Content.
			DocumentId[] docIds = ids.GetDocumentIds();
			if (docIds.Length == 0)
			{
				throw new InvalidRequestException("Id must be specified");
			}

			OwinContext.OpenDocumentSession(session =>
			{
				DeleteReports(session, docIds);
			});

			SetStatusCode(HttpStatusCode.NoContent);
		}

		[Route("/")]
		public void DeleteReports()
		{
			// Ids come from the request itself instead of the route.
			DocumentId[] docIds = OwinContext.GetDocumentIds();
			if (docIds.Length == 0)
			{
				throw new InvalidRequestException("Id must be specified");
			}

			OwinContext.OpenDocumentSession(session =>
			{
				DeleteReports(session, docIds);
			});

			SetStatusCode(HttpStatusCode.NoContent);
		}

		/// <summary>
		/// Serializes the envelope and sets Tags as strings; AvailableDataSource is added only for
		/// templates, as the enum name.
		/// </summary>
		static JObject ExtendReportObject(IDocumentEnvelope<Report> doc, IEnumerable<DocumentId> tags)
		{
			var jDoc = doc.ToJObject();
			var report = doc.Value;
			jDoc["Tags"] = new JArray(tags.Select(tagId => tagId.ToString()));
			if (report.IsTemplate)
			{
				jDoc["AvailableDataSource"] = Caclculate(report).ToString();
			}
			return jDoc;
		}

		/// <summary>
		/// Decision order: a ModelId gives Nothing; an RDLE report that is not CPL gives
		/// DataSource; a CPL report with no data source ids, no data set ids and no embedded data
		/// source gives Model, and any other CPL report gives DataSource; the rest give Nothing.
		/// For example, a CPL report with one DataSetId yields DataSource.
		/// </summary>
		static AvailableDataSource Caclculate(Report report)
		{
			if (!string.IsNullOrEmpty(report.ModelId))
			{
				return AvailableDataSource.Nothing;
			}

			if (report.Type == ReportType.RDLE && !report.IsCpl)
			{
				return AvailableDataSource.DataSource;
			}

			if (report.IsCpl)
			{
				if (string.IsNullOrEmpty(report.ModelId) &&
					(report.DataSourceIds == null || report.DataSourceIds.Length == 0) &&
					(report.DataSetIds == null || report.DataSetIds.Length == 0) &&
					report.HasEmbeddedDataSource == false)
				{
					return AvailableDataSource.Model;
				}

				return AvailableDataSource.DataSource;
			}

			return AvailableDataSource.Nothing;
		}

		/// <summary>
		/// Every id is resolved before anything is removed, so one missing id throws
		/// DocumentNotFoundException with nothing deleted.
		/// </summary>
		void DeleteReports(IDocumentSession session, DocumentId[] ids)
		{
			var collection = session.GetCollection<Report>();

			var reports = new List<IDocumentEnvelope<Report>>();
			foreach (var id in ids)
			{
				var doc = collection.Get(id);
				if (doc == null)
				{
					throw new DocumentNotFoundException(collection.Name, id);
				}
				reports.Add(doc);
			}

			// Maps each report id to the batch reports that list it as a subreport; repeated ids
			// in the request make ToDictionary throw.
			var masters = reports.ToDictionary(r => r.Id,
					r => reports.Where(x => x.Value.SubreportIds != null && x.Value.SubreportIds.Contains(r.Id)).ToArray());
			HashSet<DocumentId> visited = new HashSet<DocumentId>();
			Action<IDocumentEnvelope<Report>> visit = null;
			// Each report's masters are removed before the report itself. Example: if A lists B
			// and both are in the batch, visiting B first removes A, then B, and the later visit
			// to A returns at once.
			visit = (r) =>
			{
				if (visited.Contains(r.Id))
					return;
				// The id is marked before recursing, so a subreport cycle inside the batch ends.
				visited.Add(r.Id);
				foreach (var m in masters[r.Id])
					visit(m);
				// The audit entry is written while the document still exists.
				AuditImpl.OnDelete<Report>(OwinContext, session, r.Id);
				collection.Remove(r.Id);
			};
			foreach (var r in reports)
				visit(r);
		}

		/// <summary>
		/// Expects Type to hold an object whose first property is an array of integers.
		/// Value&lt;int&gt; throws on entries that are not numeric.
		/// </summary>
		bool HasReportType(JObject selectorObj, ReportType type)
		{
			bool check = false;
			
			JToken value;
			if (selectorObj.TryGetValue("Type", out value))
			{
				var firstValue = value.Values().FirstOrDefault();
				if (firstValue != null)
				{
					var values = firstValue.Values();
					check = values.Any(x => x.Value<int>() == (int)type);
				}
			}

			return check;
		}
	}
}
