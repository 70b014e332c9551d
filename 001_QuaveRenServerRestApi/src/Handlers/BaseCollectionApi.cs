/*
 * Adds collection-level endpoints for one document type. It supports updating the collection's
 * permissions, patching chosen properties of a stored document, and replacing a whole document.
 * Both document endpoints load the existing document first and fail if it is absent, so neither
 * endpoint creates a document. The versioned flag set at construction is passed to every update.
 * SquashDateTok helps derived handlers compare parsed selector dates with stored text.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using QuaveRen.Server.Documents;
using QuaveRen.Server.Extensions;
using QuaveRen.Server.RestApi.Resources;
using Microsoft.Owin;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Owin.Routing;
using TeslaDb.Common;
using TeslaDb.Linq;
using TeslaDb.Server;

namespace QuaveRen.Server.RestApi.Handlers
{
    abstract class BaseCollectionApi<TDocument> : BaseApi
        where TDocument : Document
    {
        private readonly bool _isVersionedCollection;

        protected BaseCollectionApi(IOwinContext owinContext, bool isVersionedCollection = false)
            : base(owinContext)
        {
            _isVersionedCollection = isVersionedCollection;
        }

        [Route("/permissions")]
        [HttpPatch]
        public virtual void PatchPermission()
        {
            // Permissions are updated by collection name, and the asynchronous update is waited on
            // synchronously.
            var collectionName = Conventions.GetCollectionName<TDocument>();
            RestImpl.UpdateAcl(OwinContext, collectionName).GetAwaiter().GetResult();
        }

        [Route("/{id}")]
        [HttpPatch]
        public virtual void PatchDocument([FromRoute] string id, [FromUri] string comment, Stream patchStream)
        {
            OwinContext.OpenDocumentSession(session =>
            {
                var collection = session.GetCollection<TDocument>();

                var ed = collection.Get(id);
                if (ed == null)
                {
                    throw new DocumentNotFoundException(collection.Name, id);
                }

                // The request body is read as UTF-8 JSON, and each top-level property names one
                // document property to change.
                var jobject = JObject.Parse(Encoding.UTF8.GetString(patchStream.ToByteArray()));

                if (!jobject.Properties().Select(jproperty => jproperty.Name).Any())
                {
                    throw new InvalidRequestException(SR.PatchEmptyPropertiesList);     
                }
  
                // Properties are set directly on the loaded value. Any invalid property throws
                // before Update is reached, so nothing is stored.
                TDocument updatedValue = ed.Value;                
                foreach (var jproperty in jobject.Properties())
                {
                    // Names match public instance properties case-insensitively, so "title" sets a
                    // property named Title.
                    PropertyInfo property = updatedValue.GetType().GetProperty(jproperty.Name, BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public);
                    if (property == null)
                    {
                        throw new InvalidRequestException(string.Format(SR.PatchInvalidPropertyName,jproperty.Name));     
                    }
                    object updatedPropertyValue;
                    try
                    {
                        // Each value is converted to the target property's type. A value that
                        // fails conversion is reported with the property's name.
                        updatedPropertyValue = jproperty.Value.ToObject(property.PropertyType); 
                    }
                    catch (JsonSerializationException)
                    {
                        throw new InvalidRequestException(string.Format(SR.PatchInvalidPropertyValue, jproperty.Name));     
                    }                    
                    property.SetValue(updatedValue, updatedPropertyValue);
                }
                // The comment from the query string and the versioned flag are passed along with
                // the patched value.
                collection.Update(id, updatedValue, comment, _isVersionedCollection);
            });
            SetStatusCode(HttpStatusCode.NoContent);
        }

        [Route("/{id}")]
        [HttpPut]
        public virtual void UpdateDocument([FromRoute] string id, [FromUri] string comment, Stream patchStream)
        {
            OwinContext.OpenDocumentSession(session =>
            {
                var collection = session.GetCollection<TDocument>();

                var ed = collection.Get(id);
                if (ed == null)
                {
                    throw new DocumentNotFoundException(collection.Name, id);
                }

                TDocument resultValue;

                try
                {
                    // The whole body replaces the document. Any property missing from the body
                    // takes the type's default value rather than the stored one.
                    resultValue = JsonConvert.DeserializeObject<TDocument>(Encoding.UTF8.GetString(patchStream.ToByteArray()));
                }
                catch (JsonSerializationException)
                {
                    throw new InvalidRequestException(SR.InvalidContent);     
                }
                
                collection.Update(id, resultValue, comment, _isVersionedCollection);
            });
            SetStatusCode(HttpStatusCode.NoContent);
        }

        /// <summary>
        /// Turns the dates that JObject.Parse read from a selector back into the ISO text the stored
        /// documents hold, so that they compare equal.
        /// </summary>
        protected static JToken SquashDateTok(JToken token)
        {
            // A date token becomes a string token holding its serialized form without the
            // surrounding quotes.
            if (token.Type == JTokenType.Date)
                return new JValue(JsonConvert.SerializeObject(((JValue)token).Value).Trim('"'));
            var container = token as JContainer;
            if (container != null)
                foreach (var child in container.Children().ToArray())
                {
                    var property = child as JProperty;
                    // A property's value is swapped through JProperty.Value. Other children, such
                    // as array items, are replaced in place.
                    if (property != null)
                        property.Value = SquashDateTok(property.Value);
                    else
                        child.Replace(SquashDateTok(child));
                }
            // A container is changed in place and returned, but a top-level date comes back as a
            // new token, so callers must use the return value.
            return token;
        }
    }
}
