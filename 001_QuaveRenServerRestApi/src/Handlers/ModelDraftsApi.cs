using Microsoft.Owin;
using QuaveRen.Server.Documents;
using QuaveRen.Server.RestApi.Extensions;
using QuaveRen.Server.Security;
using QuaveRen.Server.Security.Providers;
using QuaveRen.Server.Storage;
using TeslaDb.Common;
using TeslaDb.Linq;
using TeslaDb.Server;
using Owin.Routing;
using QuaveRen.Server.RestApi.DataContracts;
using Newtonsoft.Json;
using QuaveRen.Server.RestApi.Servicing;
using QuaveRen.Server.Legacy;

namespace QuaveRen.Server.RestApi.Handlers
{
    /// <summary>
    /// Provides collection of json serialized model drafts.
    /// </summary>
    [RoutePrefix("api/modeldrafts")]
    internal class ModelDraftsApi : BaseCollectionApi<Model>
    {
        private readonly IModelDraftStorage _modelDraftStorage;

        /// <summary>
        /// Initializes a new instance of the <see cref="ModelDraftsApi" /> class.
        /// </summary>
        /// <param name="owinContext">The OWIN context.</param>
        /// <param name="modelDraftStorage">The model draft storage.</param>
        public ModelDraftsApi(IOwinContext owinContext, IModelDraftStorage modelDraftStorage)
            : base(owinContext, false)
        {
            _modelDraftStorage = modelDraftStorage;
        }

        /// <summary>
        /// Gets the JSON settings which used by API to serialize response if client sends 'accept' request header.
        /// </summary>
        [ResponseSerializerSettings]
        public static JsonSerializerSettings JsonSettings
        {
            get { return BaseJsonSettings; }
        }

        /// <summary>
        /// GET /api/modeldrafts/{id}/personal
        /// Gets a personal version of the model document.
        /// </summary>
        /// <param name="id">The model unique identifier.</param>
        /// <returns>The personal draft of the model document.</returns>
        [Route("/{id}/personal")]
        public object Draft(string id)
        {
            // The session exists only for this callback. The draft is fetched inside it and
            // returned after it closes, so the result must not depend on an open session. The id
            // is passed to the storage unchanged.
            return OwinContext.OpenDocumentSession(session => _modelDraftStorage.GetModelDraft(id, session));
        }
    }
}
