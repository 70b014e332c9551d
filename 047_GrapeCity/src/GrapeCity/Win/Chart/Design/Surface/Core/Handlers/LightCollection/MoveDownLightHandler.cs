/*
 * Asks the light editor's view model to move the entry at the requested index down, then replies
 * with the Empty response since nothing is returned.
 */
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using static GrapeCity.Win.Chart.Design.Surface.Core.Editors.LightCollectionEditor;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers.LightCollection
{
    [ExportRequestHandler("FarPoint.Win.Chart.Design.LightEditor/MoveDown")]
    internal class MoveDownLightHandler : RequestHandler<Spread.Protocol.Endpoints.LightCollection.MoveDownLightRequest, Spread.Protocol.Endpoints.LightCollection.MoveDownLightResponse>
    {
        public override Spread.Protocol.Endpoints.LightCollection.MoveDownLightResponse HandleRequest(Spread.Protocol.Endpoints.LightCollection.MoveDownLightRequest request)
        {
            ViewModel viewModel = (ViewModel)request.ViewModel;
            // The index goes through unchecked; what happens for the last entry or an invalid
            // index is left to MoveDown.
            viewModel.MoveDown(request.Index);
            return Spread.Protocol.Endpoints.LightCollection.MoveDownLightResponse.Empty;
        }
    }
}
