/*
 * Answers the light editor's request for its items by asking the view model on the request for
 * them and passing the result to the response constructor.
 */
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using static GrapeCity.Win.Chart.Design.Surface.Core.Editors.LightCollectionEditor;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers.LightCollection
{
    [ExportRequestHandler("FarPoint.Win.Chart.Design.LightEditor/GetItems")]
    internal class GetLightCollectionHandler : RequestHandler<Spread.Protocol.Endpoints.LightCollection.GetLightCollectionRequest, Spread.Protocol.Endpoints.LightCollection.GetLightCollectionResponse>
    {
        public override Spread.Protocol.Endpoints.LightCollection.GetLightCollectionResponse HandleRequest(Spread.Protocol.Endpoints.LightCollection.GetLightCollectionRequest request)
        {
            // The cast throws if the request's view model is not this editor's ViewModel type; a
            // null value fails at GetItems.
            ViewModel viewModel = (ViewModel)request.ViewModel;
            var items = viewModel.GetItems();
            return new Spread.Protocol.Endpoints.LightCollection.GetLightCollectionResponse(items);
        }
    }
}
