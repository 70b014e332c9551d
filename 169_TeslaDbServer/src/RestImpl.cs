/*
 * Exposes a document store over HTTP by registering routes on an OWIN pipeline. The routes list
 * collections, query, create, count, read, update, patch and delete documents, list document
 * revisions, stream attached binary content, and read or change access-control lists. Each handler
 * takes the collection and id from route values, does its store work inside
 * ctx.OpenDocumentSession, and answers with JSON or a bare status code. The versioned-collection
 * set captured at registration is shared by every route. Ids can come from the route, the query
 * string or a JSON body, as one id or a comma-separated list.
 */
namespace TeslaDb.Server
{
    using Microsoft.Owin;
    using Newtonsoft.Json.Linq;
    using Owin;
    using Owin.Routing;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Threading.Tasks;
    using TeslaDb;
    using TeslaDb.Common;
    using TeslaDb.Impl;
    using TeslaDb.Linq;
    using Path = System.IO.Path;

    public static class RestImpl
    {
        /// <summary>
        /// Extension method that registers all routes on app and returns the same app so calls can
        /// be chained; versionedCollections names the collections whose updates may create new
        /// versions.
        /// </summary>
        public static IAppBuilder UseDocumentsApi(this IAppBuilder app, string[] versionedCollections = null)
        {
            if (app == null)
                throw new ArgumentNullException("app");
            // A null argument becomes an empty set, so newVersion is false for every collection
            // and the versions route always answers 400.
            var versioned = new HashSet<string>(versionedCollections ?? new string[0]);
            // Passed to the update handlers to decide whether a write creates a new version; the
            // lookup uses the set's default ordinal comparer, so collection names must match case
            // exactly.
            Predicate<string> newVersion = collectionName => versioned.Contains(collectionName);
            // Returns the collection names known to the store, read without opening a document
            // session.
            app.Route("collections").Get(ctx => ctx.WriteJson(ctx.GetDocumentStore().GetCollections()));
            app.Route("{collection}").Get(async ctx =>
            {
                var collectionName = ctx.GetRouteValue("collection");
                var selectorStr = ctx.Request.Query["selector"];
                // A missing or empty selector query value becomes an empty JObject, which is
                // handed to Find unchanged.
                var selector = string.IsNullOrEmpty(selectorStr) ? new JObject() : JObject.Parse(selectorStr);
                var versionStr = ctx.Request.Query["version"];
                // The version is parsed with the invariant culture, so "3" gives 3; text that is
                // not an integer makes Convert.ChangeType throw before any session is opened.
                var version = string.IsNullOrEmpty(versionStr) ? (int?) null : (int?) Convert.ChangeType(versionStr, typeof (int), CultureInfo.InvariantCulture);
                JObject[] result = ctx.OpenDocumentSession(session =>
                                                           {
                                                               var collection = session.GetCollection(collectionName);
                                                               // When a version is requested, each match from Find
                                                               // is fetched again at that version, and null results
                                                               // are dropped by the Where before conversion to
                                                               // JSON.
                                                               return collection.Find(selector)
                                                                                .Select(doc => version == null ? doc : collection.Get(doc.Id, version))
                                                                                .Where(doc => doc != null)
                                                                                .Select(doc => doc.ToJObject())
                                                                                .ToArray();
                                                           });
                await ctx.WriteJson(result);
            }).Post(async ctx =>
            {
                MediaTypeHeaderValue contentType;
                // A null Content-Type becomes an empty string, so TryParse fails and the request
                // takes the plain JSON branch below.
                if (MediaTypeHeaderValue.TryParse(ctx.Request.ContentType ?? "", out contentType) && contentType.MediaType == "multipart/related")
                {
                    // The whole multipart/related body is parsed with
                    // MultipartRelatedStreamProvider before any part is used.
                    var multipart = await new StreamContent(ctx.Request.Body) { Headers = { ContentType = contentType } }.ReadAsMultipartAsync(new MultipartRelatedStreamProvider());

                    if (multipart.Contents.Count == 0)
                        throw new InvalidOperationException("No parts in multipart request");

                    // The first part holds the JSON for the document or documents; any later parts
                    // are content streams that CreateDocument pairs with documents by position.
                    var inputJson = JToken.Parse(await multipart.Contents[0].ReadAsStringAsync());
                    // The Select is lazy, so each part's stream is only opened when CreateDocument
                    // enumerates the sequence.
                    var result = CreateDocument(ctx, inputJson, multipart.Contents.Skip(1).Select(content1 => content1.ReadAsStreamAsync().Result));
                    // Answers 201 with a body of the form {result: ...}, where result is a single
                    // new id or an array of ids, depending on the JSON shape.
                    ctx.Response.StatusCode = 201;
                    await ctx.WriteJson(new { result });
                }
                else
                {
                    var inputJson = ctx.ReadJToken();
                    var result = CreateDocument(ctx, inputJson);
                    ctx.Response.StatusCode = 201;
                    await ctx.WriteJson(new { result });
                }
            });
            app.Get("{collection}/count", async ctx =>
            {
                var collectionName = ctx.GetRouteValue("collection");
                // Reads the collection's Count property inside a session and returns it as {count:
                // n}.
                var count = ctx.OpenDocumentSession(session => session.GetCollection(collectionName).Count);
                await ctx.WriteJson(new { count });
            });
            app.Route("{collection}/permissions").Get(async ctx =>
            {
                var collectionName = ctx.GetRouteValue("collection");
                // This route has no id route value, so GetAcl must find the ids in the query
                // string or the request body.
                await GetAcl(ctx, collectionName);
            }).Patch(async ctx =>
            {
                var collectionName = ctx.GetRouteValue("collection");
                await UpdateAcl(ctx, collectionName);
            });
            // Bulk delete on the collection route: ids come from the query string or the request
            // body, for example ?id=a,b.
            app.Route("{collection}").Delete(ctx => DeleteDocument(ctx));
            app.Route("{collection}/{id}").Get(async ctx =>
                                                         {
                                                             // The id route value can carry a version, which
                                                             // GetDocument resolves through ParseVersion.
                                                             var result = ctx.OpenDocumentSession(session => session.GetDocument(ctx).ToJObject());
                                                             await ctx.WriteJson(result);
                                                         }).Put(ctx => UpdateDocument(ctx, newVersion, false)
                                                         ).Patch(ctx => UpdateDocument(ctx, newVersion, isPatch: true)
                                                         ).Delete(ctx => DeleteDocument(ctx));
            app.Get("{collection}/{id}/versions", async ctx =>
                                                  {
                                                      var collectionName = ctx.GetRouteValue("collection");
                                                      // Rejects collections not named at registration with
                                                      // 400 and a message, without opening a session.
                                                      if (!versioned.Contains(collectionName))
                                                      {
                                                          ctx.Response.StatusCode = 400;
                                                          await ctx.WriteJson(new { message = "Versioning for such collection not supported."});
                                                          return;
                                                      }
                                                      var id = ctx.GetRouteValue("id");

                                                      JObject[] result = ctx.OpenDocumentSession(session =>
                                                                                   {
                                                                                       var doc1 = session.GetCollection(collectionName)
                                                                                                         .GetRevisions(id)
                                                                                                         .Select(d => d.ToJObject())
                                                                                                         .ToArray();
                                                                                       // An empty revision list is reported as
                                                                                       // DocumentNotFoundException rather than returned as
                                                                                       // an empty array.
                                                                                       if (doc1.Length == 0)
                                                                                           throw new DocumentNotFoundException("Versions of document not found.");
                                                                                       return doc1;
                                                                                   });
                                                      await ctx.WriteJson(result);
                                                  });
            // Reads or replaces the binary content stored with a document, separate from its JSON
            // value.
            app.Route("{collection}/{id}/content")
                // read stream content
               .Get(ctx => ReadDocumentContent(ctx))
                // write stream content
               .Put(ctx => UpdateDocumentContent(ctx, newVersion));
            // Per-document permissions: GET reads them, PUT replaces the whole ACL, and PATCH
            // merges entries role by role.
            app.Route("{collection}/{id}/permissions").Get(async ctx =>
            {
                var collectionName = ctx.GetRouteValue("collection");
                await GetAcl(ctx, collectionName);
            }).Put(async ctx =>
            {
                // replace ACL
                var collection = ctx.GetRouteValue("collection");
                var id = ctx.GetRouteValue("id");
                
                // Starts as an empty ACL so a value exists even when ReadAcl fails.
                var acl = new AccessControlEntry[0];
                string errorMessage = null;
                try
                {
                    acl = await ReadAcl(ctx);

                    // Any entry whose role is exactly "Administrator" is refused.
                    // AccessDeniedException is not caught by the FormatException handler below, so
                    // it leaves the handler.
                    if (acl.Any(x => x.Role == "Administrator"))
                    {
                        throw new AccessDeniedException("Administrator permissions can not be changed."); 
                    }
                }
                catch (FormatException ex)
                {
                    // Malformed ACL JSON that raises FormatException is reported as 400 with the
                    // exception text.
                    ctx.Response.StatusCode = 400;
                    errorMessage = ex.Message;
                }
                if (!string.IsNullOrEmpty(errorMessage))
                {
                    await ctx.WriteJson(new {message = errorMessage});
                    return;
                }

                // The parsed ACL replaces the stored one outright; entries for roles not sent are
                // gone afterwards.
                ctx.OpenDocumentSession(session => session.ReplaceAcl(collection, id, acl));
                ctx.Response.StatusCode = 204;
            }).Patch(async ctx =>
            {
                var collectionName = ctx.GetRouteValue("collection");
                await UpdateAcl(ctx, collectionName);
            });
            // Reports which operations the caller may perform on the document, as {modes: "..."}.
            app.Route("{collection}/{id}/effectivepermissions").Get(async ctx =>
                                {
                                    var doc =  ctx.OpenDocumentSession(
                                        session =>
                                        {
                                            try
                                            {
                                                return session.GetDocument(ctx);
                                            }
                                            catch (AccessDeniedException)
                                            {
                                                // A caller who may not read the document gets
                                                // Operations.None instead of an error; other
                                                // failures, such as DocumentNotFoundException, still
                                                // propagate.
                                                return null;
                                            }
                                        });
                                    await ctx.WriteJson(new { modes = (doc == null ? Operations.None : doc.EffectiveOps).ToString()});
                                });
            return app;
        }

        /// <summary>
        /// Reads the request body as a JSON array, with a missing body treated as an empty array.
        /// It converts each object with AccessControlEntry.FromJson and combines the entries with
        /// AccessControlEntry.Merge.
        /// </summary>
        private static async Task<AccessControlEntry[]> ReadAcl(IOwinContext ctx)
        {
            var acl = AccessControlEntry.Merge((ctx.ReadJArray() ?? new JArray()).Values<JObject>().ToArray()
                                                                                                   .Select(p => AccessControlEntry
                                                                                                                    .FromJson(p)));
            return acl;
        }

        /// <summary>
        /// Returns the ACL entries of every requested id, concatenated into one acl array without
        /// grouping by id.
        /// </summary>
        public static async Task GetAcl(this IOwinContext ctx, string collectionName)
        {
            var ids = GetIds(ctx);
            if (ids.Length == 0)
            {
                ctx.Response.StatusCode = 400;
                await ctx.WriteJson("Id must be specified");
                return;
            }
            // With a selector present, the reply lists the roles chosen by the selector instead of
            // the stored entries.
            var selectorStr = ctx.Request.Query.Get("selector", "");

            AccessControlEntry[] acl = ctx.OpenDocumentSession(session =>
                                                               {
                                                                   var list = new List<AccessControlEntry>();
                                                                   foreach (var id in ids)
                                                                   {
                                                                       AccessControlEntry[] acl2 = session.RetrieveAcl(collectionName, id).ToArray();
                                                                       if (!string.IsNullOrEmpty(selectorStr))
                                                                       {
                                                                           // Maps stored roles to their operations. For
                                                                           // example, stored [Editors: Read] with selected
                                                                           // roles Editors and Viewers yields Editors: Read and
                                                                           // Viewers: None, and a root role always gets
                                                                           // Operations.All. ToDictionary throws if the stored
                                                                           // ACL repeats a role.
                                                                           var map = acl2.ToDictionary(x => x.Role, x => x.Operations);
                                                                           Func<Role, Operations> ops =
                                                                               role => role.IsRoot() ? Operations.All : (map.TryGetValue(role.Name, out Operations r) ? r : Operations.None);
                                                                           // SelectRoles is called once per id, so each id
                                                                           // opens its own extra admin session.
                                                                           list.AddRange(SelectRoles(ctx, selectorStr).Select(role => new AccessControlEntry(role.Name, ops(role))));
                                                                       }
                                                                       else
                                                                           list.AddRange(acl2);
                                                                   }
                                                                   return list.ToArray();
                                                               });
            await ctx.WriteJson(new { acl = acl });
        }

        /// <summary>
        /// Merges the sent entries into each listed document's ACL instead of replacing it; shared
        /// by the collection and document permission routes.
        /// </summary>
        public static async Task UpdateAcl(IOwinContext ctx, string collectionName)
        {
            var ids = GetIds(ctx);
            if (ids.Length == 0)
            {
                ctx.Response.StatusCode = 400;
                await ctx.WriteJson("Id must be specified");
                return;
            }

            var acl = new AccessControlEntry[0];
            string errorMessage = null;
            try
            {
                acl = await ReadAcl(ctx);
                if (acl.Any(x => x.Role == "Administrator"))
                {
                    throw new AccessDeniedException("Administrator permissions can not be changed.");
                }
            }
            catch (FormatException ex)
            {
                ctx.Response.StatusCode = 400;
                errorMessage = ex.Message;
            }
            if (!string.IsNullOrEmpty(errorMessage))
            {
                await ctx.WriteJson(new { message = errorMessage });
                return;
            }

            ctx.OpenDocumentSession(session =>
                                    {
                                        // The set ignores case. Existing [Editors: Read, Viewers:
                                        // Read] merged with sent [editors: Write] gives [Viewers:
                                        // Read, editors: Write], because the old Editors entry is
                                        // dropped and the sent one is appended.
                                        var roles = new HashSet<string>(acl.Select(e => e.Role), StringComparer.InvariantCultureIgnoreCase);
                                        foreach (var id in ids)
                                        {
                                            var existingAcl = session.RetrieveAcl(collectionName, id).ToArray();
                                            var aclToSave = existingAcl
                                                            .Where(e => !roles.Contains(e.Role))
                                                            .Concat(acl)
                                                            .ToArray();
                                            // Each id is read and rewritten in turn within the
                                            // same session.
                                            session.ReplaceAcl(collectionName, id, aclToSave);
                                        }
                                    });
            ctx.Response.StatusCode = 204;
        }

        /// <summary>
        /// Opens a separate session as Users.LocalAdmin so every role can be read whatever the
        /// caller's own rights. It compiles the selector with RoleFilter and tests each role
        /// against a UserInfo built from the current user and the full role list.
        /// </summary>
        private static IEnumerable<Role> SelectRoles(IOwinContext ctx, string selector)
        {
            using (var session = ctx.GetDocumentStore().OpenSession<IDocumentSession>(Users.LocalAdmin))
            {
                // The roles are materialised with ToArray, so the lazy Where returned below does
                // not touch the session after it is disposed.
                var roles = session.GetCollection<Role>().AsEnumerable().ToArray();
                var filter = RoleFilter.Compile(selector);
                var user = ctx.GetCurrentUser();
                var userInfo = UserInfo.Create(user, roles);
                return roles.Where(role => filter(userInfo, role));
            }
        }

        /// <summary>
        /// Adds documents to the route's collection. A JObject adds one document and a JArray adds
        /// one document per element. Any other JSON shape throws InvalidOperationException inside
        /// the session.
        /// </summary>
        private static object CreateDocument(IOwinContext ctx, JToken input, IEnumerable<Stream> contents = null)
        {
            var collectionName = ctx.GetRouteValue("collection");
            contents = contents ?? Enumerable.Empty<Stream>();
            // The generic argument is object because the lambda returns either a single id or an
            // array of ids.
            return ctx.OpenDocumentSession<object>(session =>
                                           {
                                               var collection = session.GetCollection(collectionName);
                                               var singleValue = input as JObject;
                                               if (singleValue != null)
                                               {
                                                   // Only the first content stream is used for a single
                                                   // document; when there is none, IfNotNull skips the
                                                   // copy.
                                                   var id = collection.Add(singleValue, stream => contents.FirstOrDefault().IfNotNull(c => c.CopyTo(stream)));
                                                   return id;
                                               }
                                               var multiValue = input as JArray;
                                               if (multiValue != null)
                                               {
                                                   var contentArray = contents.ToArray();
                                                   // OfType runs before the indexed Select, so
                                                   // non-object elements are skipped and do not take up
                                                   // a stream. For example, [objA, 5, objB] with
                                                   // streams [s0, s1] pairs objA with s0 and objB with
                                                   // s1.
                                                   var ids = multiValue.OfType<JObject>()
                                                                       .Select((item, index) => new {item, contentStream = contentArray.ElementAtOrDefault(index)})
                                                                       .Select(c => new
                                                                                    {
                                                                                        id = collection.Add(c.item, stream => c.contentStream.IfNotNull(s => s.CopyTo(stream)))
                                                                                    })
                                                                       .Select(c => c.id)
                                                                       .ToArray();
                                                   return ids;
                                               }
                                               throw new InvalidOperationException("Invalid JSON input.");
                                           });
        }

        /// <summary>
        /// Route handler that streams content with no processing callback and no naming callback,
        /// so the file name comes only from the query string.
        /// </summary>
        private static async Task ReadDocumentContent(IOwinContext ctx)
        {
            var collectionName = ctx.GetRouteValue("collection");
            var idrev = ctx.GetRouteValue("id");
            ReadDocumentContentImpl(ctx, collectionName, idrev, null, null);
        }

        /// <summary>
        /// Public extension that other callers can use with their own processContentStream, which
        /// transforms the decompressed content, and getName, which derives a download file name
        /// from the document type and JSON.
        /// </summary>
        public static void ReadDocumentContentImpl(this IOwinContext ctx, string collectionName, string idrev, Func<IDocumentSession, IDocumentEnvelope<JObject>, Stream, Stream> processContentStream, Func<Type, JObject, string> getName)
        {
            ctx.OpenDocumentSession<object>(session =>
                                    {
                                        var collection = session.GetCollection(collectionName);
                                        var type = session.GetDocumentType(collection.Name);
                                        // idrev can name a revision; ParseVersion splits it into
                                        // the document id and a version that is passed to Get.
                                        var v = idrev.ParseVersion();
                                        IDocumentEnvelope<JObject> doc = collection.Get(v.DocumentId, v.Version);
                                        if (doc == null)
                                            throw new DocumentNotFoundException(collectionName, v.DocumentId);
                                        var json = doc.Value;
                                        // The MIME type is taken from the document's ContentType
                                        // field, then from MimeType, and falls back to
                                        // application/xml when both are empty.
                                        var mimeType = json.Value<string>("ContentType") ?? json.Value<string>("MimeType");
                                        if (string.IsNullOrEmpty(mimeType))
                                            mimeType = "application/xml";
                                        // reading stream content
                                        using (var stream = new PeekableStream(collection.OpenContentRead(doc)))
                                        {
                                            // If there's gzip header in input stream, 
                                            // then client can handle gzip encoded data.
                                            Stream ret = stream;
                                            Action<string, string> headerSet = (k, v1) => ctx.Response.Headers.Set(k, v1);
                                            // zip and save are boolean query flags that default to
                                            // false.
                                            bool zip = ctx.Request.Query.Get("zip", false);
                                            bool save = ctx.Request.Query.Get("save", false);
                                            // A filename in the query always wins. getName only
                                            // fills filename1, which is also used as the entry
                                            // name inside a zip. For example, getName returning
                                            // "report.xml" with save and zip gives the header name
                                            // "report.zip" and the entry "report.xml".
                                            var filename1 = getName != null ?
                                                                getName(type, json) :
                                                                ctx.Request.Query.Get("filename", "file");
                                            var filename = ctx.Request.Query.Get("filename", filename1);
                                            // True when the stored content already starts with a
                                            // gzip header, so it can be sent as-is with gzip
                                            // encoding.
                                            var canHandleGzip = GzipTools.HasGZipHeader(stream);
                                            // Gzip is used only when not saving and either the
                                            // content is longer than 1,024,000 bytes or the
                                            // document type carries DownloadAsGzipAttribute, with
                                            // inherited attributes included. A 2,000,000-byte
                                            // stream is therefore gzipped.
                                            var useGzip = !save && (ret.Length > 1024000 || type.HasAttribute<DownloadAsGzipAttribute>(true));
                                            if (processContentStream != null)
                                            {
                                                // Processors receive decompressed data, so stored
                                                // gzip is unpacked first and the flag is cleared. If
                                                // useGzip holds, the processed output is then
                                                // compressed again below.
                                                if (canHandleGzip)
                                                {
                                                    ret = ret.UnGZip();
                                                    canHandleGzip = false;
                                                }
                                                ret = processContentStream(session, doc, ret);
                                            }
                                            // Compressed or zipped output is labelled as a generic
                                            // binary type instead of the document's own MIME type.
                                            if (zip || useGzip)
                                                mimeType = "application/octet-stream";
                                            if (save)
                                            {
                                                // If the client wants to save document with filename then 
                                                // zip-compression implies that we use ms-zip container to demangle gzip client capability.
                                                // Otherwise, when the client decides to save a file then output containe
                                                // must be clear of any encoding except for enforced zip container.
                                                if (canHandleGzip)
                                                {
                                                    // A saved file is sent without gzip content
                                                    // encoding, so stored gzip data is decompressed
                                                    // before it is written out or zipped.
                                                    ret = ret.UnGZip();
                                                    canHandleGzip = false;
                                                }
                                                if (zip)
                                                    filename = Path.ChangeExtension(filename, "zip");
                                                headerSet("Pragma", "public");
                                                headerSet("Expires", "0");
                                                headerSet("Cache-Control", "must-renvozoate, post-check=0, pre-check=0");
                                                headerSet("Cache-Control", "public");
                                                headerSet("Content-Description", "File Transfer");
                                                // The plain filename replaces characters outside 32
                                                // to 127 with '_', and filename* carries the UTF-8
                                                // percent-encoded name. For example, "résumé.pdf"
                                                // gives "r_sum_.pdf" and "r%C3%A9sum%C3%A9.pdf".
                                                headerSet("Content-Disposition", string.Format("attachment; filename=\"{0}\"; filename*=UTF-8''{1}",
                                                                                                new string(filename.Select(c => c >= ' ' && c <= 127 ? c : '_').ToArray()),
                                                                                                Uri.EscapeDataString(filename)));
                                                headerSet("Content-Transfer-Encoding", "binary");
                                            }
                                            else if (useGzip)
                                                // omit Content-Encoding setting if gzip is removed by ZIP container removal.
                                                headerSet("Content-Encoding", "gzip");

                                            ctx.Response.ContentType = mimeType;

                                            // When save and zip are both set, the content is
                                            // wrapped in a zip. When gzip is wanted and the data
                                            // is not already gzipped, it is compressed. Otherwise
                                            // the bytes are copied unchanged, which includes
                                            // already-gzipped data sent with the gzip header.
                                            if (save && zip)
                                            {
                                                ZipTools.Zip(ret, filename1, ctx.Response.Body);
                                            }
                                            else if (useGzip && !canHandleGzip)
                                            {
                                                GzipTools.GZip(ret, ctx.Response.Body);
                                            }
                                            else
                                            {
                                                ret.CopyTo(ctx.Response.Body);
                                            }
                                        }
                                        // The session callback must return a value, so null is
                                        // returned once the response body has been written.
                                        return null;
                                    });
        }

        /// <summary>
        /// Replaces only a document's binary content. The latest JSON value is written back
        /// unchanged together with the request body, and the comment query value is stored with the
        /// update.
        /// </summary>
        private static async Task UpdateDocumentContent(IOwinContext ctx, Predicate<string> newVersion)
        {
            var collectionName = ctx.GetRouteValue("collection");
            var comment = ctx.Request.Query.Get("comment", "");

            ctx.OpenDocumentSession(session =>
                                    {
                                        // lastVersion: true is passed to ParseVersion, so the id
                                        // route value is resolved with that option before the
                                        // document is fetched.
                                        var doc = session.GetDocument(ctx, lastVersion: true);

                                        // newVersion(collectionName) decides whether this write
                                        // creates a new version or overwrites the current one.
                                        session.GetCollection(collectionName).Update(doc.Id, doc.Value, stream => ctx.Request.Body.CopyTo(stream), comment, newVersion(collectionName));
                                    });
            ctx.Response.StatusCode = 204;
        }

        /// <summary>
        /// Reads the new JSON either from the first part of a multipart/related body or from a
        /// plain JSON body. A second multipart part becomes the new content, and any further parts
        /// are ignored.
        /// </summary>
        private static async Task UpdateDocument(IOwinContext ctx, Predicate<string> newVersion, bool isPatch)
        {
            Stream dataStream = null;
            JObject json;
            MediaTypeHeaderValue contentType;
            if (MediaTypeHeaderValue.TryParse(ctx.Request.ContentType, out contentType) && contentType.MediaType == "multipart/related")
            {
                var multipart = await new StreamContent(ctx.Request.Body) { Headers = { ContentType = contentType } }.ReadAsMultipartAsync(new MultipartRelatedStreamProvider());
                if (multipart.Contents.Count == 0)
                    throw new InvalidOperationException("No parts in multipart request");
                json = JObject.Parse(await multipart.Contents[0].ReadAsStringAsync());
                // With only one part, dataStream stays null and the stored content is left alone
                // by the update.
                dataStream = multipart.Contents.Count > 1 ? await multipart.Contents[1].ReadAsStreamAsync() : null;
            }
            else
            {
                json = ctx.ReadJObject();
            }

            UpdateDocument(ctx, json, dataStream, newVersion, isPatch);
            // Answers 204 with no body once the synchronous update has finished.
            ctx.Response.StatusCode = 204;
        }

        /// <summary>
        /// Does the update inside a session. For PATCH, the sent JSON is applied to the latest
        /// stored value before it is saved, so the saved value is the merged result.
        /// </summary>
        private static void UpdateDocument(IOwinContext ctx, JObject json, Stream content, Predicate<string> newVersion, bool isPatch)
        {
            ctx.OpenDocumentSession(session =>
                                    {
                                        var collectionName = ctx.GetRouteValue("collection");
                                        var collection = session.GetCollection(collectionName);
                                        var id = ctx.GetRouteValue("id");
                                        if (isPatch)
                                        {
                                            var existing = session.GetDocument(ctx, lastVersion: true).Value;
                                            json = PatchImpl.ApplyPatch(existing, json);
                                        }
                                        // A missing comment query value becomes an empty string.
                                        var comment = ctx.Request.Query["comment"] ?? string.Empty;
                                        if (content == null)
                                             collection.Update(id, json, comment, newVersion(collectionName));
                                        else
                                             collection.Update(id, json, stream => content.CopyTo(stream), comment, newVersion(collectionName));
                                    });
        }

        /// <summary>
        /// Deletes one or more documents. For example, ids "a,b,c" where only two exist make Remove
        /// return 2, which differs from 3, so DocumentNotFoundException is thrown.
        /// </summary>
        private static async Task DeleteDocument(IOwinContext ctx)
        {
            var collectionName = ctx.GetRouteValue("collection");
            var ids = GetIds(ctx);
            if (ids.Length == 0)
            {
                ctx.Response.StatusCode = 400;
                await ctx.WriteJson(new { message= "Id must be specified"});
                return;
            }
            ctx.OpenDocumentSession(session =>
                                    {
                                        if (session.GetCollection(collectionName).Remove(ids) != ids.Length)
                                            throw new DocumentNotFoundException("Some of specified ids was not found");
                                    });
            ctx.Response.StatusCode = 204;
        }

        /// <summary>
        /// Fetches the document named by the route's collection and id. It throws
        /// DocumentNotFoundException instead of returning null, so callers can use .Value directly.
        /// </summary>
        private static IDocumentEnvelope<JObject> GetDocument(this IDocumentSession session, IOwinContext ctx, bool lastVersion = false)
        {
            var collectionName = ctx.GetRouteValue("collection");
            var id = ctx.GetRouteValue("id").ParseVersion(lastVersion: lastVersion);
            var collection = session.GetCollection(collectionName);
            IDocumentEnvelope<JObject> doc = collection.Get(id.DocumentId, id.Version);
            if (doc == null)
                throw new DocumentNotFoundException(collectionName, id.DocumentId);
            return doc;
        }

        /// <summary>
        /// Looks for ids first in the id route value, then in the id query value, and finally in
        /// the "id" property of a JSON body. The body is only read when both of the other sources
        /// are missing or empty.
        /// </summary>
        private static DocumentId[] GetIds(IOwinContext ctx)
        {
            var ids = ctx.GetRouteValue("id") ?? ctx.Request.Query.Get("id", string.Empty);
            if (ids == string.Empty)
                ids = ctx.ReadJObject().Value<string>("id") ?? string.Empty;
            // Splits on commas, trims each piece and drops empty ones, so " a, ,b" gives [a, b];
            // an empty result makes callers answer 400.
            return ids.Split(',')
                      .Select(s => new { s, id = s.Trim() })
                      .Where(c => c.id.Length > 0)
                      .Select(c => (DocumentId) c.id)
                      .ToArray();
        }
    }
}
