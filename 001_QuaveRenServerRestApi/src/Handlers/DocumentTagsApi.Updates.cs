using System;
using System.Linq;
using QuaveRen.Server.Documents;
using QuaveRen.Server.RestApi.DataContracts;
using QuaveRen.Server.RestApi.Extensions;
using QuaveRen.Server.Storage;
using TeslaDb.Common;
using TeslaDb.Linq;

namespace QuaveRen.Server.RestApi.Handlers
{
  /// <summary>
  /// The part of DocumentTagsApi that its routes call and that the other part doesn't hold: the
  /// tags a document carries, and the split of new tags into system tags (kept for all roles) and
  /// the user's own tags (kept for the user's role).
  /// </summary>
  internal partial class DocumentTagsApi
  {
    private TagContract[] GetTagContracts(IDocumentSession session, string collection, string documentId)
    {
      var docId = (DocumentId)documentId;
      if (session.GetCollection(collection).Get(docId) == null)
      {
        throw new DocumentNotFoundException(collection, docId);
      }

      var tagIds = session.GetDocumentTags(docId, CurrentUserRoleId).Distinct().ToArray();
      var counts = DocumentTagsHelpers.GetTagDocsCount(session, tagIds);
      return session.GetUserTags(new Newtonsoft.Json.Linq.JObject())
        .Where(tag => tagIds.Contains(tag.Id))
        .OrderBy(tag => tag.Value.Name)
        .Select(tag => TagContract.Create(tag, id => counts.GetSafe((string)id)))
        .ToArray();
    }

    /// <summary>
    /// Hands the system tags among tagIds to update for all roles (-1), when the user may assign
    /// them, and the other tags for the user's role. No tag ids (null) hands on empty lists.
    /// </summary>
    private void Update(IDocumentSession session, DocumentId[] tagIds,
      Action<IDocumentSession, int, DocumentId[]> update)
    {
      var ids = tagIds ?? new DocumentId[0];
      var tags = session.Tags().All(ids).ToArray();
      var missing = ids.Where(id => tags.All(tag => tag.Id != id)).ToArray();
      if (missing.Any())
      {
        throw new DocumentNotFoundException(session.Tags().Name, missing.First());
      }

      var systemTags = tags.Where(tag => tag.Value.IsSystem).Select(tag => tag.Id).ToArray();
      var userTags = tags.Where(tag => !tag.Value.IsSystem).Select(tag => tag.Id).ToArray();
      var userRoleId = CurrentUserRoleId;
      using (var adminSession = session.Impersonate(Users.LocalAdmin))
      {
        if (CurrentUser.IsAdmin() || CurrentUser.CanAssignSystemTags(adminSession))
        {
          update(adminSession, -1, systemTags);
        }
        else if (systemTags.Any())
        {
          throw new AccessDeniedException(systemTags.First());
        }
      }

      update(session, userRoleId, userTags);
    }
  }
}
