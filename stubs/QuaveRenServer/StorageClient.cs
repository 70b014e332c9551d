// Stand-in for the storage's REST client (TeslaDb.Client, QuaveRen.Server.Storage.RestStorageClient),
// which the report server's parts use to read the storage server's documents over HTTP: here it
// calls the documents API of this server, at the address the host sets (RestStorageClient.Address).
using System;
using System.IO;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using QuaveRen.Server.Auditing;
using QuaveRen.Server.Documents;
using TeslaDb.Common;

namespace QuaveRen.Server.Storage
{
    public sealed class RestStorageClient : IDisposable
    {
        /// <summary>The storage server's address (this server's, set by the host).</summary>
        public static Uri Address { get; set; }

        readonly HttpClient _client;
        readonly AuditRequestSource _source;

        public RestStorageClient(string authToken, AuditRequestSource source)
        {
            _client = TeslaDb.Client.DocumentSession.CreateClient(authToken);
            _source = source;
        }

        /// <summary>The content of the document (of a version), read as the token's user.</summary>
        public Stream Download<T>(DocumentId id, int? version) where T : Document
        {
            var idrev = version.HasValue ? id + ";" + version.Value : (string)id;
            var response = _client.GetAsync("api/" + Conventions.GetCollectionName<T>() + "/" + Uri.EscapeDataString(idrev) + "/content?AuditSource=" + _source).Result;
            response.EnsureSuccessStatusCode();
            return new MemoryStream(response.Content.ReadAsByteArrayAsync().Result);
        }

        public void Dispose() => _client.Dispose();
    }

    public static class ClientSessionExtensions
    {
        /// <summary>The id of the storage's default theme.</summary>
        public static DocumentId GetDefaultTheme(this TeslaDb.Client.ClientSession session) =>
            (string)JObject.Parse(session.Get("api/themes/default"))["_id"];
    }
}

namespace TeslaDb.Client
{
    public static class RestErrorHandler
    {
        /// <summary>Turns a failed answer into an exception.</summary>
        public static void ErrorCodeHandle(HttpResponseMessage response) => response.EnsureSuccessStatusCode();
    }

    /// <summary>A session on the storage server as the token's user.</summary>
    public sealed class ClientSession : IDisposable
    {
        readonly HttpClient _client;
        readonly Action<HttpResponseMessage> _onResponse;

        internal ClientSession(HttpClient client, Action<HttpResponseMessage> onResponse)
        {
            _client = client;
            _onResponse = onResponse;
        }

        /// <summary>The text the storage answers at the path.</summary>
        public string Get(string path)
        {
            var response = _client.GetAsync(path).Result;
            _onResponse(response);
            return response.Content.ReadAsStringAsync().Result;
        }

        public void Dispose() => _client.Dispose();
    }

    public static class DocumentSession
    {
        /// <summary>A session on the storage (database) as the token's user.</summary>
        public static ClientSession Open(Action<HttpResponseMessage> errorHandler, string authToken, string database, object options) =>
            new ClientSession(CreateClient(authToken), errorHandler);

        internal static HttpClient CreateClient(string authToken)
        {
            var address = QuaveRen.Server.Storage.RestStorageClient.Address ?? throw new InvalidOperationException("The storage address is not set.");
            var client = new HttpClient { BaseAddress = address };
            client.DefaultRequestHeaders.Add("Cookie", "AdminSiteAuthToken=" + authToken);
            return client;
        }
    }
}
