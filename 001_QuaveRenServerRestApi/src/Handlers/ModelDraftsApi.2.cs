/*
 * Serves api/modeldrafts/{id}/personal, which returns the stored draft for the model id. It opens
 * a document session on the request's OWIN context and passes it, together with the id, to the
 * injected draft storage.
 */
using QuaveRen.Server.Documents;
using QuaveRen.Server.RestApi.Servicing;
using Microsoft.Owin;
using Newtonsoft.Json;
using Owin.Routing;
using TeslaDb.Server;


namespace QuaveRen.Server.RestApi.Handlers
{
    [RoutePrefix("api/modeldrafts")]
    internal class ModelDraftsApi : BaseCollectionApi<Model>
    {
        private readonly IModelDraftStorage _modelDraftStorage;


        public ModelDraftsApi(
            IOwinContext owinContext, 
            IModelDraftStorage modelDraftStorage) : base(owinContext, false)
        {
            _modelDraftStorage = modelDraftStorage;
        }


        [ResponseSerializerSettings]
        public static JsonSerializerSettings JsonSettings
        {
            get { return BaseJsonSettings; }
        }


        [Route("/{id}/personal")]
        public object Draft(string id)
        {
            return OwinContext.OpenDocumentSession(session => _modelDraftStorage.GetModelDraft(id, session));
        }
    }
}
