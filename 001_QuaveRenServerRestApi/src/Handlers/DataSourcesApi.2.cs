/*
 * Serves the api/datasources collection of shared data source documents: count, a listing filtered
 * by an optional JSON selector, a list without connection details, a single fetch, and permission
 * and patch routes that defer to BaseCollectionApi. When the caller's auth token is an agent
 * token, the listing and single-fetch routes merge each document's decrypted value over its stored
 * JSON; other callers get the stored JSON as is. After a patch, the stored content is re-read and
 * its name is rewritten to match the envelope's name.
 */
using System;
using System.IO;
using Microsoft.Owin;
using Newtonsoft.Json.Linq;
using Owin.Routing;
using TeslaDb.Common;
using TeslaDb.Server;
using TeslaDb.Linq;
using TeslaDb;
using TeslaDb.Impl;
using System.Threading.Tasks;
using QuaveRen.Server.Security;
using System.Linq;
using Newtonsoft.Json;
using QuaveRen.Server.Serialization;
using QuaveRen.Server.Documents;
using QuaveRen.Server.RestApi.Resources;
using QuaveRen.Server.Storage;
using QuaveRen.Server.RestApi.DataContracts;

namespace QuaveRen.Server.RestApi.Handlers
{
    [RoutePrefix("api/datasources")]
    internal class DataSourcesApi: BaseCollectionApi<DataSource>
    {
        public DataSourcesApi(IOwinContext owinContext)
            : base(owinContext, false)
        {

        }

        [ResponseSerializerSettings]
        public static JsonSerializerSettings JsonSettings
        {
            get { return BaseJsonSettings; }
        }

        [Route("/count")]
        public CountResponse GetCount()
        {
            return new CountResponse
            {
                Count = OwinContext.OpenDocumentSession(session => ArsDocumentCollections.SharedDataSources(session).Count)
            };
        }

        [Route("/permissions")]
        public new async Task GetPermission()
        {
            await base.GetPermission();
        }

        [Route("/")]
        public JObject[] GetDataSources([FromUri("selector")] string selectorString)
        {
            // A null or empty selector becomes an empty JObject; text that is not valid JSON makes
            // JObject.Parse throw.
            var selector = string.IsNullOrEmpty(selectorString) ? new JObject() : JObject.Parse(selectorString);
            var results = OwinContext.OpenDocumentSession(session =>
            {
                var collection = session.GetCollection<DataSource>();
                // Null documents returned by Find are dropped before formatting.
                var items = collection.Find(selector).Where(doc => doc != null);

                if(!AgentAuthorization.IsAgentToken(AuthToken))
                    return items.Select(e => e.ToJObject()).ToArray();

                return items.Select(e => FormatDecryptedDataSource(e))
                    .ToArray();
            });

            return results;
        }

        [Route("/list")]
        public object[] GetDataSourcesList()
        {
            var results = OwinContext.OpenDocumentSession(session =>
            {
                var collection = session.GetCollection<DataSource>();
                // Every caller takes this branch, agent or not, and ConnectionProperties is
                // stripped from each item.
                var items = collection.Find((JObject)null).Where(doc => doc != null);

                return items.Select(e => RemoveConnectionProperties(e)).ToArray();
            });

            return results;
        }

        [Route("/{id}")]
        public JObject GetDataSource(string id)
        {
            return OwinContext.OpenDocumentSession(session =>
            {
                // A missing id throws DocumentNotFoundException carrying the collection name and
                // the id.
                var doc = ArsDocumentCollections.SharedDataSources(session).Get(id);
                if (doc == null)
                {
                    throw new DocumentNotFoundException(ArsDocumentCollections.SharedDataSources(session).Name, id);
                }

                if (!AgentAuthorization.IsAgentToken(AuthToken))
                    return doc.ToJObject();

                return FormatDecryptedDataSource(doc);
            });
        }

        [Route("/permissions")]
        [HttpPatch]
        public override void PatchPermission()
        {
            base.PatchPermission();
        }

        [Route("/{id}")]
        [HttpPatch]
        public override void PatchDocument([FromRoute] string id, [FromUri] string comment, Stream patchStream)
        {
            // The base patch runs first; the rest keeps the serialized content's Name in line with
            // the envelope value's Name. For example, content naming "A" under an envelope value
            // naming "B" is rewritten to "B" and stored again with the same value and comment.
            // Equal names (ordinal, case-sensitive) return early without writing.
            base.PatchDocument(id, comment, patchStream);

            OwinContext.OpenDocumentSession(session =>
            {
                var envelope = ArsDocumentCollections.SharedDataSources(session).Get(id);
                var stream = session.GetContent(envelope);
                var deserializedDS = SharedDataSourceSerializer.Deserialize(stream);

                if(string.Equals(deserializedDS.Name, envelope.Value.Name))
                    return;

                deserializedDS.Name = envelope.Value.Name;

                // The content is serialized into a byte array up front, and the Update callback
                // writes all of it into the new content stream.
                var content = SharedDataSourceSerializer.Serialize(deserializedDS).ToArray();
                ArsDocumentCollections.SharedDataSources(session).Update(envelope.Id, envelope.Value,
                    stm =>
                    {
                        stm.Write(content, 0, content.Length);
                    }, envelope.Comment, false);
            });
        }

        /// <summary>
        /// The decrypted value is turned into JSON and applied as a patch onto the envelope's JSON,
        /// so the response carries the envelope fields together with the decrypted data.
        /// </summary>
        private static JObject FormatDecryptedDataSource(IDocumentEnvelope<DataSource> envelope)
        {
            var jobj = envelope.ToJObject();
            var decryptedDoc = envelope.Value.Decrypt();
            return PatchImpl.ApplyPatch(jobj, JObject.FromObject(decryptedDoc));
        }

        /// <summary>
        /// JObject.Remove simply returns false when the key is absent, so documents without
        /// ConnectionProperties pass through unchanged.
        /// </summary>
        private static JObject RemoveConnectionProperties(IDocumentEnvelope<DataSource> envelope)
        {
            var jobj = envelope.ToJObject();
            jobj.Remove("ConnectionProperties");

            return jobj;
        }
    }
}
