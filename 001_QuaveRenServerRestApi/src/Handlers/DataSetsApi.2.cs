/*
 * Serves shared data set documents under api/datasets on top of BaseCollectionApi. The read routes
 * return envelope metadata as JObjects. On request, they add the Fields and Query sections taken
 * from the XML content, converted to JSON, and asking for Query requires an admin. A document
 * PATCH first runs the base patch. It then reloads the envelope and sets the Name attribute of the
 * DataSet root element in the stored XML to the envelope's Name, saving the content back.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Microsoft.Owin;
using Owin;
using Owin.Routing;

using TeslaDb.Common;
using TeslaDb.Server;

using QuaveRen.Server.RestApi.DataContracts;
using QuaveRen.Server.RestApi.Resources;
using QuaveRen.Server.Documents;
using QuaveRen.Server.Storage;
using QuaveRen.Server.Validation;
using QuaveRen.Server.Users;
using QuaveRen.Server.Extensions;

namespace QuaveRen.Server.RestApi.Handlers
{
    [RoutePrefix("api/datasets")]
    internal class DataSetsApi : BaseCollectionApi<DataSet>
    {
        public DataSetsApi(IOwinContext owinContext) : base(owinContext, false) {}

        
        [ResponseSerializerSettings]
        public static JsonSerializerSettings JsonSettings { get { return BaseJsonSettings; } }

        #region GET Methods
        [Route("/count")]
        public CountResponse GetCount()
        {            
            // The count comes from ArsDocumentCollections.SharedDataSets, while the listing below
            // reads GetCollection<DataSet>.
            var count = OwinContext.OpenDocumentSession(session => ArsDocumentCollections.SharedDataSets(session).Count);
            return new CountResponse() {Count = count};
        }

        [Route("/permissions")]
        public async Task GetPermission()
        {
            await RestImpl.GetAcl(OwinContext, Conventions.GetCollectionName<DataSet>());
        }

        [Route]
        public JObject[] GetDataSets([FromUri] bool fields, [FromUri] bool query)
        {
            // Only query=true needs an admin, and that check runs before any session is opened;
            // fields alone is open to any caller of the route.
            if (query)
            {
                EnsureAdminUser();
            }

            // The optional selector query parameter is parsed as JSON, so invalid JSON throws
            // here; a missing or empty parameter passes an empty object to Find.
            var selectorJson = OwinContext.Request.Query["selector"];
            var selector = string.IsNullOrEmpty(selectorJson)? new JObject() :  JObject.Parse(selectorJson);
            var dataSets = OwinContext.OpenDocumentSession(session =>
            {
                // Null envelopes are dropped before formatting, so every returned entry has
                // metadata.
                return session.GetCollection<DataSet>().Find(selector).Where(doc => doc != null).Select(doc => FormatDataSet(session, doc, fields, query)).ToArray();
            });
            return dataSets;
        }

        [Route("/{id}")]
        public JObject GetDataSetById([FromRoute] string id, [FromUri] bool fields, [FromUri] bool query)
        {
            if (query)
            {
                EnsureAdminUser();
            }

            var result = OwinContext.OpenDocumentSession(session =>
            {
                var collection = session.GetCollection<DataSet>();

                // An unknown id throws DocumentNotFoundException, naming the collection.
                var dataObject = collection.Get(id);
                if (dataObject == null)
                {
                    throw new DocumentNotFoundException(collection.Name, id);
                }

                return FormatDataSet(session, dataObject, fields, query);
            });
            return result;
        }
        #endregion

        #region PATCH Methods
        [Route("/permissions"), HttpPatch]
        public override void PatchPermission()
        {
            base.PatchPermission();
        }

        [Route("/{id}"), HttpPatch]
        public override void PatchDocument([FromRoute] string id, [FromUri] string comment, Stream patchStream)
        {
            // The envelope is loaded by id in a new session only after the base patch has
            // returned.
            base.PatchDocument(id, comment, patchStream);            

            OwinContext.OpenDocumentSession(session =>
            {
                var envelope = ArsDocumentCollections.SharedDataSets(session).Get(id);
                var contentStream = session.GetContent(envelope);
                using (var reader = XmlReader.Create(contentStream))
                {
                    var doc = XDocument.Load(reader);
                    // The content is left untouched when there is no root, or when the root is not
                    // a DataSet element in the root's default namespace.
                    if (doc.Root == null)
                    {
                        return;
                    }
                    var ns = doc.Root.GetDefaultNamespace();
                    // For example, a root DataSet with Name="Old" and an envelope named "New" is
                    // saved with Name="New".
                    var dataSetElement = doc.Element(ns + "DataSet");
                    if(dataSetElement == null)
                    {
                        return;
                    }
                    var nameAttr = dataSetElement.Attribute("Name");
                    // A missing Name attribute is not added, but the document is still written
                    // back.
                    if (nameAttr != null)
                    {
                        nameAttr.SetValue(envelope.Value.Name);
                    }

                    // The same id, value and comment are kept, and only the content is replaced by
                    // the re-serialized XML.
                    ArsDocumentCollections.SharedDataSets(session).Update(envelope.Id, envelope.Value, stream => doc.Save(stream), envelope.Comment);
                }
            });
        }
        #endregion

        #region private
        private static JObject FormatDataSet(IDocumentSession session, IDocumentEnvelope<DataSet> doc, bool includeFields, bool includeQuery)
        {
            // With neither flag set, the content is never read and only metadata is returned.
            if (!includeFields && !includeQuery)
            {
                return doc.ToJObject();
            }

            var content = session.GetContent(doc).ToByteArray();
            // The content is parsed as XML and converted with XmlToJson; the cast requires the
            // result to be a JSON object.
            JObject contentJson = (JObject)XmlToJson.ToJson(XElement.Load(new StreamReader(new MemoryStream(content))));

            return FillDataSet(doc.ToJObject(), contentJson, includeFields, includeQuery);
        }


        /// <summary>
        /// Each flagged section is copied as is from the converted content onto the metadata
        /// object, which is changed in place and returned.
        /// </summary>
        private static JObject FillDataSet(JObject dataSet, JObject content, bool includeFields, bool includeQuery)
        {
            if (includeFields)
            {
                dataSet["Fields"] = content["Fields"];
            }
            if (includeQuery)
            {
                dataSet["Query"] = content["Query"];
            }
            return dataSet;
        }
        #endregion
    }
}
