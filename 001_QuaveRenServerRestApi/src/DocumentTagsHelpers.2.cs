/*
 * Works out which tags a user's roles can reach and keeps the tag hierarchy free of cycles. Role
 * root tags are read through an impersonated local admin session. Tags are then walked upward
 * through parent links, where a parent is any tag that lists the child in its ChildTags. Document
 * tag assignments are stored as one record per document and user role.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaveRen.Server.Documents;
using QuaveRen.Server.RestApi.Extensions;
using GrapeCity.QuaveRen.Extensibility;
using TeslaDb.Common;
using TeslaDb.Linq;
using static QuaveRen.Server.CommonExtensions;
using Report = QuaveRen.Server.Documents.Report;
using static QuaveRen.Server.Storage.ArsDocumentCollections;
using static QuaveRen.Server.Storage.ArsDocumentIndexes;

namespace QuaveRen.Server.RestApi
{
    internal static partial class DocumentTagsHelpers
    {
        /// <summary>
        /// Returns the distinct root tag ids of the given roles, or null when HasRolesWithEmptyRoot
        /// flags a role without a root; the admin session is disposed once the lookup list is
        /// materialized.
        /// </summary>
        private static DocumentId[] GetRootTags(IDocumentSession session, string[] roles)
        {
            List<IDocumentEnvelope<RoleRootTag>> rolesRootTags;
            using (var systemSession = session.Impersonate(Users.LocalAdmin))
            {
                rolesRootTags = systemSession.GetCollection<RoleRootTag>().Find(rt => roles.Contains(rt.Role, StringComparer.OrdinalIgnoreCase)).ToList();
            }
            if (HasRolesWithEmptyRoot(roles, rolesRootTags)) return null;
            return rolesRootTags.Select(rt => rt.Value.RootTagId).Distinct().ToArray();
        }

        private static bool HasRolesWithEmptyRoot(string[] roles, List<IDocumentEnvelope<RoleRootTag>> rolesRootTags)
        {
            var rolesCount = roles.Length;
            // A missing "Everyone" root tag is not counted against the roles. For example, roles
            // Admin and Everyone with only Admin's root found give a count of 1, which is not more
            // than 1, so the result is false; roles Admin and Editor with one root found give 2 >
            // 1, so the result is true.
            if (roles.Any(r => r.EqualsIgnoreCase("Everyone")))
            {
                var everyone = rolesRootTags.FirstOrDefault(rt => rt.Value.Role.EqualsIgnoreCase("Everyone"));
                if (everyone == null)
                    rolesCount--;
            }
            return rolesCount == 0 || rolesCount > rolesRootTags.Count;
        }

        public static IEnumerable<IDocumentEnvelope<Tag>> GetUserTags(this IDocumentSession session, System.Linq.Expressions.Expression<Func<Tag, bool>> filter)
        {
            // Converts the LINQ predicate into a JsonQuery and delegates to the overload that
            // takes a query.
            return GetUserTags(session, JsonQuery.From(filter));
        }

        /// <summary>
        /// True when the tag is a root or any of its ancestors is, found by recursing through every
        /// parent.
        /// </summary>
        private static bool IsInRootsTree(IDocumentEnvelope<Tag> tag, IEnumerable<DocumentId> rootTags, IDocumentEnvelope<Tag>[] allTags)
        {
            if (rootTags.Contains(tag.Id)) return true;

            var parents = GetParents(allTags, tag.Id).ToArray();
            if (parents.Any(p => rootTags.Contains(p.Id))) return true;
            return parents.Any(p => IsInRootsTree(p, rootTags, allTags));
        }

        internal static void CheckCycles(DocumentId docid, string parentId, IDocumentEnvelope<Tag>[] allTags)
        {
            // With no parent id there is nothing to check.
            if (!parentId.IsNullOrEmpty() && HasCycles(docid, (DocumentId)parentId, allTags))
            {
                throw new InvalidRequestException("Categories cycles are not allowed.");
            }
        }

        private static bool HasCycles(DocumentId startTagId, DocumentId parentTag, IDocumentEnvelope<Tag>[] allTags)
        {
            // chain holds the current upward path from startTagId, and reaching an id already on
            // it is a cycle: making P the parent of X while X is already an ancestor of P gives
            // the chain X, P, ..., X.
            var chain = new HashSet<DocumentId>() { startTagId };

            Func<IEnumerable<DocumentId>, bool> hasCycles = null;
            hasCycles = (IEnumerable<DocumentId> ids) =>
            {
                foreach (var id in ids)
                {
                    if (chain.Contains(id)) return true;
                    chain.Add(id);
                    // Handles cases when there are more than one parents
                    var parents = GetParents(allTags, id).Select(x => x.Id);
                    if (hasCycles(parents)) return true;
                    // Removing the id after its branch lets another branch reach it through a
                    // shared ancestor without reporting a false cycle.
                    chain.Remove(id);
                }
                return false;
            };

            return hasCycles(new DocumentId[] { parentTag });
        }

        private static IEnumerable<IDocumentEnvelope<Tag>> GetParents(IEnumerable<IDocumentEnvelope<Tag>> allTags, DocumentId tagId)
        {
            return allTags.Where(tag=>tag.Value.ChildTags.IfNotNull(x => x.Contains(tagId)));
        }

        private static void AddOrUpdateDocumentTags(IDocumentSession session, DocumentTag docTag)
        {
            // Keeps one record per document and user role: a non-empty tag list replaces or
            // creates it, and an empty one deletes it or adds nothing.
            var existing = session.DocumentTags().Find(dt => dt.DocumentId == docTag.DocumentId && dt.UserRoleId == docTag.UserRoleId).FirstOrDefault();
            if (existing != null)
            {
                //update
                if (docTag.Tags.Length > 0)
                {
                    session.DocumentTags().Update(existing.Id, docTag);
                }
                else
                {
                    session.DocumentTags().Remove(existing.Id);
                }
            }
            else
            {
                //add
                if (docTag.Tags.Length > 0)
                {
                    session.DocumentTags().Add(docTag);
                }
            }
        }
    }
}
