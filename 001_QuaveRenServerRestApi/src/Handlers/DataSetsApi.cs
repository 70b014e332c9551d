/*
 * Serves the api/datasets routes for DataSet documents: a count, the collection ACL, a listing
 * filtered by a JSON selector, and single documents by id. When the fields or query flags are set,
 * each result is expanded with the Fields and Query sections of the document's stored XML content
 * after conversion to JSON. Asking for the query section requires an admin user. A patch first
 * runs the base collection patch. It then rewrites the Name attribute of the stored DataSet XML so
 * that it matches the patched envelope.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;
using QuaveRen.Server.Documents;
using QuaveRen.Server.Extensions;
using QuaveRen.Server.RestApi.DataContracts;
using QuaveRen.Server.Storage;
using JetBrains.Annotations;
using Microsoft.Owin;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Owin.Routing;
using TeslaDb.Common;
using TeslaDb.Server;

namespace QuaveRen.Server.RestApi.Handlers
{
    [RoutePrefix("api/datasets")]
    internal class DataSetsApi : BaseCollectionApi<DataSet>
    {
        public DataSetsApi(IOwinContext owinContext)
            : base(owinContext, false)
        {
        }

        [ResponseSerializerSettings]
        public static JsonSerializerSettings JsonSettings => BaseJsonSettings;

        [Route("/count"), UsedImplicitly]
        public CountResponse GetCount()
        {
            return new CountResponse
            {
                Count = OwinContext.OpenDocumentSession(session => ArsDocumentCollections.SharedDataSets(session).Count)
            };
        }

        [Route("/permissions"), UsedImplicitly]
        public async Task GetPermission()
        {
            await RestImpl.GetAcl(OwinContext, Conventions.GetCollectionName<DataSet>());
        }

        [Route("/"), UsedImplicitly]
        public JObject[] GetDataSets([FromUri] bool fields, [FromUri] bool query)
        {
            // The admin check runs before any session is opened, so a non-admin asking for queries
            // gets no data at all.
            if (query) EnsureAdminUser();

            var ctx = OwinContext;
            var queryContext = ctx.Request.Query["selector"];

            // An absent or empty selector becomes an empty JObject. Malformed JSON makes
            // JObject.Parse throw JsonReaderException, which ErrorHandler.Handle maps to a 400
            // BadRequest.
            var selector = string.IsNullOrEmpty(queryContext)
                ? new JObject()
                : JObject.Parse(queryContext);

            // ToArray runs inside the session callback, so every FormatDataSet call, which reads
            // content through the session, finishes while the session is open.
            return ctx.OpenDocumentSession(session =>
                session.GetCollection<DataSet>()
                       .Find(selector)
                       .Where(doc => doc != null)
                       .Select(doc => FormatDataSet(session, doc, fields, query))
                       .ToArray());
        }

        [Route("/{id}"), UsedImplicitly]
        public JObject GetDataSetById([NotNull] [FromRoute] string id, [FromUri] bool fields, [FromUri] bool query)
        {
            if (query) EnsureAdminUser();

            return OwinContext.OpenDocumentSession(session =>
            {
                var collection = session.GetCollection<DataSet>();
                var doc = collection.Get(id);
                if (doc == null)
                {
                    // Thrown with both the collection name and the id, so ErrorHandler.Handle
                    // returns a 404 DocumentNotFound with those two values as parameters.
                    throw new DocumentNotFoundException(collection.Name, id);
                }

                return FormatDataSet(session, doc, fields, query);
            });
        }
        
        [Route("/permissions"), UsedImplicitly, HttpPatch]
        public override void PatchPermission()
        {
            base.PatchPermission();
        }

        [Route("/{id}"), UsedImplicitly, HttpPatch]
        public override void PatchDocument([NotNull] [FromRoute] string id, [FromUri] string comment, [NotNull] Stream patchStream)
        {
            // The base patch must run first, because the envelope read below has to carry the
            // patched Name that is copied into the XML.
            base.PatchDocument(id, comment, patchStream);
            OwinContext.OpenDocumentSession(session =>
            {
                var dataSetEnvelope = ArsDocumentCollections.SharedDataSets(session).Get(id);
                using (var xmlReader = XmlReader.Create(session.GetContent(dataSetEnvelope)))
                {
                    var doc = XDocument.Load(xmlReader);

                    if (doc.Root == null)
                    {
                        // Content with no root element is left untouched and no update is written.
                        return;
                    }

                    var xmlns = doc.Root.GetDefaultNamespace();
                    // Element on the document matches only the root, so this finds something only
                    // when the root is DataSet in its own default namespace; any other root ends
                    // the method without an update.
                    var dataSet = doc.Element(xmlns + "DataSet");

                    if (dataSet == null)
                    {
                        return;
                    }

                    var nameXml = dataSet.Attribute("Name");
                    // When the attribute is missing, the content is still saved back unchanged by
                    // the update below.
                    nameXml?.SetValue(dataSetEnvelope.Value.Name);

                    // doc.Save is passed as the content writer, and the existing id and comment
                    // are kept so that only the XML body changes.
                    ArsDocumentCollections.SharedDataSets(session).Update
                        (dataSetEnvelope.Id, dataSetEnvelope.Value, doc.Save, dataSetEnvelope.Comment);
                }
            });
        }
        
        private static JObject FormatDataSet(IDocumentSession session, IDocumentEnvelope<DataSet> doc, bool includeFields, bool includeQuery)
        {
            // Without either flag, only the envelope is returned and the content is never read.
            if (!includeFields && !includeQuery)
            {
                return DocumentEnvelope.ToJObject(doc);
            }
            
            // DTD processing is prohibited while parsing the stored XML. The cast requires the
            // XmlToJson result to be a JObject.
            var content = (JObject)XmlToJson.ToJson(XElement.Load(XmlReader.Create(new StreamReader(new MemoryStream(session.GetContent(doc).ToByteArray())), new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit })));
            return FillDataSet(DocumentEnvelope.ToJObject(doc), content, includeFields, includeQuery);
        }

        private static JObject FillDataSet(JObject dataSet, JObject content, bool includeFields, bool includeQuery)
        {
            if (includeFields)
            {
                // If the content has no Fields or Query key, the indexer returns null, and the key
                // is still added to the result with a null value.
                dataSet["Fields"] = content["Fields"];
            }

            if (includeQuery)
            {
                dataSet["Query"] = content["Query"];
            }

            return dataSet; 
        }
    }
}
