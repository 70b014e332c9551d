/*
 * Serves the api/datasources endpoints on top of a document collection of DataSource entries. Each
 * handler opens a document session through the OWIN context and does its work inside the callback.
 * When the request's auth token is an agent token, the decrypted values of a data source are laid
 * over its stored JSON; other callers get the stored form. The list endpoint strips
 * ConnectionProperties from every entry. PatchDocument applies the base patch first and then keeps
 * the name inside the serialized content in step with the envelope's name.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using QuaveRen.Server.Documents;
using QuaveRen.Server.RestApi.DataContracts;
using QuaveRen.Server.RestApi.Json;
using QuaveRen.Server.Security;
using QuaveRen.Server.Serialization;
using QuaveRen.Server.Storage;
using Microsoft.Owin;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Owin.Routing;
using TeslaDb.Common;
using TeslaDb.Impl;
using TeslaDb.Server;

namespace QuaveRen.Server.RestApi.Handlers
{
    [RoutePrefix("api/datasources")]
    internal class DataSourcesApi : BaseCollectionApi<DataSource>
    {
        public DataSourcesApi(IOwinContext owinContext) : base(owinContext, false)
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
            // The count comes from the SharedDataSources collection, not from a Find over the
            // typed collection.
            return new CountResponse
            {
                Count = OwinContext.OpenDocumentSession(session => ArsDocumentCollections.SharedDataSources(session).Count)
            };
        }

        [Route("/permissions")]
        public async Task GetPermission()
        {
            // The access list is looked up by the collection name that TeslaDb derives from the
            // DataSource type.
            await OwinContext.GetAcl(TeslaDb.Common.Conventions.GetCollectionName<DataSource>());
        }

        [Route("/")]
        public JObject[] GetDataSources([FromUri("selector")] string selectorString)
        {
            // A null or empty selector becomes an empty JObject. Text that is not valid JSON makes
            // JObject.Parse throw a JsonReaderException before any session opens.
            JObject selector = string.IsNullOrEmpty(selectorString) ? new JObject() : JObject.Parse(selectorString);
            return OwinContext.OpenDocumentSession(session =>
            {
                // Null documents from Find are dropped so the later conversions never receive
                // null.
                var dataSources = session.GetCollection<DataSource>().Find(selector).Where(doc => doc != null);
                
                // Expose the field designated to store encrypted secret
                if (!AgentAuthorization.IsAgentToken(base.AuthToken))
                    return dataSources.Select(e => e.ToJObject()).ToArray();

                // WARN: if provider is invalid, decryption is not possible and may fail
                return dataSources.Select(e => FormatDecryptedDataSource(e)).ToArray();
            });
        }
        
        [Route("/list")]
        public object[] GetDataSourcesList()
        {
            var response = OwinContext.OpenDocumentSession(session =>
            {
                // Find without a selector returns the whole collection.
                var dataSources = session.GetCollection<DataSource>().Find().Where(doc => doc != null);

                // ConnectionProperties are stripped for every caller, agent token or not.
                JObject[] jobjects = dataSources.Select(e => RemoveConnectionProperties(e)).ToArray();

                return jobjects;
            });

            return response;
        }

        [Route("/{id}")]
        public JObject GetDataSource(string id)
        {
            return OwinContext.OpenDocumentSession(session =>
            {
                // A missing id returns null here, which is turned into a not-found error that
                // carries the collection's name.
                var envelope = ArsDocumentCollections.SharedDataSources(session).Get(id);
                if (envelope == null)
                    throw new DocumentNotFoundException(ArsDocumentCollections.SharedDataSources(session).Name, id);

                // WARN: if provider is invalid, decryption is not possible and may fail
                if (!AgentAuthorization.IsAgentToken(base.AuthToken))
                    return envelope.ToJObject();
                return FormatDecryptedDataSource(envelope);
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
        public override void PatchDocument([FromRoute(null)] string id, [FromUri(null)] string comment, System.IO.Stream patchStream)
        {
            // The base patch runs first, so the envelope read below already holds the patched
            // metadata.
            base.PatchDocument(id, comment, patchStream);

            OwinContext.OpenDocumentSession(session =>
            {
                var envelope = ArsDocumentCollections.SharedDataSources(session).Get(id);
                // The stored content is deserialized to compare its own Name with the envelope's.
                var ds = SharedDataSourceSerializer.Deserialize(session.GetContent(envelope));

                // Name should be reflected in the serialized file to avoid its renaming on the ARS database upgrade
                if (string.Equals(ds.Name, envelope.Value.Name))
                    return;

                // The content is rewritten with the envelope's name. The envelope's Value and
                // Comment are passed back unchanged, so only the content changes.
                ds.Name = envelope.Value.Name;
                var data = SharedDataSourceSerializer.Serialize(ds).ToArray();
                ArsDocumentCollections.SharedDataSources(session).Update(envelope.Id, envelope.Value, s => s.Write(data, 0, data.Length), envelope.Comment);
            });
        }

        #region Private members

        private static JObject FormatDecryptedDataSource(IDocumentEnvelope<DataSource> envelope)
        {
            // The envelope JSON is taken first so that fields outside the DataSource value stay in
            // the result.
            var response = envelope.ToJObject();
            var dstmp = envelope.Value.Decrypt();
            // The decrypted copy is serialized and applied as a patch on top of the stored JSON.
            var newResponse = JObject.FromObject(dstmp);
            return response.ApplyPatch(newResponse);
        }
                
        private static JObject RemoveConnectionProperties(IDocumentEnvelope<DataSource> envelope)
        {
            var jObject = envelope.ToJObject();
            // JObject.Remove returns false and does not throw when the property is absent.
            jObject.Remove("ConnectionProperties");
            return jObject;
        }

        #endregion
    }
}
