using System;
using System.Collections.Generic;
using System.Linq;
using QuaveRen.Server.Documents;
using QuaveRen.Server.Storage;
using Newtonsoft.Json.Linq;
using TeslaDb.Common;
using TeslaDb.Linq;

namespace QuaveRen.Server.RestApi
{
    /// <summary>
    /// The tags a user sees and the tags given to documents (the part of DocumentTagsHelpers that
    /// its callers use and the other parts don't hold).
    /// </summary>
    internal static partial class DocumentTagsHelpers
    {
        /// <summary>
        /// The tags that match selector and lie under the root tags of the user's roles; all that
        /// match when a role of the user has no root tag.
        /// </summary>
        public static IEnumerable<IDocumentEnvelope<Tag>> GetUserTags(this IDocumentSession session, JObject selector)
        {
            var allTags = session.Tags().Scan().ToArray();
            var matching = selector == null ? allTags : session.Tags().Find(selector).ToArray();
            var user = session.GetCurrentUser();
            var roots = user.IsAdmin() ? null : GetRootTags(session, (user.Roles ?? Enumerable.Empty<string>()).ToArray());
            return roots == null ? matching : matching.Where(tag => IsInRootsTree(tag, roots, allTags)).ToArray();
        }

        public static IDocumentEnvelope<Tag> GetUserTag(this IDocumentSession session, DocumentId id)
        {
            return session.GetUserTags(new JObject()).FirstOrDefault(tag => tag.Id == id);
        }

        /// <summary>
        /// For each of the tags, the number of documents that carry it.
        /// </summary>
        public static Dictionary<string, int> GetTagDocsCount(IDocumentSession session, DocumentId[] tagIds)
        {
            var counts = tagIds.Distinct().ToDictionary(id => (string)id, id => 0);
            foreach (var documentTag in session.DocumentTags())
                foreach (var tag in (documentTag.Tags ?? new DocumentId[0]).Where(tag => counts.ContainsKey(tag)).Distinct())
                    counts[tag]++;
            return counts;
        }

        /// <summary>
        /// The tag records of the documents for the role (-1: the records for all roles).
        /// </summary>
        public static IEnumerable<DocumentTag> GetDocumentTags(this IDocumentSession session, DocumentId[] documentIds, int userRoleId)
        {
            return session.DocumentTags().Where(dt => documentIds.Contains(dt.DocumentId) && (userRoleId == -1 || dt.UserRoleId == userRoleId)).ToArray();
        }

        /// <summary>
        /// Gives the document the tags for the role; system tags are given for all roles, and only
        /// they when systemOnly is set.
        /// </summary>
        public static void AssignTags(this IDocumentSession session, string collection, string documentId, IEnumerable<string> tags, int userRoleId, bool systemOnly)
        {
            if (documentId == null)
                return;
            var tagIds = tags.Select(tag => (DocumentId)tag).ToArray();
            var systemTags = session.Tags().All(tagIds).Where(tag => tag.Value.IsSystem).Select(tag => tag.Id).ToArray();
            AddOrUpdateDocumentTags(session, new DocumentTag { DocumentId = documentId, UserRoleId = -1, Tags = systemTags, DocumentTags = new DocumentId[] { documentId } });
            if (!systemOnly)
                AddOrUpdateDocumentTags(session, new DocumentTag { DocumentId = documentId, UserRoleId = userRoleId, Tags = tagIds.Except(systemTags).ToArray(), DocumentTags = new DocumentId[] { documentId } });
        }
    }
}
