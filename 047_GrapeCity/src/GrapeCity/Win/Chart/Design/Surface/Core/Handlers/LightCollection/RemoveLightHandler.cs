/*
 * Removes the light at the requested index through the editor's view model and replies with the
 * Empty response; no item is sent back.
 */
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using static GrapeCity.Win.Chart.Design.Surface.Core.Editors.LightCollectionEditor;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers.LightCollection
{
    [ExportRequestHandler("FarPoint.Win.Chart.Design.LightEditor/RemoveItem")]
    internal class RemoveLightHandler : RequestHandler<Spread.Protocol.Endpoints.LightCollection.RemoveLightRequest, Spread.Protocol.Endpoints.LightCollection.RemoveLightResponse>
    {
        public override Spread.Protocol.Endpoints.LightCollection.RemoveLightResponse HandleRequest(Spread.Protocol.Endpoints.LightCollection.RemoveLightRequest request)
        {
            ViewModel viewModel = (ViewModel)request.ViewModel;
            // No bounds check is made here; RemoveItem alone decides what an invalid index does.
            viewModel.RemoveItem(request.Index);
            return Spread.Protocol.Endpoints.LightCollection.RemoveLightResponse.Empty;
        }
    }
}
