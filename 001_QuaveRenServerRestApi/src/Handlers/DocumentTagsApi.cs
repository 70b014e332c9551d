/*
 * Exposes HTTP endpoints that read, add, replace and remove tags on documents, either for one
 * document named in the route or for several documents listed in a query string. Each write
 * endpoint turns its input into DocumentId arrays. It then passes them, with one of AddTags,
 * ReplaceTags or RemoveTags, to UpdateDocumentTags or UpdateDocumentsTags. Those helpers open a
 * document session, check that the target documents exist, and give Update a callback that
 * receives a session, a user role id and a tag list. Tags are stored as DocumentTag records keyed
 * by document and user role, and a successful write answers 204 No Content.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using QuaveRen.Server.Configuration;
using QuaveRen.Server.Documents;
using QuaveRen.Server.RestApi.DataContracts;
using QuaveRen.Server.RestApi.Extensions;
using QuaveRen.Server.Storage;
using Microsoft.Owin;
using Newtonsoft.Json;
using Owin.Routing;
using TeslaDb.Common;
using TeslaDb.Linq;
using TeslaDb.Server;

namespace QuaveRen.Server.RestApi.Handlers
{
  [RoutePrefix("api/{collection}/")]
  internal partial class DocumentTagsApi : BaseApi
  {
    private readonly IConfiguration _configuration;

    /// <summary>
    /// Builds a new SiteSettings from the configuration on every read; nothing is cached here.
    /// </summary>
    private bool IsEveryoneRoleDisabled => new SettingsApi.SiteSettings(_configuration).IsEveryoneRoleDisabled;

    [ResponseSerializerSettings]
    public static JsonSerializerSettings JsonSettings => BaseJsonSettings;

    public DocumentTagsApi(IOwinContext owinContext, IConfiguration configuration)
      : base(owinContext)
    {
      if (configuration == null)
      {
        throw new ArgumentNullException(nameof(configuration));
      }

      _configuration = configuration;
    }

    [Route("/{documentId}/tags")]
    public TagContract[] GetTags(string collection, string documentId)
    {
      return OwinContext.OpenDocumentSession(
        session => GetTagContracts(session, collection, documentId));
    }

    [Route("/{documentId}/tags")]
    [HttpPost]
    public void AddDocumentTags(string collection, string documentId, [MapJson] string[] tags)
    {
      DocumentId[] tagIds = tags.ToDocumentIds();
      // An empty tag list becomes null before it reaches Update, while the replace endpoints pass
      // an empty array on so that ReplaceTags can clear a document's tags.
      if (tagIds.IsNullOrEmpty())
      {
        tagIds = null;
      }

      UpdateDocumentTags(collection, documentId, tagIds, AddTags);
    }

    [Route("/{documentId}/tags")]
    [HttpPut]
    public void ReplaceDocumentTags(string collection, string documentId, [MapJson] string[] tags)
    {
      DocumentId[] tagIds = tags.ToDocumentIds();

      UpdateDocumentTags(collection, documentId, tagIds, ReplaceTags);
    }

    [Route("/{documentId}/tags/{tags}")]
    [HttpDelete]
    public void RemoveDocumentTags(string collection, string documentId, [FromRoute] string tags)
    {
      // The tags to remove come from a route segment rather than the body and are parsed the same
      // way as id lists in the query.
      var tagIds = RestApiTools.ParseQueryIds(tags);

      UpdateDocumentTags(collection, documentId, tagIds, RemoveTags);
    }

    [Route("/tags")]
    [HttpPost]
    public void AddDocumentsTags(string collection,
      [FromUri] string documents, [MapJson] string[] tags)
    {
      DocumentId[] docIds = RestApiTools.ParseQueryIds(documents);
      DocumentId[] tagIds = tags.ToDocumentIds();
      if (tagIds.IsNullOrEmpty())
      {
        tagIds = null;
      }

      UpdateDocumentsTags(collection, docIds, tagIds, AddTags);
    }

    [Route("/tags")]
    [HttpPut]
    public void ReplaceDocumentsTags(string collection,
      [FromUri] string documents, [MapJson] string[] tags)
    {
      DocumentId[] docIds = RestApiTools.ParseQueryIds(documents);
      DocumentId[] tagIds = tags.ToDocumentIds();

      UpdateDocumentsTags(collection, docIds, tagIds, ReplaceTags);
    }

    [Route("/tags")]
    [HttpDelete]
    public void RemoveDocumentsTags(string collection,
      [FromUri] string documents, [FromUri] string tags)
    {
      DocumentId[] docIds = RestApiTools.ParseQueryIds(documents);
      DocumentId[] tagIds = RestApiTools.ParseQueryIds(tags);

      UpdateDocumentsTags(collection, docIds, tagIds, RemoveTags);
    }

    private void UpdateDocumentsTags(string collection,
      DocumentId[] docIds, DocumentId[] tagIds,
      Action<IDocumentCollection<DocumentTag>, IDocumentEnvelope<DocumentTag>, DocumentTag> updateAction)
    {
      // Applies updateAction to each verified document for one user role. Existing DocumentTag
      // records are loaded in one query and indexed by document id, so ToDictionary throws if a
      // document has two records for the same role.
      Action<IDocumentSession, DocumentId[], int, DocumentId[]> doUpdate =
        (session, docs, userRoleId, tags) =>
        {
          var col = ArsDocumentCollections.DocumentTags(session);
          var currentDocTags = col.Find(dt => docs.Contains(dt.DocumentId) && dt.UserRoleId == userRoleId)
                                  .ToDictionary(dt => dt.Value.DocumentId, dt => dt);
          foreach (var docId in docs)
          {
            // A document without a record leaves docTags null, which each update action treats as
            // a document with no tags yet.
            currentDocTags.TryGetValue(docId, out var docTags);
            updateAction(col, docTags,
              new DocumentTag {DocumentId = docId, UserRoleId = userRoleId, Tags = tags});
          }
        };

      OwinContext.OpenDocumentSession(
        session =>
        {
          // Every requested id is checked against the stored documents before any tag change. One
          // unknown id fails the whole request, reporting the first missing id, and nothing is
          // written.
          DocumentId[] storageDocIds = ArsDocumentCollections.Documents(session)
                               .Find(doc => docIds.Contains(doc.Id))
                               .Select(doc => doc.Id).ToArray();
          var noStorageDocIds = docIds
                                .Where(t => !storageDocIds.Contains(t))
                                .ToArray();

          if (noStorageDocIds.Any())
          {
            throw new DocumentNotFoundException(collection, noStorageDocIds.First());
          }

          Update(session, tagIds, (docSession, userRoleId, tags) =>
            doUpdate(docSession, storageDocIds, userRoleId, tags));
        });
      // Reached only when the session callback did not throw.
      SetStatusCode(HttpStatusCode.NoContent);
    }
    
     private void UpdateDocumentTags(string collection, string documentId,
      DocumentId[] tagIds, Action<IDocumentCollection<DocumentTag>,
      IDocumentEnvelope<DocumentTag>, DocumentTag> updateAction)
    {
      Action<IDocumentSession, DocumentId, int, DocumentId[]> doUpdate =
        (session, docId, userRoleId, tags) =>
        {
          var col = ArsDocumentCollections.DocumentTags(session);
          // FirstOrDefault yields null when the document has no record for this role, and only the
          // first match is used.
          var currentDocTags = col.Find(dt => dt.DocumentId == docId && dt.UserRoleId == userRoleId).FirstOrDefault();
          updateAction(col, currentDocTags,
            new DocumentTag {DocumentId = docId, UserRoleId = userRoleId, Tags = tags});
        };

      OwinContext.OpenDocumentSession(
        sess =>
        {
          // Unlike the batch path, existence is checked in the collection named by the route.
          if (sess.GetCollection(collection).Get((DocumentId)documentId) is null)
          {
            throw new DocumentNotFoundException(collection, (DocumentId)documentId);
          }
          Update(sess, tagIds, (session, userRoleId, tags) =>
            doUpdate(session, (DocumentId)documentId, userRoleId, tags));
        });
      SetStatusCode(HttpStatusCode.NoContent);
    }

    private static void AddTags(IDocumentCollection<DocumentTag> collection,
      IDocumentEnvelope<DocumentTag> currentDocTags, DocumentTag newDocTags)
    {
      // Adding nothing leaves an existing record untouched and creates no new one.
      if (newDocTags.Tags.Length == 0)
      {
        return;
      }

      if (currentDocTags is object)
      {
        // Union drops duplicates, so an unchanged length means every new tag was already present.
        // For example, [a,b] plus [b] stays at two tags and is not written, while [a,b] plus [b,c]
        // gives [a,b,c] and is updated.
        var tags = currentDocTags.Value.Tags.Union(newDocTags.Tags).ToArray();
        if (currentDocTags.Value.Tags.Length == tags.Length)
        {
          return;
        }
        currentDocTags.Value.Tags = tags;
        collection.Update(currentDocTags.Id, currentDocTags.Value);
      }
      else
      {
        collection.Add(newDocTags);
      }
    }

    private static void ReplaceTags(IDocumentCollection<DocumentTag> collection,
      IDocumentEnvelope<DocumentTag> currentDocTags, DocumentTag newDocTags)
    {
      // There are four cases. An existing record with a non-empty list is overwritten, and an
      // existing record with an empty list is deleted. With no record, a non-empty list adds one
      // and an empty list does nothing.
      if (currentDocTags is object)
      {
        if (newDocTags.Tags.Any())
        {
          currentDocTags.Value.Tags = newDocTags.Tags;
          collection.Update(currentDocTags.Id, currentDocTags.Value);
        }
        else
        {
          collection.Remove(currentDocTags.Id);
        }
      }
      else if (newDocTags.Tags.Any())
      {
        collection.Add(newDocTags);
      }
    }

    private static void RemoveTags(IDocumentCollection<DocumentTag> collection,
      IDocumentEnvelope<DocumentTag> currentDocTags, DocumentTag newDocTags)
    {
      if (newDocTags.Tags.Length == 0 || currentDocTags is null)
      {
        return;
      }

      // Keeps the stored tags that are not in the removal list, and writes nothing if none were
      // removed. For [a,b], removing [b] updates the record to [a], while removing [a,b] deletes
      // the record so no empty record remains.
      var tags = currentDocTags.Value.Tags.Where(t => !newDocTags.Tags.Contains(t)).ToArray();
      if (currentDocTags.Value.Tags.Length == tags.Length)
      {
        return;
      }
      currentDocTags.Value.Tags = tags;
      if (currentDocTags.Value.Tags.Length != 0)
      {
        collection.Update(currentDocTags.Id, currentDocTags.Value);
      }
      else
      {
        collection.Remove(currentDocTags.Id);
      }
    }
  }
}
