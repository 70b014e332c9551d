/*
 * Serves the api/tags REST routes: listing, counting, reading, creating, updating, patching and
 * deleting tags, and assigning tags to documents. Each action opens a document session through
 * OwinContext.OpenDocumentSession and does all of its reads and writes inside that callback. Tags
 * form a hierarchy held only in each parent's ChildTags array, so creating or moving a tag
 * rewrites the parent records, partly with administrator rights. Names are kept unique among the
 * tags on one level, whether under a parent or at the root. System tags require the Administrator
 * role and may only sit under system parents, and the favorites tag cannot be changed or deleted.
 */
using QuaveRen.Server.ActivationStorage;
using QuaveRen.Server.Configuration;
using QuaveRen.Server.CredentialsStorage;
using QuaveRen.Server.Documents;
using QuaveRen.Server.Errors;
using QuaveRen.Server.Extensions;
using QuaveRen.Server.Jobs;
using QuaveRen.Server.Persistence;
using QuaveRen.Server.Persistence.Errors;
using QuaveRen.Server.RestApi.DataContracts;
using QuaveRen.Server.RestApi.Extensions;
using QuaveRen.Server.RestApi.Resources;
using QuaveRen.Server.Storage;
using Microsoft.Owin;
using Newtonsoft.Json.Linq;
using Owin.Routing;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using TeslaDb.Common;
using TeslaDb.Impl;
using TeslaDb.Server;
using Tag = QuaveRen.Server.Documents.Tag;
using TagRoleSetting = TeslaDb.Common.IDocumentEnvelope<QuaveRen.Server.Documents.Tag>;
using DocumentTag = QuaveRen.Server.Documents.DocumentTag;

namespace QuaveRen.Server.RestApi.Handlers
{
    /// <summary>
    /// Represents an api handler for tags.
    /// </summary>
    [RoutePrefix("api/tags")]
    internal class TagsApi : BaseApi
    {
        /// <summary>
        /// Gets the settings for json serialization.
        /// </summary>
        [ResponseSerializerSettings]
        public static Newtonsoft.Json.JsonSerializerSettings JsonSettings
        {
            get { return BaseJsonSettings; }
        }

        /// <inheritdoc />
        public TagsApi(IOwinContext owinContext, IConfiguration configuration)
            : base(owinContext)
        {
            // Kept so that IsEveryoneRoleDisabled can build site settings from it on demand.
            Configuration = configuration;
        }

        private IConfiguration Configuration { get; set; }

        /// <summary>
        /// Gets all existing tags by their filter.
        /// </summary>
        /// <param name="type">The type of tags which should be selected.</param>
        /// <param name="selector">The search criteria.</param>
        /// <returns>The list of tags.</returns>
        [Route("/")]
        public TagContract[] GetTags(string type, string selector)
        {
            // The comparison ignores case; any other value, including null, selects every tag the
            // session can find instead of only the user's personal ones.
            bool isPersonalQuery = string.Equals(type, "personal", StringComparison.OrdinalIgnoreCase);
            // A null or empty selector means no filter; malformed JSON makes JObject.Parse throw
            // before any session is opened.
            var selectorObj = string.IsNullOrEmpty(selector) ? null : JObject.Parse(selector);

            Func<IDocumentSession, TagContract[]> queryDb =
                session =>
                {
                    // Materialized once so the ids can be collected for the count lookup and the
                    // same tags sorted afterwards without running the query twice.
                    var tags = GetTags(session, selectorObj, isPersonalQuery).ToArray();
                    var tagIds = tags.Select(tag => tag.Id).ToArray();
                    // Document counts for all listed tags are fetched in one call rather than once
                    // per tag.
                    var countsMap = DocumentTagsHelpers.GetTagDocsCount(session, tagIds);
                    // Favorites sort last (false before true), then system tags come before user
                    // tags, then names ignoring case; for a favorites tag, a user tag "b" and a
                    // system tag "A", the order is A, b, favorites. A tag missing from the count
                    // map reports 0.
                    return tags
                       .OrderBy(a => a.Value.IsFavorites)
                       .ThenBy(a => !a.Value.IsSystem)
                       .ThenBy(a => a.Value.Name, StringComparer.InvariantCultureIgnoreCase)
                       .Select(doc => TagContract.Create(doc, tagId => countsMap.Get((string)tagId, 0)))
                       .ToArray();
                };
            return OwinContext.OpenDocumentSession(queryDb);
        }

        /// <summary>
        /// Posts a new tag.
        /// </summary>
        /// <param name="tag">The newly creating tag</param>
        /// <returns>Tag Id within a <see cref="CreateResponse"/> object.</returns>
        /// <exception cref="InvalidRequestException">In case when no valid data were sent.</exception>
        [Route("/")]
        public CreateResponse CreateTag([MapJson] NewTagContract tag)
        {
            var response = AddTag(tag);
            SetStatusCode(HttpStatusCode.Created);
            return response;
        }

        /// <summary>
        /// Gets tags count.
        /// </summary>
        /// <returns>Object <see cref="CountResponse"/>.</returns>
        [Route("/count")]
        public CountResponse GetCount()
        {
            var count = OwinContext.OpenDocumentSession(session => session.GetCollection<Tag>().Count);
            return new CountResponse { Count = count };
        }

        /// <summary>
        /// Gets a tag by its identifier.
        /// </summary>
        [Route("/{id}")]
        public TagContract GetTagById(string id)
        {
            var doc = OwinContext.OpenDocumentSession(session =>
            {
                // A null result is turned into a 404-style DocumentNotFoundException.
                var tag = DocumentTagsHelpers.GetUserTag(session, (DocumentId)id);
                if (tag == null)
                    throw new DocumentNotFoundException(Conventions.GetCollectionName<Tag>(), (DocumentId)id);
                // Counts are requested for this single id; an empty map yields 0, otherwise the
                // entry is read by the route id.
                var countsMap = DocumentTagsHelpers.GetTagDocsCount(session, new DocumentId[] { (DocumentId)id });
                return TagContract.Create(
                    tag,
                    _ => countsMap.Count > 0 ? countsMap[id] : 0);
            });
            return doc;
        }

        /// <summary>
        /// Validates the request, picks a unique name, stores the tag and links it into its parent,
        /// all in one session.
        /// </summary>
        private CreateResponse AddTag(NewTagContract newTag)
        {
            // Null, empty or whitespace names are rejected before a session is opened.
            if (string.IsNullOrWhiteSpace(newTag.Name))
                throw new InvalidRequestException("Non-empty category name is required");

            var id = OwinContext.OpenDocumentSession(session =>
                               {
                                   var tags = session.GetCollection<Tag>();
                                   // The parent is read with admin rights; the next check then
                                   // allows it only if it is a system tag or was created by the
                                   // current user.
                                   var parentTag = newTag.Parent.IfNotNull(parentId => session.RunAsAdmin(s => s.Tags().Get((DocumentId)parentId)));
                                   if (newTag.Parent != null && parentTag == null)
                                       throw new InvalidRequestException("Parent tag does not exists");
                                   // A foreign parent gets the same message as a missing one, so
                                   // both cases look alike to the caller.
                                   if (parentTag != null && !parentTag.Value.IsSystem && parentTag.CreatedBy != session.GetCurrentUser().Name)
                                       throw new InvalidRequestException("Parent tag does not exists");

                                   if (newTag.IsSystem)
                                   {
                                       var currentUser = session.GetCurrentUser();
                                       if (!currentUser.Roles.Contains("Administrator"))
                                           throw new InvalidRequestException("Only Administrator can create system tags");
                                       CheckSystemParent(parentTag);
                                   }

                                   // DocumentId.Null is passed because the new tag has no id yet,
                                   // so no sibling is excluded; a null parent means root level.
                                   // With siblings "Q3" and "Q3 (1)", the name "Q3" becomes "Q3
                                   // (2)".
                                   newTag.Name = MakeUniqueNameOnLevel(session, newTag.Name, DocumentId.Null, newTag.IsSystem, parentTag);
                                   // Only name, description and IsSystem are stored on the tag;
                                   // the parent link lives in the parent's ChildTags instead.
                                   var tag = new Tag { Name = newTag.Name, Description = newTag.Description, IsSystem = newTag.IsSystem };
                                   var tagId = tags.Add(tag);
                                   if (newTag.IsSystem)
                                   {
                                       // Share needs the id returned by Add, so it must follow it.
                                       session.Share<Tag>(tagId);
                                   }
                                   // Done after Add for the same reason; with no parent this does
                                   // nothing and the tag sits at root level.
                                   UpdateParent(session, tagId, parentTag);
                                   return tagId;
                               });
            return new CreateResponse { Id = id };
        }

        /// <summary>
        /// Updates a tag.
        /// </summary>
        /// <param name="id">The id of the item that should be updated.</param>
        /// <param name="json">Json object with properties are supposed to be updated.</param>
        [Route("/{id}")]
        public void UpdateTag(string id, JObject json)
        {
            // A full update: fields omitted from the json are not kept from the stored tag, except
            // Name, children and the parent link.
            UpdateTag((DocumentId)id, json, false);
            SetStatusCode(HttpStatusCode.NoContent);
        }

        /// <summary>
        /// Patches a tag.
        /// </summary>
        /// <param name="id">The id of the item that should be updated.</param>
        /// <param name="json">Json object with properties are supposed to be updated.</param>
        [Route("/{id}")]
        public void PatchTag(string id, JObject json)
        {
            // A patch: only fields present in the json change, and the parent moves only if Parent
            // is given.
            UpdateTag((DocumentId)id, json, true);
            SetStatusCode(HttpStatusCode.NoContent);
        }

        private void UpdateTag(DocumentId id, JObject json, bool isPatch)
        {
            // Compares against the DocumentId made from a null string, rejecting a missing route
            // id before a session is opened.
            if (id == (DocumentId)(string)null)
                throw new InvalidRequestException("Tag id was not specified.");

            OwinContext.OpenDocumentSession(session => UpdateTagImpl(session, id, json, isPatch));
        }

        /// <summary>
        /// Order matters: validate, re-parent under admin rights, then write the tag itself through
        /// the user's session.
        /// </summary>
        private void UpdateTagImpl(IDocumentSession session, DocumentId docid, JObject json, bool isPatch)
        {
            var tag = DocumentTagsHelpers.GetUserTag(session, docid);
            if (tag == null)
                throw new DocumentNotFoundException(Conventions.GetCollectionName<Tag>(), docid);
            if (tag.Value.IsFavorites)
                throw new InvalidRequestException("Changes to favorites category are not allowed.");
            // Dropped so neither an update nor a patch can set the favorites flag.
            json.RemoveIgnoreCase("IsFavorites");

            var isSystemToken = json.GetValue("IsSystem", StringComparison.OrdinalIgnoreCase);
            // True only when IsSystem is present, not JSON null, and true.
            bool becomesSystem = isSystemToken != null && isSystemToken.Type != JTokenType.Null && isSystemToken.ToObject<bool>();
            // The role check applies only when a non-system tag is being turned into a system one.
            if (becomesSystem && !tag.Value.IsSystem)
            {
                var currentUser = session.GetCurrentUser();
                if (!currentUser.Roles.Contains("Administrator"))
                    throw new InvalidRequestException("Only Administrator can create system tags");
            }

            // Read before Parent is removed from the json below; null or empty means the root
            // level.
            var parent = json.GetValueIgnoreCase<string>("Parent");
            // The admin session sees all users' tags, which the cycle check and the edits of other
            // parent records need.
            using (var admin = session.Impersonate(Users.LocalAdmin)) // move to tag cannot be operated by normal users
            {
                var collection = admin.GetCollection<Tag>();
                // One full scan serves both the cycle check and the search for the current
                // parents.
                var allTags = collection.Scan().ToArray();
                DocumentTagsHelpers.CheckCycles(docid, parent, allTags);
                var parentTag = !string.IsNullOrEmpty(parent) ? admin.Get<Tag>((DocumentId)parent) : null;
                // Uses the stored IsSystem flag, not the value from the json.
                if (tag.Value.IsSystem) CheckSystemParent(parentTag);

                // Every tag whose ChildTags contains this id counts as a current parent, so there
                // can be more than one.
                var prevParents = allTags.Where(t => t.Value.ChildTags != null && t.Value.ChildTags.Contains(docid))
                                   .ToArray();
                // The name check runs before any parent list is rewritten, so a conflict throws
                // with the hierarchy unchanged.
                EnsureNameIsUnique(session, tag, json, parentTag, prevParents, isPatch);
                // A patch re-parents whenever the Parent key exists, even with a JSON null value,
                // which moves the tag to the root.
                if (isPatch == false || json.GetValue("Parent", StringComparison.OrdinalIgnoreCase) != null)
                {
                    foreach (var prevParent in prevParents)
                    {
                        var parentTagValue = prevParent.Value;
                        var childs = prevParent.Value.ChildTags;
                        // Detaches the tag from each previous parent before attaching it to the
                        // new one.
                        parentTagValue.ChildTags = childs.Where(id => id != docid).ToArray();
                        collection.Update(prevParent.Id, prevParent.Value);
                    }
                    // With a null parent nothing is attached, leaving the tag at root level.
                    UpdateParent(admin, docid, parentTag);
                }
            }

            // The parent link has already been written through ChildTags, so the key is not passed
            // on to the Tag deserialization.
            json.RemoveIgnoreCase("Parent");
            {
                Tag newTag;
                if (isPatch)
                {
                    // The stored tag is serialized, the json applied over it and the result read
                    // back, so untouched fields survive.
                    var updated = JObject.FromObject(tag.Value).ApplyPatch(json);
                    newTag = updated.ToObject<Tag>();
                }
                else
                {
                    newTag = json.ToObject<Tag>();
                }
                // Children come from the tag read at the start, so the json can never replace the
                // child list.
                newTag.ChildTags = tag.Value.ChildTags; // Save existing children set
                session.Tags().Update(docid, newTag);
            }
        }

        /// <summary>
        /// Deletes a tag.
        /// </summary>
        /// <param name="id">The identifier of the tag that should be deleted.</param>
        [Route("/{id}")]
        public void DeleteTag(string id)
        {
            // Only null is rejected here; an empty string goes on to the lookup.
            if (id == null)
                throw new RestArgumentException("id");
            OwinContext.OpenDocumentSession(session =>
                           {
                               var tags = session.GetCollection<Tag>();
                               // Read directly from the session's collection rather than through
                               // GetUserTag as the other single-tag routes do.
                               var tag = tags.Get((DocumentId)id);
                               if (tag == null)
                                   throw new DocumentNotFoundException(Conventions.GetCollectionName<Tag>(), (DocumentId)id);
                               if (tag.Value.IsFavorites)
                                   throw new InvalidRequestException("Unable to delete My Favorites category");
                               tags.Remove(tag.Id);
                           });
            SetStatusCode(HttpStatusCode.NoContent);
        }

        /// <summary>
        /// Assign tag(s) to document(s).
        /// </summary>
        /// <param name="ids">Documents identifiers.</param>
        /// <param name="tags">Tags to assign.</param>
        /// <param name="collection">Document's collection name.</param>
        /// <param name="systemOnly">Assign to particular role.</param>
        /// <exception cref="DocumentNotFoundException">Exception thrown in case when provided documents's identifiers are not existing.</exception>
        [Route("/assign")]
        [HttpPost]
        public void AssignTags(string[] ids, string[] tags, string collection, bool systemOnly)
        {
            var version = RouteMiddleware.GetApiVersion(OwinContext);
            // Any other API version answers 404 without reading or changing data.
            if (version != 1)
            {
                SetStatusCode(HttpStatusCode.NotFound);
                return;
            }

            if (ids == null || ids.Length == 0)
                throw new InvalidRequestException("Documents ids were not specified");
            // An empty tags array passes this check.
            if (tags == null)
                throw new InvalidRequestException("Tags were not specified");
            if (string.IsNullOrEmpty(collection))
                throw new InvalidRequestException("Collection was not specified");
            OwinContext.OpenDocumentSession(session =>
                                               {
                                                   // Several documents are merged with their existing
                                                   // tags; a single document gets exactly the given
                                                   // list.
                                                   bool isMultipleAssign = ids.Length > 1;
                                                   if (isMultipleAssign)
                                                   {
                                                       var assignedTags = tags.ToList();

                                                       // Tags present on every one of the documents.
                                                       var commonTags = GetCommonTags(session, ids);
                                                       var tagsFilter = commonTags.Concat(assignedTags).ToList();
                                                       foreach (var reportId in ids)
                                                       {
                                                           // Existence is checked only for the Report
                                                           // collection, matched ignoring case; other
                                                           // collections are not looked up here.
                                                           var isReportCollection = string.Equals(collection, Conventions.GetCollectionName<Report>(), StringComparison.OrdinalIgnoreCase);
                                                           var report = isReportCollection ? session.GetCollection<Report>().Get((DocumentId)reportId) : null;
                                                           if (isReportCollection && report == null)
                                                               throw new DocumentNotFoundException(collection, (DocumentId)reportId);

                                                           var reportTags = session.GetDocumentTags((DocumentId)reportId, CurrentUserRoleId).Select(tag => (string)tag).ToList();
                                                           // Tags not shared by all documents and not being
                                                           // assigned are kept. With A={x,y}, B={x,z} and
                                                           // request {w}: filter {x,w}, so A becomes {w,y}, B
                                                           // becomes {w,z}, and the shared x is removed from
                                                           // both.
                                                           var markedForRemove = reportTags.Where(tag => !tagsFilter.Contains(tag)).ToList();
                                                           var newTags = new List<string>(assignedTags.Concat(markedForRemove));
                                                           DocumentTagsHelpers.AssignTags(session, collection, reportId, newTags, CurrentUserRoleId, systemOnly);
                                                       }
                                                   }
                                                   else
                                                   {
                                                       // ids has exactly one element in this branch, so
                                                       // ids[0] is always passed.
                                                       DocumentTagsHelpers.AssignTags(session, collection, ids.Length == 1 ? ids[0] : null, tags, CurrentUserRoleId, systemOnly);
                                                   }
                                               });
            SetStatusCode(HttpStatusCode.NoContent);
        }

        /// <summary>
        /// Builds new site settings from the configuration on every read.
        /// </summary>
        bool IsEveryoneRoleDisabled => new SettingsApi.SiteSettings(Configuration).IsEveryoneRoleDisabled;

        /// <summary>
        /// Gets tags matching the selector: all visible tags or only the personal ones of the current user.
        /// </summary>
        /// <param name="session">The document session.</param>
        /// <param name="selector">JSON selector.</param>
        /// <param name="personalQuery">Whether only personal tags should be selected.</param>
        /// <returns>A list of <see cref="Tag">tag</see>s.</returns>
        private IEnumerable<TagRoleSetting> GetTags(IDocumentSession session, JObject selector, bool personalQuery)
        {
            // The non-personal branch queries through session.Tags() with the selector as given,
            // which may be null.
            return !personalQuery
                       ? session.Tags().Find(selector)
                       : DocumentTagsHelpers.GetUserTags(session, selector);
        }

        private IEnumerable<string> GetCommonTags(
            IDocumentSession session,
            IEnumerable<string> reportIds)
        {
            var reports = reportIds.Select(r => (DocumentId)r).ToArray();
            // Each document's tag set is intersected with the others; the role argument -1 is
            // passed as it stands.
            return session.GetDocumentTags(reports, -1).Select(a => a.Tags).IntersectAll().Select(id => (string)id);
        }

        /// <summary>
        /// Ensures that the tag's resulting name is unique among the other tags on its level and stores that name in the json.
        /// </summary>
        /// <param name="session">The document session.</param>
        /// <param name="tag">Updating tag itslef, see <see cref="Documents.Tag"/>.</param>
        /// <param name="json">Unmodified user-provided parameters for a tag updating.</param>
        /// <param name="parentTag">Tag which should become parent for a subject tag which is under editing.</param>
        /// <param name="prevParents">Tag which was parent of subject tag before editing.</param>
        /// <param name="isPatch">Whether the update is a patch.</param>
        /// <exception cref="ArsException">In case when parent folder has another child with the same name.</exception>
        private static void EnsureNameIsUnique(IDocumentSession session,
                                               IDocumentEnvelope<Tag> tag,
                                               JObject json,
                                               IDocumentEnvelope<Tag> parentTag,
                                               IDocumentEnvelope<Tag>[] prevParents,
                                               bool isPatch)
        {
            // The level stays the same for a patch without Parent, when the new parent is among
            // the current ones, or when both old and new position are the root. Moving a root tag
            // under P gives false.
            bool lastParentIsEqualToParent = (isPatch && json.GetValue("Parent", StringComparison.OrdinalIgnoreCase) == null) ||
                                             (null != parentTag
                                                  ? prevParents.Any(x => x.Id == parentTag.Id)
                                                  : (0 == prevParents.Length));
            // Names are checked among the current siblings when staying put, otherwise among the
            // new parent's children or the root level.
            var parentTags = lastParentIsEqualToParent
                                 ? prevParents
                                 : parentTag.IfNotNull(t => new[] { t }) ?? new IDocumentEnvelope<Tag>[0];
            // When the json has no Name, the stored name is checked and later written back.
            string name = json.GetValueIgnoreCase<string>("Name") ?? tag.Value.Name;
            // The tag's own id is excluded so keeping its current name never conflicts with
            // itself.
            var tagsNames = GetOtherTagNamesOnLevel(session, tag.Id, tag.Value.IsSystem, parentTags);
            if (tagsNames.Contains(name))
            {
                var isParentPresent = parentTags.Length > 0 && parentTags.Any(x => x != null);
                // The error code tells a rename on the same level apart from a move onto a level
                // where the name is taken.
                var error = lastParentIsEqualToParent ? "CannotRenameTag" : "CannotMoveTag";
                var parent = isParentPresent ? parentTags.First(x => x != null).Value.Name : SR.RootLocationName;
                var message = String.Format(lastParentIsEqualToParent ? SR.CannotRenameTag : SR.CannotMoveTag,
                                            parent,
                                            name);
                // At root level the parent argument is null, while the message uses the root
                // location text.
                string[] args = isParentPresent ? new[] { parent, name } : new[] { null, name };
                throw new ArsException(error, message, args);
            }
            // Written back so a full update that omitted Name keeps the current name instead of a
            // default.
            json["Name"] = name;
        }

        private static void CheckSystemParent(IDocumentEnvelope<Tag> parentTag)
        {
            if (parentTag != null && !parentTag.Value.IsSystem)
                throw new InvalidRequestException("For system category only system parents are allowed.");
        }

        /// <summary>
        /// Visible tags are system tags only for a system tag, otherwise the user's own plus system
        /// tags. With a parent, siblings are that parent's children; without one, they are visible
        /// tags that are no visible tag's child. Child ids outside the visible set are skipped.
        /// </summary>
        private static IEnumerable<string> GetOtherTagNamesOnLevel(IDocumentSession session, DocumentId docId, bool isSystem, params IDocumentEnvelope<Tag>[] parentTags)
        {
            IEnumerable<DocumentId> docs;
            var user = session.GetCurrentUser().Name;
            var tagsDict = session.GetCollection<Tag>().Scan()
                .Where(t => isSystem ? t.Value.IsSystem : (t.CreatedBy == user || t.Value.IsSystem))
                .ToDictionary(t => t.Id, t => t);
            Func<DocumentId, IDocumentEnvelope<Tag>> findChild = id =>
           {
               IDocumentEnvelope<Tag> docWithId;
               tagsDict.TryGetValue(id, out docWithId);
               return docWithId;
           };
            // A params array holding one null element, as AddTag passes for no parent, counts as
            // the root level.
            var hasParent = parentTags.Length > 0 && parentTags.Any(x => x != null);
            if (hasParent)
            {
                docs = from parentTag in parentTags
                       where parentTag != null && null != parentTag.Value.ChildTags
                       from childId in parentTag.Value.ChildTags
                       select childId;
            }
            else
            {
                var allChilds = tagsDict.Keys;
                // Each tag is compared with every tag's child list, so this grows with the square
                // of the visible tag count.
                docs = from tagId in allChilds
                       where tagsDict.Values.All(x => x.Value.ChildTags == null || !x.Value.ChildTags.Contains(tagId))
                       select tagId;
            }
            // Names compare case-sensitively with the invariant culture, so "Q3" and "q3" may sit
            // on one level.
            return new HashSet<string>(from childId in docs
                                       where childId != docId
                                       let child = findChild(childId)
                                       where child != null
                                       select child.Value.Name, StringComparer.InvariantCulture);
        }

        private static string MakeUniqueNameOnLevel(IDocumentSession session, string name, DocumentId docId, bool isSystem, params IDocumentEnvelope<Tag>[] parentTags)
        {
            var tagsNames = GetOtherTagNamesOnLevel(session, docId, isSystem, parentTags);
            int count = 0;
            string otherName = name;
            while (tagsNames.Contains(otherName))
            {
                // The suffix is always added to the original name, giving "a (1)", "a (2)" rather
                // than "a (1) (1)".
                otherName = string.Format("{0} ({1})", name, (++count));
            }
            return otherName;
        }

        private static void UpdateParent(IDocumentSession session,
                                         DocumentId tagId,
                                         IDocumentEnvelope<Tag> parentTag)
        {
            if (parentTag == null)
                return;

            // Mutates the in-memory parent value, which the admin write then stores.
            PushChild(parentTag.Value, tagId);
            session.RunAsAdmin(s => s.Tags().Update(parentTag.Id, parentTag.Value));
        }

        private static void PushChild(Tag tag, DocumentId childId)
        {
            // A null list becomes a one-element array; Distinct keeps a repeated child from being
            // listed twice.
            tag.ChildTags = tag.ChildTags
                               .IfNotNull(childs => childs.Concat(new[] { childId }).Distinct().ToArray())
                            ?? new[] { childId };
        }
    }
}
