// Stand-in for the report server's document store engine (IDocumentEngine of TeslaDb.Common): a
// plain in-memory store. Writes take effect at once (ApplyChanges has nothing left to do).
// Access: administrators may do everything; other users get the operations that the document's ACL
// grants to their roles, to their own user role and to Everyone. A new document grants all
// operations to its creator's user role. The content of each revision is an attachment, numbered
// across the store; hidden documents are left out of scans.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using TeslaDb.Common;

namespace TeslaDbHost
{
    public sealed class MemoryDocumentEngine : IDocumentEngine
    {
        readonly Dictionary<string, Dictionary<string, StoredDocument>> _collections = new Dictionary<string, Dictionary<string, StoredDocument>>();
        readonly Dictionary<string, Type> _types = new Dictionary<string, Type>();
        readonly Dictionary<int, Revision> _attachments = new Dictionary<int, Revision>();

        public IDocumentSession OpenSession(IUser user) => new Session(this, user);

        public TSession OpenSession<TSession>(IUser user) where TSession : class, IDocumentSession => (TSession)OpenSession(user);

        public IEnumerable<string> GetCollections()
        {
            lock (this)
                return _collections.Keys.ToArray();
        }

        Dictionary<string, StoredDocument> Documents(string collection)
        {
            Dictionary<string, StoredDocument> documents;
            if (!_collections.TryGetValue(collection, out documents))
                _collections[collection] = documents = new Dictionary<string, StoredDocument>();
            return documents;
        }

        Revision Attach(Revision revision)
        {
            revision.Attachment = _attachments.Count + 1;
            _attachments[revision.Attachment] = revision;
            return revision;
        }

        sealed class StoredDocument
        {
            public readonly List<Revision> Revisions = new List<Revision>();
            public List<AccessControlEntry> Acl = new List<AccessControlEntry>();
            public DocumentStatus Status;
        }

        sealed class Revision
        {
            public int Version, Attachment;
            public JObject Json;
            public byte[] Content = new byte[0];
            public DateTime Created, Modified;
            public string CreatedBy, ModifiedBy, Comment;

            public Revision Next(int version) => new Revision { Version = version, Json = Json, Content = Content, Created = Created, CreatedBy = CreatedBy };
        }

        sealed class Envelope<T> : IDocumentEnvelope<T>
        {
            public DocumentId Id { get; set; }
            public int Version { get; set; }
            public DateTime Created { get; set; }
            public string CreatedBy { get; set; }
            public DateTime Modified { get; set; }
            public string ModifiedBy { get; set; }
            public string Comment { get; set; }
            public Operations EffectiveOps { get; set; }
            public int[] Attachments { get; set; }
            public T Value { get; set; }
        }

        sealed class Session : IDocumentSession
        {
            readonly MemoryDocumentEngine _engine;
            readonly IUser _user;

            public Session(MemoryDocumentEngine engine, IUser user)
            {
                _engine = engine;
                _user = user;
            }

            public IDocumentCollection<T> GetCollection<T>()
            {
                var name = Conventions.GetCollectionName<T>();
                lock (_engine)
                    _engine._types[name] = typeof(T);
                return new Collection<T>(_engine, _user, name);
            }

            public IDocumentCollection<JObject> GetCollection(string name) => new Collection<JObject>(_engine, _user, name);

            public Type GetDocumentType(string collectionName)
            {
                lock (_engine)
                    return _engine._types.TryGetValue(collectionName, out var type) ? type : typeof(JObject);
            }

            public IEnumerable<string> GetCollections() => _engine.GetCollections();

            public void ApplyChanges() { }

            public IUser GetCurrentUser() => _user;

            public IDocumentSession Impersonate(IUser user) => new Session(_engine, user);

            public Stream OpenAttachmentRead(int attachmentId)
            {
                lock (_engine)
                    return new MemoryStream(_engine._attachments[attachmentId].Content, false);
            }

            public void Dispose() { }
        }

        sealed class Collection<T> : IDocumentCollection<T>
        {
            readonly MemoryDocumentEngine _engine;
            readonly IUser _user;

            public Collection(MemoryDocumentEngine engine, IUser user, string name)
            {
                _engine = engine;
                _user = user;
                Name = name;
            }

            public string Name { get; }

            public int Count => Scan().Count();

            public T this[string key]
            {
                get
                {
                    var doc = Get(key);
                    return doc != null ? doc.Value : default(T);
                }
            }

            Operations Ops(StoredDocument doc)
            {
                if (_user.IsAdmin())
                    return Operations.All;
                var roles = new HashSet<string>(_user.Roles ?? Enumerable.Empty<string>(), StringComparer.OrdinalIgnoreCase) { _user.UserRole() };
                if (!_user.IsAnonymous())
                    roles.Add("Everyone");
                return doc.Acl.Where(e => roles.Contains(e.Role)).Aggregate(Operations.None, (ops, e) => ops | e.Operations);
            }

            StoredDocument Find(DocumentId id, Operations needed)
            {
                StoredDocument doc;
                if (id == DocumentId.Null || !_engine.Documents(Name).TryGetValue(id, out doc))
                    throw new DocumentNotFoundException(Name, id);
                if ((Ops(doc) & needed) != needed)
                    throw new AccessDeniedException(id);
                return doc;
            }

            IDocumentEnvelope<T> Wrap(string key, StoredDocument doc, Revision revision) => new Envelope<T>
            {
                Id = key,
                Version = revision.Version,
                Created = revision.Created,
                CreatedBy = revision.CreatedBy,
                Modified = revision.Modified,
                ModifiedBy = revision.ModifiedBy,
                Comment = revision.Comment,
                EffectiveOps = Ops(doc),
                Attachments = new[] { revision.Attachment },
                Value = typeof(T) == typeof(JObject) ? (T)(object)revision.Json.DeepClone() : revision.Json.ToObject<T>()
            };

            public IDocumentEnvelope<T> Get(DocumentId id, int? version = null)
            {
                lock (_engine)
                {
                    if (id == DocumentId.Null || !_engine.Documents(Name).ContainsKey(id))
                        return null;
                    var doc = Find(id, Operations.Read);
                    var revision = version == null ? doc.Revisions.Last() : doc.Revisions.FirstOrDefault(r => r.Version == version);
                    return revision == null ? null : Wrap(id, doc, revision);
                }
            }

            public IDocumentEnvelope<T>[] Find(JObject selector)
            {
                var properties = selector.Properties().ToArray();
                return Scan().Where(e =>
                {
                    var json = JObject.FromObject(e.Value);
                    return properties.All(p => JToken.DeepEquals(json[p.Name], p.Value));
                }).ToArray();
            }

            public IEnumerable<IDocumentEnvelope<T>> Scan()
            {
                lock (_engine)
                    return _engine.Documents(Name)
                        .Where(d => d.Value.Status != DocumentStatus.Hidden && (Ops(d.Value) & Operations.Read) != 0)
                        .Select(d => Wrap(d.Key, d.Value, d.Value.Revisions.Last()))
                        .ToArray();
            }

            public IEnumerable<IDocumentEnvelope<T>> GetRevisions(DocumentId id)
            {
                lock (_engine)
                {
                    if (id == DocumentId.Null || !_engine.Documents(Name).ContainsKey(id))
                        return new IDocumentEnvelope<T>[0];
                    var doc = Find(id, Operations.Read);
                    return doc.Revisions.Select(r => Wrap(id, doc, r)).ToArray();
                }
            }

            static byte[] Write(Action<Stream> writeContent)
            {
                using (var stream = new MemoryStream())
                {
                    writeContent(stream);
                    return stream.ToArray();
                }
            }

            public DocumentId Add(T document, Action<Stream> writeContent, string comment = "", DocumentStatus status = DocumentStatus.None)
            {
                var now = DateTime.UtcNow;
                var revision = new Revision { Version = 1, Json = JObject.FromObject(document), Created = now, Modified = now, CreatedBy = _user.Name, ModifiedBy = _user.Name, Comment = comment };
                if (writeContent != null)
                    revision.Content = Write(writeContent);
                var doc = new StoredDocument { Status = status };
                doc.Revisions.Add(revision);
                doc.Acl.Add(new AccessControlEntry(_user.UserRole(), Operations.All));
                var key = Guid.NewGuid().ToString("N");
                lock (_engine)
                {
                    _engine.Documents(Name)[key] = doc;
                    _engine.Attach(revision);
                }
                return key;
            }

            public void Update(DocumentId id, T document, Action<Stream> writeContent, string comment, bool newVersion)
            {
                var content = writeContent == null ? null : Write(writeContent);
                lock (_engine)
                {
                    var doc = Find(id, Operations.Write);
                    var revision = doc.Revisions.Last();
                    if (newVersion)
                        doc.Revisions.Add(revision = _engine.Attach(revision.Next(revision.Version + 1)));
                    revision.Json = JObject.FromObject(document);
                    revision.Content = content ?? revision.Content;
                    revision.Modified = DateTime.UtcNow;
                    revision.ModifiedBy = _user.Name;
                    revision.Comment = comment;
                }
            }

            public void Remove(DocumentId id)
            {
                lock (_engine)
                {
                    Find(id, Operations.Delete);
                    _engine.Documents(Name).Remove(id);
                }
            }

            public int Remove(IEnumerable<DocumentId> ids)
            {
                lock (_engine)
                {
                    var found = ids.Where(id => _engine.Documents(Name).ContainsKey(id)).ToArray();
                    foreach (var id in found)
                        Remove(id);
                    return found.Length;
                }
            }

            public Stream OpenContentRead(IDocumentEnvelope<T> document)
            {
                lock (_engine)
                {
                    var doc = Find(document.Id, Operations.Read);
                    return new MemoryStream(doc.Revisions.First(r => r.Version == document.Version).Content, false);
                }
            }

            public void ChangeStatus(DocumentId id, DocumentStatus status)
            {
                lock (_engine)
                    Find(id, Operations.Write).Status = status;
            }

            public IEnumerable<AccessControlEntry> RetrieveAcl(DocumentId id)
            {
                lock (_engine)
                    return Find(id, Operations.Read).Acl.ToArray();
            }

            public void ReplaceAcl(DocumentId id, IEnumerable<AccessControlEntry> acl)
            {
                lock (_engine)
                    Find(id, Operations.Write).Acl = acl.ToList();
            }

            public IEnumerator<T> GetEnumerator() => Scan().Select(e => e.Value).GetEnumerator();

            IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        }
    }
}
