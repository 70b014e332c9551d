/*
 * Serves REST routes for the tags attached to documents in a named collection, both for one
 * document and for a batch named by id list. GetTags lists the tags the current user may see, each
 * with a usage count. Each write route parses its ids, then calls UpdateDocumentTags or
 * UpdateDocumentsTags. These check that the documents exist, then hand the session to Update.
 * Update calls back with a user role id and tag array, and the chosen strategy (AddTags,
 * ReplaceTags or RemoveTags) edits the single DocumentTag record kept per document and role.
 */
namespace QuaveRen.Server.RestApi.Handlers
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Net;
	using QuaveRen.Server.Configuration;
	using QuaveRen.Server.Documents;
	using QuaveRen.Server.Extensions;
	using QuaveRen.Server.RestApi.DataContracts;
	using QuaveRen.Server.RestApi.Extensions;
	using QuaveRen.Server.Storage;
	using Microsoft.Owin;
	using Newtonsoft.Json;
	using Newtonsoft.Json.Linq;
	using Owin.Routing;
	using TeslaDb.Common;
	using TeslaDb.Linq;
	using TeslaDb.Server;

	[RoutePrefix("api/{collection}/")]
	partial class DocumentTagsApi : BaseApi
	{
		readonly IConfiguration _configuration;

		/// <summary>
		/// Builds a new SiteSettings from the configuration on every read, so the value is not
		/// cached in this handler.
		/// </summary>
		bool IsEveryoneRoleDisabled => new SettingsApi.SiteSettings(_configuration).IsEveryoneRoleDisabled;

		[ResponseSerializerSettings]
		public static JsonSerializerSettings JsonSettings => BaseJsonSettings;
		
		public DocumentTagsApi(IOwinContext owinContext, IConfiguration configuration) : base(owinContext)
		{
			_configuration = configuration ?? throw new ArgumentNullException(nameof(configuration));
		}

		[Route("/{documentId}/tags")]
		public TagContract[] GetTags(string collection, string documentId)
		{
			return OwinContext.OpenDocumentSession(session => 
			{
				// Keeps non-favorite tags plus favorites owned by the current user, drops system
				// tags, and sorts the rest by name.
				var tags = session.GetCollection(Collections.Tag)
					.Find(tag => (!tag.Value.IsFavorites || tag.Value.UserId == session.GetCurrentUserId())
						&& !tag.Value.IsSystem)
					.OrderBy(tag => tag.Value.Name)
					.ToArray();

				// Counts how many DocumentTags records carry each tag id, over every record that
				// holds at least one of the listed tags; records [A,B] and [A] give A=2, B=1.
				var tagCounts = session.GetCollection(Collections.DocumentTags)
					.Find(dt => tags.Any(tag => tag.Id == dt.Value.Tags.FirstOrDefault(t => t == tag.Id)))
					.SelectMany(t => t.Value.Tags)
					.GroupBy(t => t)
					.ToDictionary(t => (string)t.Key, t => t.Count());

				// A tag id missing from the counts gets 0.
				var tagContracts = tags
					.Select(tag => TagContract.Create(tag, tagId => tagCounts.Get((string)tagId, 0)))
					.ToArray();

				return tagContracts;
			});
		}

		[Route("/{documentId}/tags"), HttpPost]
		public void AddDocumentTags(string collection, string documentId, [MapJson] string[] tags)
		{
			var tagIds = tags.ToDocumentIds();
			// An empty or missing tag list is turned into null before the update runs.
			if(tagIds.IsNullOrEmpty())
				tagIds = null;
			
			UpdateDocumentTags(collection, documentId, tagIds, AddTags);
		}

		[Route("/{documentId}/tags"), HttpPut]
		public void ReplaceDocumentTags(string collection, string documentId, [MapJson] string[] tags)
		{
			// Unlike the add routes, an empty tag list is not turned into null here.
			var tagIds = tags.ToDocumentIds();

			UpdateDocumentTags(collection, documentId, tagIds, ReplaceTags);
		}

		[Route("/{documentId}/tags/{tags}"), HttpDelete]
		public void RemoveDocumentTags(string collection, string documentId, [FromRoute] string tags)
		{
			// Tag ids come from the route segment instead of a JSON body.
			var tagIds = RestApiTools.ParseQueryIds(tags);

			UpdateDocumentTags(collection, documentId, tagIds, RemoveTags);
		}

		[Route("/tags"), HttpPost]
		public void AddDocumentsTags(string collection, [FromUri] string documents, [MapJson] string[] tags)
		{
			var docIds = RestApiTools.ParseQueryIds(documents);
			var tagIds = tags.ToDocumentIds();
			if(tagIds.IsNullOrEmpty())
				tagIds = null;
			
			UpdateDocumentsTags(collection, docIds, tagIds, AddTags);
		}
		
		[Route("/tags"), HttpPut]
		public void ReplaceDocumentsTags(string collection, [FromUri] string documents, [MapJson] string[] tags)
		{
			var docs = RestApiTools.ParseQueryIds(documents);
			var tagIds = tags.ToDocumentIds();

			UpdateDocumentsTags(collection, docs, tagIds, ReplaceTags);
		}

		[Route("/tags"), HttpDelete]
		public void RemoveDocumentsTags(string collection, [FromUri] string documents, [FromUri] string tags)
		{
			var docIds = RestApiTools.ParseQueryIds(documents);
			var tagIds = RestApiTools.ParseQueryIds(tags);
			
			UpdateDocumentsTags(collection, docIds, tagIds, RemoveTags);
		}
		
		void UpdateDocumentsTags(string collection, DocumentId[] docIds, DocumentId[] tagIds, Action<IDocumentCollection<DocumentTag>, IDocumentEnvelope<DocumentTag>, DocumentTag> updateAction)
		{
			// Loads the existing records for these documents and this role in one query, then
			// applies the strategy to each document in turn.
			Action<IDocumentSession, DocumentId[], int, DocumentId[]> doUpdate = (session, docs, userRoleId, tags) => 
			{
				var docTags = ArsDocumentCollections.DocumentTags(session);
				// ToDictionary allows at most one record per document for this role; a duplicate
				// document id throws.
				var existingTags = docTags.Find(dt => docs.Contains(dt.DocumentId) && dt.UserRoleId == userRoleId)
					.ToDictionary(dt => dt.Value.DocumentId, dt => dt);

				foreach(var docId in docs)
				{
					// A document with no record yet leaves doc null, which the strategies treat as
					// "create if needed".
					existingTags.TryGetValue(docId, out IDocumentEnvelope<DocumentTag> doc);
					updateAction(docTags, doc, new DocumentTag()
					{
						DocumentId = docId,
						UserRoleId = userRoleId,
						Tags = tags,
					});
				}
			};

			OwinContext.OpenDocumentSession(session => 
			{
				// Only ids that exist in the target collection are kept; the first missing id
				// aborts the whole request before any tag changes.
				var storageDocIds = session.GetCollection(collection)
					.Get(docIds)
					.Select(doc => doc.Id)
					.ToArray();

				var missingDocIds = docIds.Where(t => !storageDocIds.Contains(t)).ToArray();
				if(missingDocIds.Length > 0)
					throw new DocumentNotFoundException(collection, missingDocIds[0]);

				Update(session, tagIds, (docSession, userRoleId, tags) => 
				{
					doUpdate(docSession, storageDocIds, userRoleId, tags);
				});
			});

			// Set after the session callback returns, so a thrown DocumentNotFoundException skips
			// the 204.
			SetStatusCode(HttpStatusCode.NoContent);
		}

		void UpdateDocumentTags(string collection, string documentId, DocumentId[] tagIds, Action<IDocumentCollection<DocumentTag>, IDocumentEnvelope<DocumentTag>, DocumentTag> updateAction)
		{
			Action<IDocumentSession, DocumentId, int, DocumentId[]> doUpdate = (session, docId, userRoleId, tags) => 
			{
				var docTags = ArsDocumentCollections.DocumentTags(session);
				// Finds this document's record for the role, or null if none exists.
				var docTag = docTags.Find(dt => dt.DocumentId == docId && dt.UserRoleId == userRoleId).FirstOrDefault();
				updateAction(docTags, docTag, new DocumentTag()
				{
					DocumentId = docId,
					UserRoleId = userRoleId,
					Tags = tags,
				});
			};

			OwinContext.OpenDocumentSession(session => 
			{
				var doc = session.GetCollection(collection).Get(documentId);
				if(doc == null)
					throw new DocumentNotFoundException(collection, documentId);

				Update(session, tagIds, (docSession, userRoleId, tags) => 
				{
					doUpdate(docSession, documentId, userRoleId, tags);
				});
			});

			SetStatusCode(HttpStatusCode.NoContent);
		}

		/// <summary>
		/// Merges tags into the existing record, or adds the new record if none exists; an empty
		/// tag list changes nothing.
		/// </summary>
		static void AddTags(IDocumentCollection<DocumentTag> collection, IDocumentEnvelope<DocumentTag> currentDocTags, DocumentTag newDocTags)
		{
			if(newDocTags.Tags.Length == 0)
				return;

			if(currentDocTags != null)
			{
				// Union drops duplicates: [A,B] merged with [B,C] gives [A,B,C], length 3 against
				// 2, so the record is saved; merging [B] alone keeps length 2 and returns early.
				var tags = currentDocTags.Value.Tags.Union(newDocTags.Tags).ToArray();
				if(currentDocTags.Value.Tags.Length == tags.Length) // no new tags
					return;
				currentDocTags.Value.Tags = tags;
				collection.Update(currentDocTags.Id, currentDocTags.Value);
			}
			else
			{
				collection.Add(newDocTags);
			}
		}

		/// <summary>
		/// Overwrites the record's tag list. An empty list deletes the record, and with no record
		/// an empty list does nothing, so no empty record is stored.
		/// </summary>
		static void ReplaceTags(IDocumentCollection<DocumentTag> collection, IDocumentEnvelope<DocumentTag> currentDocTags, DocumentTag newDocTags)
		{
			if(currentDocTags != null)
			{
				if(newDocTags.Tags.Any())
				{
					currentDocTags.Value.Tags = newDocTags.Tags;
					collection.Update(currentDocTags.Id, currentDocTags.Value);
				}
				else
				{
					collection.Remove(currentDocTags.Id);
				}
			}
			else if(newDocTags.Tags.Any())
			{
				collection.Add(newDocTags);
			}
		}

		/// <summary>
		/// Subtracts the given tags from an existing record; without a record or tags there is
		/// nothing to do.
		/// </summary>
		static void RemoveTags(IDocumentCollection<DocumentTag> collection, IDocumentEnvelope<DocumentTag> currentDocTags, DocumentTag newDocTags)
		{
			if(newDocTags.Tags.Length == 0 || currentDocTags == null)
				return;

			// [A,B,C] minus [B] leaves [A,C] and is saved; removing [D] keeps length 3 and returns
			// early.
			var tags = currentDocTags.Value.Tags.Where(t => !newDocTags.Tags.Contains(t)).ToArray();
			if(currentDocTags.Value.Tags.Length == tags.Length) // nothing to delete
				return;
			currentDocTags.Value.Tags = tags;
			// A record left with no tags is deleted instead of being stored empty.
			if(currentDocTags.Value.Tags.Length > 0)
				collection.Update(currentDocTags.Id, currentDocTags.Value);
			else
				collection.Remove(currentDocTags.Id);
		}
	}
}
