/*
 * Asks the light editor's view model to move the entry at the requested index up, then replies
 * with the Empty response since nothing is returned.
 */
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using static GrapeCity.Win.Chart.Design.Surface.Core.Editors.LightCollectionEditor;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers.LightCollection
{
    [ExportRequestHandler("FarPoint.Win.Chart.Design.LightEditor/MoveUp")]
    internal class MoveUpLightHandler : RequestHandler<Spread.Protocol.Endpoints.LightCollection.MoveUpLightRequest, Spread.Protocol.Endpoints.LightCollection.MoveUpLightResponse>
    {
        public override Spread.Protocol.Endpoints.LightCollection.MoveUpLightResponse HandleRequest(Spread.Protocol.Endpoints.LightCollection.MoveUpLightRequest request)
        {
            ViewModel viewModel = (ViewModel)request.ViewModel;
            // The index goes through unchecked; what happens for the first entry or an invalid
            // index is left to MoveUp.
            viewModel.MoveUp(request.Index);
            return Spread.Protocol.Endpoints.LightCollection.MoveUpLightResponse.Empty;
        }
    }
}
