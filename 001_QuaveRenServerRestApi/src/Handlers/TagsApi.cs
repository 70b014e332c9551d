/*
 * Serves the api/tags routes, which list, count, fetch, create, replace, patch and delete tag
 * (category) documents and assign tags to other documents in bulk. Each public route opens a
 * document session through the OWIN context and does its work inside that callback. Tags form a
 * tree: each parent keeps its children's ids in ChildTags, and creating or moving a tag rewrites
 * the parent lists with admin rights. Names must be unique among the tags on one level. A new tag
 * gets a numbered suffix when its name is taken, while a rename or move that collides throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using QuaveRen.Server.Configuration;
using QuaveRen.Server.Core.Security;
using QuaveRen.Server.Documents;
using QuaveRen.Server.Errors;
using QuaveRen.Server.Extensibility.PortalConfiguration;
using QuaveRen.Server.RestApi.Extensions;
using QuaveRen.Server.RestApi.Resources;
using QuaveRen.Server.Storage;
using Microsoft.Owin;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using Owin.Routing;
using TeslaDb.Common;
using TeslaDb.Impl;
using TeslaDb.Server;

namespace QuaveRen.Server.RestApi.Handlers
{
    [RoutePrefix("api/tags")]
    internal class TagsApi : BaseApi
    {
        /// <summary>
        /// Response serializer settings, marked by the attribute; they are the base class settings
        /// returned unchanged.
        /// </summary>
        [ResponseSerializerSettings]
        public static JsonSerializerSettings JsonSettings
        {
            get { return BaseJsonSettings; }
        }

        public TagsApi(IOwinContext owinContext, IConfiguration configuration)
            : base(owinContext)
        {
            Configuration = configuration;
        }

        /// <summary>
        /// Settings source taken from the constructor and passed to SettingsApi.SiteSettings.
        /// </summary>
        private IConfiguration Configuration { get; set; }

        [Route("/")]
        public DataContracts.TagContract[] GetTags(string type, string selector)
        {
            // "personal" in any case limits the lookup to the user's tags; any other value, null
            // included, queries session.Tags().
            bool isPersonalQuery = string.Equals(type, "personal", StringComparison.OrdinalIgnoreCase);
            // A null or empty selector means no filter; malformed JSON makes JObject.Parse throw
            // before a session is opened.
            JObject selectorObj = string.IsNullOrEmpty(selector) ? null : JObject.Parse(selector);
            return OwinContext.OpenDocumentSession(session =>
            {
                // Materialized because the results are enumerated twice, once for the ids and once
                // for sorting.
                var docs = GetTags(session, selectorObj, isPersonalQuery).ToArray();
                DocumentId[] docIdsArray = docs.Select(tag => tag.Id).ToArray();
                // One lookup gives the document counts for all listed tags; a tag missing from the
                // map is reported as 0 through Get's default.
                var countsMap = DocumentTagsHelpers.GetTagDocsCount(session, docIdsArray);

                // false sorts before true, so the favorites tag goes last and system tags come
                // before user tags, then names are sorted case-insensitively: user "b", system "A"
                // and Favorites come out as A, b, Favorites.
                return docs.OrderBy(a => a.Value.IsFavorites)
                    .ThenBy(a => !a.Value.IsSystem)
                    .ThenBy(a => a.Value.Name, StringComparer.InvariantCultureIgnoreCase)
                    .Select(doc => DataContracts.TagContract.Create(doc,
                        tagId => countsMap.Get((string)tagId, 0))).ToArray();
            });
        }

        [Route("/")]
        public DataContracts.CreateResponse CreateTag([MapJson]DataContracts.NewTagContract tag)
        {
            // The 201 status is set only after AddTag returns, so any validation exception leaves
            // it unset.
            var resp = AddTag(tag);
            SetStatusCode(HttpStatusCode.Created);
            return resp;
        }

        [Route("/count")]
        public DataContracts.CountResponse GetCount()
        {
            var count = OwinContext.OpenDocumentSession(session =>
            {
                // Counts the whole Tag collection as the session sees it; no personal or selector
                // filter applies here.
                var collection = session.GetCollection<Tag>();
                return collection.Count;
            });
            return new DataContracts.CountResponse { Count = count };
        }

        [Route("/{id}")]
        public DataContracts.TagContract GetTagById(string id)
        {
            return OwinContext.OpenDocumentSession(session =>
            {
                var doc = session.GetUserTag(id);
                if (doc == null)
                {
                    throw new DocumentNotFoundException(
                        Conventions.GetCollectionName<Tag>(), id);
                }
                var countsMap = DocumentTagsHelpers.GetTagDocsCount(session, new DocumentId[] { id });
                // An empty map means the tag has no counted documents, so 0 is reported.
                return DataContracts.TagContract.Create(doc, _ => countsMap.Count > 0 ? countsMap[id] : 0);
            });
        }

        [Route("/{id}")]
        public void UpdateTag(string id, JObject json)
        {
            // Full replacement: fields left out of json take Tag defaults, except ChildTags, which
            // is kept from the stored tag.
            UpdateTag((DocumentId)id, json, false);
            SetStatusCode(HttpStatusCode.NoContent);
        }

        [Route("/{id}")]
        public void PatchTag(string id, JObject json)
        {
            // Patch: json is merged over the stored tag's values.
            UpdateTag((DocumentId)id, json, true);
            SetStatusCode(HttpStatusCode.NoContent);
        }

        [Route("/{id}")]
        public void DeleteTag(string id)
        {
            if (id == null)
            {
                throw new RestArgumentException("id");
            }

            OwinContext.OpenDocumentSession(session =>
            {
                var collection = session.GetCollection<Tag>();
                // Reads the raw collection, unlike GetTagById, which uses GetUserTag.
                var tag = collection.Get(id);

                if (tag == null)
                {
                    throw new DocumentNotFoundException(
                        Conventions.GetCollectionName<Tag>(), id);
                }

                if (tag.Value.IsFavorites)
                {
                    throw new InvalidRequestException("Unable to delete My Favorites category");
                }

                // Removes only this document; the ChildTags lists of its parents are not edited
                // here.
                collection.Remove(tag.Id);
            });

            SetStatusCode(HttpStatusCode.NoContent);
        }

        [Route("/assign")]
        [HttpPost]
        public void AssignTags(string[] ids, string[] tags, string collection, bool systemOnly)
        {
            // Only API version 1 serves this route; other versions get 404 before any argument is
            // checked.
            if (RouteMiddleware.GetApiVersion(OwinContext) != 1)
            {
                SetStatusCode(HttpStatusCode.NotFound);
                return;
            }

            if (ids == null || ids.Length == 0)
            {
                throw new InvalidRequestException("Documents ids were not specified");
            }

            // Only null is rejected; an empty tags array passes on to the assignment.
            if (tags == null)
            {
                throw new InvalidRequestException("Tags were not specified");
            }

            if (string.IsNullOrEmpty(collection))
            {
                throw new InvalidRequestException("Collection was not specified");
            }

            OwinContext.OpenDocumentSession(session =>
            {
                // With several documents, each keeps its own tags except those common to all of
                // them or already selected, and the selected tags are added. Example: d1 {a,b,c},
                // d2 {a,d}, selected {e}; common {a}, filter {a,e}; d1 gets e,b,c and d2 gets e,d,
                // so a common tag left out of the selection is dropped.
                if (ids.Length > 1)
                {
                    var selectedTags = tags.ToList();
                    var commonTags = GetCommonTags(session, ids);
                    var tagsFilter = commonTags.Concat(selectedTags).ToList();
                    foreach (var report in ids)
                    {
                        // Existence is checked only for the Report collection; ids in other
                        // collections go on unchecked.
                        var isReportCollection = string.Equals(collection, Conventions.GetCollectionName<Report>(), StringComparison.OrdinalIgnoreCase);
                        var envelope = isReportCollection ? session.GetCollection<Report>().Get(report) : null;
                        if (isReportCollection && envelope == null)
                        {
                            throw new DocumentNotFoundException(collection, report);
                        }

                        // The document's current tags for the user's role, minus the filtered
                        // ones.
                        var reportTags = session.GetDocumentTags((DocumentId)report, CurrentUserRoleId)
                            .Select(tag => (string)tag).ToList()
                            .Where(tag => !tagsFilter.Contains(tag)).ToList();

                        var value = new List<string>(selectedTags.Concat(reportTags));
                        session.AssignTags(collection, report, value, CurrentUserRoleId, systemOnly);
                    }
                }
                else
                {
                    // One document: the given tags are assigned as they are, with no merging.
                    session.AssignTags(collection, ids.Length == 1 ? ids[0] : null, tags, CurrentUserRoleId, systemOnly);
                }
            });

            SetStatusCode(HttpStatusCode.NoContent);
        }

        private void UpdateTag(DocumentId id, JObject json, bool isPatch)
        {
            if (id == null)
            {
                throw new InvalidRequestException("Tag id was not specified.");
            }

            OwinContext.OpenDocumentSession(session =>
            {
                UpdateTagImpl(session, id, json, isPatch);
            });
        }
        
        private IEnumerable<IDocumentEnvelope<Tag>> GetTags(IDocumentSession session, JObject selector, bool personalQuery)
        {
            if (!personalQuery)
            {
                // Non-personal queries search every tag the session can see.
                return session.Tags().Find(selector);
            }
            return session.GetUserTags(selector);
        }

        private IEnumerable<string> GetCommonTags(IDocumentSession session, IEnumerable<string> reportIds)
        {
            var ids = reportIds.Select(r => (DocumentId)r).ToArray();
            // Reads each document's tag list with the role argument -1; intersecting them leaves
            // only the tags present on every document.
            var tags = session.GetDocumentTags(ids, -1).Select(a => a.Tags);
            return tags.IntersectAll().Select(id => (string)id);
        }

        private DataContracts.CreateResponse AddTag(DataContracts.NewTagContract newTag)
        {
            // Checked before a session is opened; whitespace-only names fail too.
            if (string.IsNullOrWhiteSpace(newTag.Name))
            {
                throw new InvalidRequestException("Non-empty category name is required");
            }

            var docId = OwinContext.OpenDocumentSession(session =>
            {
                var collection = session.GetCollection<Tag>();
                // The parent is read as admin, so tags of other users are found here and then
                // filtered by the checks below.
                var parentTag = newTag.Parent.IfNotNull(
                    id => session.RunAsAdmin(s => s.Tags().Get(id)));
                if (newTag.Parent != null && parentTag == null)
                {
                    throw new InvalidRequestException("Parent tag does not exists");
                }
                // A non-system parent owned by another user gets the same message as a missing
                // one.
                if (parentTag != null && !parentTag.Value.IsSystem &&
                    parentTag.CreatedBy != session.GetCurrentUser().Name)
                {
                    throw new InvalidRequestException("Parent tag does not exists");
                }
                if (newTag.IsSystem)
                {
                    // Admin status is a check for the literal role name "Administrator".
                    bool isAdmin = session.GetCurrentUser().Roles.Contains("Administrator");
                    if (!isAdmin)
                    {
                        throw new InvalidRequestException("Only Administrator can create system tags");
                    }
                    // A system tag may sit at the root or under a system parent only.
                    CheckSystemParent(parentTag);
                }

                // DocumentId.Null excludes no sibling. Example: with "Q3" and "Q3 (1)" on the
                // level, "Q3" becomes "Q3 (2)", and the changed name is written back into newTag.
                newTag.Name = MakeUniqueNameOnLevel(session, newTag.Name, DocumentId.Null,
                                                    newTag.IsSystem, parentTag);

                // Stored without a parent link; UpdateParent adds it to the parent's ChildTags
                // after the id exists.
                var newDocId = collection.Add(new Tag
                {
                    Name = newTag.Name,
                    Description = newTag.Description,
                    IsSystem = newTag.IsSystem
                });

                if (newTag.IsSystem)
                {
                    // System tags are shared once created.
                    session.Share<Tag>(newDocId);
                }

                UpdateParent(session, newDocId, parentTag);

                return newDocId;
            });

            return new DataContracts.CreateResponse { Id = docId };
        }

        private void UpdateTagImpl(IDocumentSession session, DocumentId docid, JObject json, bool isPatch)
        {
            var doc = session.GetUserTag(docid);
            if (doc == null)
            {
                throw new DocumentNotFoundException(Conventions.GetCollectionName<Tag>(), docid);
            }

            if (doc.Value.IsFavorites)
            {
                throw new InvalidRequestException("Changes to favorites category are not allowed.");
            }

            // Stripped so clients cannot set the flag: a patch keeps the stored value and a full
            // replace takes the default.
            json.RemoveIgnoreCase("IsFavorites");

            // Read now because Parent is removed from json before deserialization.
            var docParent = json.GetValueIgnoreCase<string>("Parent");
            Tag newValue;
            // The LocalAdmin session sees every user's tags, which the cycle check and the parent
            // search need.
            using (var adminSession = session.Impersonate(Users.LocalAdmin))
            {
                var tags = adminSession.GetCollection<Tag>();
                var allTags = tags.Scan().ToArray();
                // Checked against the full tag list before any parent list is changed.
                DocumentTagsHelpers.CheckCycles(docid, docParent, allTags);

                // A missing or empty Parent means the root level.
                var tagParent = !string.IsNullOrEmpty(docParent) ? adminSession.Get<Tag>(docParent) : null;

                if (doc.Value.IsSystem)
                {
                    CheckSystemParent(tagParent);
                }

                // Every tag that lists this one as a child; there may be more than one.
                var prevParents = allTags.Where(t => t.Value.ChildTags != null && t.Value.ChildTags.Contains(docid)).ToArray();

                // Also writes the resolved Name into json, so a full replace without Name keeps
                // the stored name.
                EnsureNameIsUnique(session, doc, json, tagParent, prevParents, isPatch);

                // A full update always relinks, so leaving out Parent moves the tag to the root; a
                // patch relinks only when Parent is given.
                if (!isPatch || json.GetValue("Parent", StringComparison.OrdinalIgnoreCase) != null)
                {
                    foreach (var oldParent in prevParents)
                    {
                        // The tag is removed from all old parents before the new link is added, so
                        // it ends up under one parent.
                        oldParent.Value.ChildTags = oldParent.Value.ChildTags.Where(id => id != docid).ToArray();
                        tags.Update(oldParent.Id, oldParent.Value);
                    }

                    UpdateParent(adminSession, docid, tagParent);
                }
            }

            // Dropped so it is not deserialized into the Tag value.
            json.RemoveIgnoreCase("Parent");

            newValue = isPatch
                ? JObject.FromObject(doc.Value).ApplyPatch(json).ToObject<Tag>()
                : json.ToObject<Tag>();
            // Children are always kept from the stored tag and cannot be edited through the body.
            newValue.ChildTags = doc.Value.ChildTags;

            // The tag itself is saved through the caller's session, not the admin one.
            session.Tags().Update(docid, newValue);
        }

        private static void CheckSystemParent(IDocumentEnvelope<Tag> parentTag)
        {
            // A null parent (root) passes.
            if (parentTag != null && !parentTag.Value.IsSystem)
            {
                throw new InvalidRequestException("For system category only system parents are allowed.");
            }
        }

        private static void EnsureNameIsUnique(IDocumentSession session, IDocumentEnvelope<Tag> tag, JObject json,
            IDocumentEnvelope<Tag> parentTag, IDocumentEnvelope<Tag>[] prevParents, bool isPatch)
        {
            // The parent counts as unchanged when a patch leaves out Parent, when the new parent
            // is already a previous parent, or when the old and new positions are both the root.
            bool parentNotChanged = (isPatch && json.GetValue("Parent", StringComparison.OrdinalIgnoreCase) == null) ||
                (parentTag != null ? prevParents.Any(x => x.Id == parentTag.Id) : prevParents.Length == 0);

            // Siblings come from the old parents if the parent is unchanged, or else from the new
            // parent; an empty array means the root.
            var parentTags = parentNotChanged ? prevParents : parentTag.IfNotNull(t => new[] { t }, new IDocumentEnvelope<Tag>[0]);
            var name = json.GetValueIgnoreCase<string>("Name") ?? tag.Value.Name;

            // The comparison is case-sensitive (InvariantCulture), so "Work" and "work" can share
            // a level.
            if (GetOtherTagNamesOnLevel(session, tag.Id, tag.Value.IsSystem, parentTags).Contains(name))
            {
                var hasParent = parentTags.Length != 0 ? parentTags.Any(x => x != null) : false;
                // The error code tells a rename collision apart from a move collision.
                var pn = parentNotChanged ? "CannotRenameTag" : "CannotMoveTag";
                var parentName = hasParent ? parentTags.First(x => x != null).Value.Name : SR.RootLocationName;
                var message = string.Format(parentNotChanged ? SR.CannotRenameTag : SR.CannotMoveTag, parentName, name);
                // At the root the parent argument is null and only the name is given.
                var args = hasParent ? new[] { parentName, name } : new string[] { null, name };
                throw new ArsException(pn, message, args);
            }

            json["Name"] = name;
        }

        private static IEnumerable<string> GetOtherTagNamesOnLevel(IDocumentSession session, DocumentId docId,
            bool isSystem, params IDocumentEnvelope<Tag>[] parentTags)
        {
            var user = session.GetCurrentUser().Name;
            // Visible tags: only system tags for a system level, otherwise the user's own tags
            // plus system tags.
            var tagsDict = session.GetCollection<Tag>().Scan()
                .Where(t => isSystem ? t.Value.IsSystem : t.CreatedBy == user || t.Value.IsSystem)
                .ToDictionary(t => t.Id, t => t);

            Func<DocumentId, IDocumentEnvelope<Tag>> findChild = id => { IDocumentEnvelope<Tag> tag; tagsDict.TryGetValue(id, out tag); return tag; };

            IEnumerable<DocumentId> childIds;

            // With a parent, the level is that parent's children. Otherwise it is the root, made
            // of visible tags that no visible tag lists as a child.
            if (parentTags.Length > 0 && parentTags.Any(x => x != null))
            {
                childIds = parentTags
                    .Where(parentTag => parentTag != null && parentTag.Value.ChildTags != null)
                    .SelectMany(parentTag => parentTag.Value.ChildTags, (parentTag, childId) => childId);
            }
            else
            {
                childIds = tagsDict.Keys
                    .Where(tagId => tagsDict.Values.All(x => x.Value.ChildTags == null || !x.Value.ChildTags.Contains(tagId)));
            }
            // Leaves out the tag itself and any child id outside the visible set before collecting
            // names.
            return new HashSet<string>(
                            childIds.Where(childId => childId != docId)
                                    .Select(childId => new { childId, child = findChild(childId) })
                                    .Where(a => a.child != null)
                                    .Select(a => a.child.Value.Name), StringComparer.InvariantCulture);
        }

        private static string MakeUniqueNameOnLevel(IDocumentSession session, string name, DocumentId docId, bool isSystem,
                params IDocumentEnvelope<Tag>[] parentTags)
        {
            var children = GetOtherTagNamesOnLevel(session, docId, isSystem, parentTags);
            int idx = 0;
            var uniqueName = name;
            // Each try adds a suffix to the original name, giving "x (1)", "x (2)" and so on,
            // never "x (1) (1)".
            while (children.Contains(uniqueName))
            {
                uniqueName = string.Format("{0} ({1})", name, ++idx);
            }
            return uniqueName;
        }

        private static void UpdateParent(IDocumentSession session, DocumentId tagId, IDocumentEnvelope<Tag> parentTag)
        {
            // A null parent is the root, so there is no parent list to change.
            if (parentTag == null)
            {
                return;
            }

            PushChild(parentTag.Value, tagId);
            // The parent is written as admin whichever session is passed in.
            session.RunAsAdmin(s => s.Tags().Update(parentTag.Id, parentTag.Value));
        }

        private static void PushChild(Tag tag, DocumentId childId)
        {
            // Adds the child to the list, and Distinct stops a duplicate entry; a null list
            // becomes a one-element array.
            tag.ChildTags = tag.ChildTags.IfNotNull(
                childs => childs.Concat(new[] { childId }).Distinct().ToArray(),
                new[] { childId });
        }

        private bool IsEveryoneRoleDisabled
        {
            get { return new SettingsApi.SiteSettings(Configuration).IsEveryoneRoleDisabled; }
        }
    }
}
