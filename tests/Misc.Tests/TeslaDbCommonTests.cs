using System;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TeslaDb.Common;
using TeslaDbHost;
using Xunit;

public class TeslaDbCommonTests
{
    [DocumentCollection("memos")]
    public class Note
    {
        public string Title { get; set; }
    }

    sealed class User : IUser
    {
        public string Key => Name;
        public string Name { get; set; }
        public string Email => null;
        public System.Collections.Generic.IEnumerable<string> Roles { get; set; }
    }

    [Fact]
    public void TypedDocumentsAreInsertedLoadedUpdatedAndDeletedInTheirCollection()
    {
        var store = new MemoryDocumentEngine();
        using (var session = store.OpenSession(Users.LocalAdmin))
        {
            var id = session.Insert(new Note { Title = "draft" });
            session.Update(id, new Note { Title = "final" }, s => s.Write(new byte[] { 1, 2 }, 0, 2));

            Assert.Equal("final", session.Load<Note>(id).Title);
            Assert.Equal(new byte[] { 1, 2 }, new BinaryReader(session.GetContent(session.Get<Note>(id))).ReadBytes(10));
            Assert.Single(session.GetCollection("memos").Scan());

            session.Delete<Note>(id);
            Assert.Null(session.Load<Note>(id));
        }
    }

    [Fact]
    public void ShareGrantsReadOnceAndKeepsOperations_UnshareDropsEveryoneOnly()
    {
        var store = new MemoryDocumentEngine();
        using (var session = store.OpenSession(Users.LocalAdmin))
        {
            var id = session.Insert(new Note());
            session.ReplaceAcl<Note>(id, new[] { new AccessControlEntry("Writers", Operations.Write) });

            session.Share<Note>(id, "Editors", "editors", "writers");
            session.Share<Note>(id);
            Assert.Equal(new[] { "writers:Read, Write", "Editors:Read", "Everyone:Read" }, session.RetrieveAcl<Note>(id).Select(a => a.ToString()));

            session.Unshare<Note>(id);
            Assert.Equal(new[] { "writers:Read, Write", "Editors:Read" }, session.RetrieveAcl("memos", id).Select(a => a.ToString()));
        }
    }

    [Fact]
    public void AclEntriesMergeByRoleIgnoringCaseAndReadNamesNumbersOrNothing()
    {
        var merged = AccessControlEntry.Merge(new[]
        {
            AccessControlEntry.FromJson(JObject.Parse("{'Role':'Editors','Operations':'Read, Create'}")),
            AccessControlEntry.FromJson(JObject.Parse("{'Role':'editors','Operations':2}")),
            AccessControlEntry.FromJson(JObject.Parse("{'Role':'Guests'}")),
        });

        Assert.Equal(new[] { "Editors:Read, Write, Create", "Guests:None" }, merged.Select(e => e.ToString()));
        Assert.Equal("{\"Role\":\"Guests\"}", JsonConvert.SerializeObject(merged[1]));
    }

    [Fact]
    public void DocumentIdsConvertWithNullForEmptyAndRejectOtherJsonTokens()
    {
        Assert.Equal("{\"Id\":\"k1\"}", JsonConvert.SerializeObject(new { Id = (DocumentId)"k1" }));
        Assert.Equal(DocumentId.Null, JsonConvert.DeserializeObject<DocumentId>("\"\""));
        Assert.Null((string)(DocumentId)"");
        Assert.NotEqual(DocumentId.Null, new DocumentId(""));
        Assert.Throws<JsonSerializationException>(() => JsonConvert.DeserializeObject<DocumentId>("5"));
    }

    [Fact]
    public void EnvelopeFlattensToJsonWithIdVersionMetadataAndPermissions()
    {
        var store = new MemoryDocumentEngine();
        using (var session = store.OpenSession(Users.LocalAdmin))
        {
            var id = session.Insert(new Note { Title = "t" }, "first");
            var json = session.Get<Note>(id).ToJObject();

            Assert.Equal("t", (string)json["Title"]);
            Assert.Equal((string)id, (string)json["_id"]);
            Assert.Equal(1, (int)json["_version"]);
            Assert.Equal("first", (string)json["$metadata"]["Comment"]);
            Assert.Equal("All", (string)json["$effectivePermissions"]);
        }
    }

    [Fact]
    public void UserRolesAddEveryoneExceptForAnonymousAndDropUnknownRoles()
    {
        var store = new MemoryDocumentEngine();
        using (var session = store.OpenSession(Users.LocalAdmin))
            foreach (var name in new[] { "Everyone", "Editors", "Anonymous", "Others" })
                session.Insert(new Role { Name = name });

        var editor = new User { Name = "ann", Roles = new[] { "editors", "Missing" } };
        Assert.Equal(new[] { "Editors", "Everyone" }, store.GetUserRoles(editor).Select(r => r.Name).OrderBy(n => n));
        Assert.Equal(new[] { "Anonymous" }, store.GetUserRoles(Users.Anonymous).Select(r => r.Name));
        Assert.True(new User { Roles = new[] { "administrator" } }.IsAdmin());
        Assert.Equal(Role.UserRolePrefix + "ann", editor.UserRole());
    }

    [Fact]
    public void AclEntryWithNullOperationsReadsAsNone()
    {
        Assert.Equal("Guests:None", AccessControlEntry.FromJson(JObject.Parse("{'Role':'Guests','Operations':null}")).ToString());
    }
}
