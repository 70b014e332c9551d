using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using Newtonsoft.Json.Linq;
using TeslaDbHost;
using Xunit;

// The documents REST API (UseDocumentsApi) served by the OWIN stand-in's host on 127.0.0.1.
public class TeslaDbServerTests : IDisposable
{
    readonly IDisposable _host;
    readonly HttpClient _client;

    public TeslaDbServerTests()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        var url = "http://127.0.0.1:" + port + "/";
        _host = Program.Start(url, new MemoryDocumentEngine(), new[] { "reports" });
        _client = new HttpClient { BaseAddress = new Uri(url) };
        _client.DefaultRequestHeaders.Add("AuthToken", "$local_admin");
    }

    public void Dispose()
    {
        _client.Dispose();
        _host.Dispose();
    }

    HttpResponseMessage Send(string method, string path, string json = null, string token = null)
    {
        var request = new HttpRequestMessage(new HttpMethod(method), path);
        if (json != null)
            request.Content = new StringContent(json, Encoding.UTF8, "application/json");
        if (token != null)
            request.Headers.Add("AuthToken", token);
        return _client.SendAsync(request).Result;
    }

    static JToken Json(HttpResponseMessage response) => JToken.Parse(response.Content.ReadAsStringAsync().Result);

    string Create(string collection, string json)
    {
        var response = Send("POST", collection, json);
        Assert.Equal(HttpStatusCode.Created, response.StatusCode);
        return (string)Json(response)["result"];
    }

    [Fact]
    public void DocumentsAreCreatedReadUpdatedAsNewVersionsFoundAndDeleted()
    {
        var id = Create("reports", "{'Name':'Sales'}");
        Create("reports", "{'Name':'Stock'}");

        Assert.Equal(HttpStatusCode.NoContent, Send("PUT", "reports/" + id, "{'Name':'Sales 2'}").StatusCode);
        Assert.Equal(HttpStatusCode.NoContent, Send("PATCH", "reports/" + id, "{'Owner':'ann'}").StatusCode);

        var doc = Json(Send("GET", "reports/" + id));
        Assert.Equal("Sales 2", (string)doc["Name"]);
        Assert.Equal("ann", (string)doc["Owner"]);
        Assert.Equal(3, (int)doc["_version"]);
        Assert.Equal("Sales", (string)Json(Send("GET", "reports/" + id + ";1"))["Name"]);
        Assert.Equal(new[] { 1, 2, 3 }, Json(Send("GET", "reports/" + id + "/versions")).Select(v => (int)v["_version"]));
        Assert.Equal(id, (string)Json(Send("GET", "reports?selector=" + Uri.EscapeDataString("{'Owner':'ann'}"))).Single()["_id"]);
        Assert.Equal(new[] { "reports" }, Json(Send("GET", "collections")).Select(c => (string)c));

        Assert.Equal(HttpStatusCode.NoContent, Send("DELETE", "reports?id=" + id).StatusCode);
        Assert.Equal(1, (int)Json(Send("GET", "reports/count"))["count"]);
    }

    [Fact]
    public void ContentIsStoredAndSentAsIsOrZippedForSaving()
    {
        var id = Create("files", "{'ContentType':'text/plain'}");
        var put = new HttpRequestMessage(HttpMethod.Put, "files/" + id + "/content") { Content = new ByteArrayContent(Encoding.UTF8.GetBytes("hello")) };
        Assert.Equal(HttpStatusCode.NoContent, _client.SendAsync(put).Result.StatusCode);

        var plain = Send("GET", "files/" + id + "/content");
        Assert.Equal("text/plain", plain.Content.Headers.ContentType.MediaType);
        Assert.Equal("hello", plain.Content.ReadAsStringAsync().Result);

        var saved = Send("GET", "files/" + id + "/content?save=true&zip=true&filename=notes.txt");
        Assert.Equal("notes.zip", saved.Content.Headers.ContentDisposition.FileName.Trim('"'));
        using (var zip = new ZipArchive(saved.Content.ReadAsStreamAsync().Result))
            Assert.Equal("hello", new StreamReader(zip.GetEntry("notes.txt").Open()).ReadToEnd());
    }

    [Fact]
    public void PermissionsAreReplacedMergedAndShownAsEffectiveOperations()
    {
        var id = Create("reports", "{'Name':'Sales'}");
        var path = "reports/" + id + "/permissions";

        Assert.Equal(HttpStatusCode.NoContent, Send("PUT", path, "[{'Role':'Editors','Operations':'Read'},{'Role':'Guests','Operations':'Read'}]").StatusCode);
        Assert.Equal(HttpStatusCode.NoContent, Send("PATCH", path, "[{'Role':'editors','Operations':'Read, Write'}]").StatusCode);

        var acl = Json(Send("GET", path))["acl"].Select(e => e["Role"] + ":" + e["Operations"]);
        Assert.Equal(new[] { "Guests:Read", "editors:Read, Write" }, acl);
        Assert.Equal("All", (string)Json(Send("GET", "reports/" + id + "/effectivepermissions"))["modes"]);
        Assert.Equal("None", (string)Json(Send("GET", "reports/" + id + "/effectivepermissions", token: "bob"))["modes"]);
    }

    [Fact]
    public void RequestsTheHandlersRefuse()
    {
        var id = Create("files", "{}");

        var versions = Send("GET", "files/" + id + "/versions");
        Assert.Equal(HttpStatusCode.BadRequest, versions.StatusCode);
        Assert.Equal("Versioning for such collection not supported.", (string)Json(versions)["message"]);

        var delete = Send("DELETE", "files");
        Assert.Equal(HttpStatusCode.BadRequest, delete.StatusCode);
        Assert.Equal("Id must be specified", (string)Json(delete)["message"]);

        var admin = Send("PUT", "files/" + id + "/permissions", "[{'Role':'Administrator','Operations':'Read'}]");
        Assert.Contains("Administrator permissions can not be changed.", admin.Content.ReadAsStringAsync().Result);
        Assert.Equal(new[] { "$user:$local_admin" }, Json(Send("GET", "files/" + id + "/permissions"))["acl"].Select(e => (string)e["Role"]));

        Assert.Equal(HttpStatusCode.BadRequest, Send("PUT", "files/" + id + "/permissions", "[{'Role':'Guests','Operations':'Fly'}]").StatusCode);
    }

    [Fact]
    public void AnArrayOfDocumentsCreatesEachOnce()
    {
        var response = Send("POST", "reports", "[{'Name':'Sales'},{'Name':'Stock'}]");
        Assert.Equal(HttpStatusCode.Created, response.StatusCode);
        Assert.Equal(2, Json(response)["result"].Count());
        Assert.Equal(2, (int)Json(Send("GET", "reports/count"))["count"]);
    }
}
