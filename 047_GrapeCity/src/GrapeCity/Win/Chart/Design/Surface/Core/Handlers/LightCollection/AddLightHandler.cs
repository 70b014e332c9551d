/*
 * Handles the add-light request: the light type sent by the client is passed to the editor's view
 * model, and the item its AddItem returns goes back in the response.
 */
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using static GrapeCity.Win.Chart.Design.Surface.Core.Editors.LightCollectionEditor;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers.LightCollection
{
    [ExportRequestHandler("FarPoint.Win.Chart.Design.LightEditor/AddItem")]
    internal class AddLightHandler : RequestHandler<Spread.Protocol.Endpoints.LightCollection.AddLightRequest, Spread.Protocol.Endpoints.LightCollection.AddLightResponse>
    {
        public override Spread.Protocol.Endpoints.LightCollection.AddLightResponse HandleRequest(Spread.Protocol.Endpoints.LightCollection.AddLightRequest request)
        {
            ViewModel viewModel = (ViewModel)request.ViewModel;
            // The Type value from the request is passed on unchecked; the view model decides what
            // each type produces.
            var item = viewModel.AddItem(request.Type);
            return new Spread.Protocol.Endpoints.LightCollection.AddLightResponse(item);
        }
    }
}
