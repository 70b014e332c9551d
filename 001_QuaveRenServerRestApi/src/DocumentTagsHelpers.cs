/*
 * Resolves which category tags a set of roles may see, and guards the tag hierarchy. GetRootTags
 * reads role-to-root-tag records and turns them into distinct root tag ids, or null when a role
 * has no root. Parentage is never stored on a tag itself: GetParents finds a tag's parents by
 * scanning every tag whose ChildTags contains it, and both IsInRootsTree and the cycle check walk
 * upward this way. AddOrUpdateDocumentTags adds, replaces or deletes the tag record for a document
 * and user role pair.
 */
using QuaveRen.Server.Documents;
using System;
using System.Collections.Generic;
using System.Linq;
using Value = QuaveRen.Server.Documents.Tag;
using DocumentId = TeslaDb.Common.DocumentId;
using QuaveRen.Server.CategoryTree;
using TeslaDb.Linq;
using QuaveRen.Server.Storage;
using TeslaDb.Common;
using static QuaveRen.Server.RestApi.Extensions.CommonExtensions;

namespace QuaveRen.Server.RestApi
{
    internal static partial class DocumentTagsHelpers
    {
        /// <summary>
        /// 1) if no tags found, returns empty tag array
        /// 2) if there are rootless roles, returns null
        /// </summary>
        static DocumentId[] GetRootTags(IDocumentSession session, string[] roles)
        {
            List<IDocumentEnvelope<RoleRootTag>> rolesRootTags;
            // The lookup runs as the local admin, and ToList materializes the results before that
            // session is disposed.
            using (var adminSession = session.Impersonate(Users.LocalAdmin))
            {
                rolesRootTags = adminSession
                    .GetCollection<RoleRootTag>()
                    .Find(rt => roles.Contains(rt.Role, StringComparer.OrdinalIgnoreCase))
                    .ToList();
            }

            if (HasRolesWithEmptyRoot(roles, rolesRootTags))
                return null;

            return rolesRootTags.Select(rt => rt.Value.RootTagId).Distinct().ToArray();
        }

        static bool HasRolesWithEmptyRoot(string[] roles, List<IDocumentEnvelope<RoleRootTag>> rolesRootTags)
        {
            // "Everyone" without its own root record is dropped from the count. For example, roles
            // {"Everyone","Editors"} with one record for Editors gives a count of 1, and 1 < 1 is
            // false, so the roles are not rootless.
            int actualRolesCount = roles.Length;
            if (roles.Any(r => r.EqualsIgnoreCase("Everyone")))
            {
                var firstOrDefault = rolesRootTags.FirstOrDefault(rt => rt.Value.Role.EqualsIgnoreCase("Everyone"));
                if (firstOrDefault == null)
                {
                    --actualRolesCount;
                }
            }

            // A count of zero means the only role was an unrooted "Everyone", which is treated as
            // rootless.
            return actualRolesCount == 0 || rolesRootTags.Count < actualRolesCount;
        }

        public static IEnumerable<IDocumentEnvelope<Tag>> GetUserTags(this IDocumentSession session,
            System.Linq.Expressions.Expression<Func<Value, bool>> filter)
        {
            return session.GetUserTags(JsonQuery.From(filter));
        }

        private static bool IsInRootsTree(IDocumentEnvelope<Tag> tag, IEnumerable<DocumentId> rootTags, IDocumentEnvelope<Tag>[] allTags)
        {
            // Recurses upward until the tag itself or any ancestor is one of the roots.
            if (rootTags.Contains(tag.Id))
                return true; //target tag is found

            var parentTags = GetParents(allTags, tag.Id).ToArray();
            if (parentTags.Any(p => rootTags.Contains(p.Id)))
                return true; //target tag is found in parent

            return parentTags.Any(p => IsInRootsTree(p, rootTags, allTags)); //search in parent subtree
        }

        internal static void CheckCycles(DocumentId docid, string parentId, IDocumentEnvelope<Tag>[] allTags)
        {
            if (parentId.IsNullOrEmpty())
                return; //nothing to check

            // For example, if A already lists B as a child, making B the parent of A starts the
            // chain at {A}, visits B, finds A as B's parent, and throws.
            if (HasCycles(docid, (DocumentId)parentId, allTags))
                throw new InvalidRequestException("Categories cycles are not allowed.");
        }

        static bool HasCycles(DocumentId startTagId, DocumentId parentTag, IDocumentEnvelope<Tag>[] allTags)
        {
            HashSet<DocumentId> chain = new HashSet<DocumentId> { startTagId };
            Func<IEnumerable<DocumentId>, bool> hasCycles = null;
            // The chain holds only the current upward path; removing an id on backtrack keeps a
            // shared ancestor reached by two paths from being reported as a cycle.
            hasCycles = ids => //Q: why we need a lambda here? A: we are going to call lambda from lambda.
            {
                foreach (DocumentId id in ids)
                {
                    if (chain.Contains(id))
                        return true;

                    chain.Add(id);
                    if (hasCycles(GetParents(allTags, id).Select(x => x.Id)))
                        return true;

                    chain.Remove(id);
                }
                return false;
            };

            return hasCycles(new[] { parentTag });
        }

        static IEnumerable<IDocumentEnvelope<Tag>> GetParents(IEnumerable<IDocumentEnvelope<Tag>> allTags, DocumentId tagId)
        {
            return allTags.Where(tag => tag.Value.ChildTags.IfNotNull(x => x.Contains(tagId)));
        }

        private static void AddOrUpdateDocumentTags(IDocumentSession session, DocumentTag docTag)
        {
            var currentDocTag = session.DocumentTags().Find(dt => 
                    dt.DocumentId == docTag.DocumentId &&
                    dt.UserRoleId == docTag.UserRoleId)
                .FirstOrDefault();

            if (currentDocTag != null)
            {
                // An empty Tags array deletes the existing record instead of storing an empty one,
                // and on the add path nothing is stored.
                if (docTag.Tags.Length > 0)
                    session.DocumentTags().Update(currentDocTag.Id, docTag);
                else
                    session.DocumentTags().Remove(currentDocTag.Id);
            }
            else
            {
                if (docTag.Tags.Length > 0)
                    session.DocumentTags().Add(docTag);
            }
        }
    }
}
