using System.Linq;
using System.Net;
using System.IO;
using TeslaDb.Common;
using TeslaDb.Linq;
using TeslaDb.Server;

using QuaveRen.Server.Implementation;
using QuaveRen.Server.RestApi.Resources;
using QuaveRen.Server.Storage;
using QuaveRen.Server.Extensions;
using Microsoft.Owin;
using Moq;
using Newtonsoft.Json.Linq;
using Owin.Routing;

namespace QuaveRen.Server.RestApi.Handlers
{
    /// <summary>
    /// Base class for apis that performs operation on document collections. Provides support for various basic operations.
    /// </summary>
    internal abstract class BaseCollectionApi<TDocument> : BaseApi where TDocument : Documents.Document
    {
        /// <summary>
        /// Passed to each Update as its last argument, so the subclass decides per collection.
        /// </summary>
        private readonly bool _isVersionedCollection;

        protected BaseCollectionApi(IOwinContext owinContext, bool isVersionedCollection = false) : base(owinContext)
        {
            _isVersionedCollection = isVersionedCollection;
        }

        /// <summary>
        /// Applies a patch to a permissions of the <typeparamref name="TDocument"/> collection from a JSON patch document.
        /// </summary>
        [HttpPatch, Route("/permissions")]
        public virtual void PatchPermission()
        {
            string collectionName = Conventions.GetCollectionName<TDocument>();
            RestImpl.UpdateAcl(OwinContext, collectionName).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Applies a patch to the specified document in the <typeparamref name="TDocument"/> collection from a JSON patch document.
        /// </summary>
        /// <param name="id">The document id.</param>
        /// <param name="comment">The comment to add to a new document version.</param>
        /// <param name="patchStream">The incoming request stream that contains a JSON document.</param>
        [HttpPatch, Route("/{id}")]
        public virtual void PatchDocument([FromRoute] string id, [FromUri] string comment, Stream patchStream)
        {
            OwinContext.OpenDocumentSession(session =>
            {
                var collection = session.GetCollection<TDocument>();
                var envelope = collection.Get(id);
                if (envelope == null)
                    throw new DocumentNotFoundException(collection.Name, id);

                // The whole body is read as UTF-8 text; invalid JSON makes Parse throw
                // JsonReaderException, which the catch below does not cover.
                var obj = JObject.Parse(System.Text.Encoding.UTF8.GetString(patchStream.ToByteArray()));
                if (obj.Properties().Any() == false)
                    throw new InvalidRequestException(SR.PatchEmptyPropertiesList);

                var document = envelope.Value;
                foreach (var property in obj.Properties())
                {
                    // Names match public instance properties case-insensitively, so "name" sets
                    // Name; any unknown name rejects the whole patch before anything is saved.
                    var documentProperty = document.GetType().GetProperty(property.Name,
                        System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.IgnoreCase);

                    if (documentProperty == null)
                        throw new InvalidRequestException(string.Format(SR.PatchInvalidPropertyName, property.Name));

                    object value;
                    try
                    {
                        // Only JsonSerializationException is turned into a request error; other
                        // conversion exceptions propagate unchanged.
                        value = property.Value.ToObject(documentProperty.PropertyType);
                    }
                    catch (Newtonsoft.Json.JsonSerializationException)
                    {
                        throw new InvalidRequestException(string.Format(SR.PatchInvalidPropertyValue, property.Name));
                    }
                    // Properties are set one by one on the loaded document, but nothing is stored
                    // until every property has been accepted.
                    documentProperty.SetValue(document, value);
                }
                // Only patched properties change; all others keep their stored values.
                collection.Update(id, document, comment, _isVersionedCollection);
            });
            SetStatusCode(HttpStatusCode.NoContent);
        }

        /// <summary>
        /// Updates the specified document in the <typeparamref name="TDocument"/> collection.
        /// </summary>
        /// <param name="id">The document id.</param>
        /// <param name="comment">The comment to add to a new document version.</param>
        /// <param name="patchStream">The incoming request stream that contains a JSON document.</param>
        [HttpPut, Route("/{id}")]
        public virtual void UpdateDocument([FromRoute] string id, [FromUri] string comment, Stream patchStream)
        {
            OwinContext.OpenDocumentSession(session =>
            {
                var collection = session.GetCollection<TDocument>();
                // Loaded only to verify the id exists; the stored value is not merged into the
                // replacement.
                var envelope = collection.Get(id);
                if (envelope == null)
                    throw new DocumentNotFoundException(collection.Name, id);

                TDocument document;
                try
                {
                    // Replaces the whole document: properties missing from the body take their
                    // default values rather than their stored ones.
                    document = Newtonsoft.Json.JsonConvert.DeserializeObject<TDocument>(System.Text.Encoding.UTF8.GetString(patchStream.ToByteArray()));
                }
                catch (Newtonsoft.Json.JsonSerializationException)
                {
                    throw new InvalidRequestException(SR.InvalidContent);
                }

                collection.Update(id, document, comment, _isVersionedCollection);
            });
            SetStatusCode(HttpStatusCode.NoContent);
        }
    }
}
