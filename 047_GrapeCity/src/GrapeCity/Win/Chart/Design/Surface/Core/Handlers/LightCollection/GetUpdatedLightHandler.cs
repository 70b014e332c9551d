/*
 * Looks up one light by the index on the request through the editor's view model and returns it,
 * so a single entry can be re-read.
 */
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using static GrapeCity.Win.Chart.Design.Surface.Core.Editors.LightCollectionEditor;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers.LightCollection
{
    [ExportRequestHandler("FarPoint.Win.Chart.Design.LightEditor/GetUpdatedItem")]
    internal class GetUpdatedLightHandler : RequestHandler<Spread.Protocol.Endpoints.LightCollection.GetUpdatedLightRequest, Spread.Protocol.Endpoints.LightCollection.GetUpdatedLightResponse>
    {
        public override Spread.Protocol.Endpoints.LightCollection.GetUpdatedLightResponse HandleRequest(Spread.Protocol.Endpoints.LightCollection.GetUpdatedLightRequest request)
        {
            ViewModel viewModel = (ViewModel)request.ViewModel;
            // The index is not checked here; GetItem alone decides what an out-of-range value
            // does.
            var item = viewModel.GetItem(request.Index);
            return new Spread.Protocol.Endpoints.LightCollection.GetUpdatedLightResponse(item);
        }
    }
}
