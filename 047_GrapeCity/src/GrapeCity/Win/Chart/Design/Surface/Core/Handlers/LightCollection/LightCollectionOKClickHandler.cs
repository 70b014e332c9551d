/*
 * Forwards the light editor's OK action to its view model and answers with the Empty response,
 * because the action yields no data.
 */
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using static GrapeCity.Win.Chart.Design.Surface.Core.Editors.LightCollectionEditor;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers.LightCollection
{
    [ExportRequestHandler("FarPoint.Win.Chart.Design.LightEditor/LightCollectionOKClick")]
    internal class LightCollectionOKClickHandler : RequestHandler<Spread.Protocol.Endpoints.LightCollection.LightCollectionOKClickRequest, Spread.Protocol.Endpoints.LightCollection.LightCollectionOKClickResponse>
    {
        public override Spread.Protocol.Endpoints.LightCollection.LightCollectionOKClickResponse HandleRequest(Spread.Protocol.Endpoints.LightCollection.LightCollectionOKClickRequest request)
        {
            // The cast raises an exception for any other view model type, so OKClick is not
            // reached in that case.
            ViewModel viewModel = (ViewModel)request.ViewModel;
            viewModel.OKClick();
            return Spread.Protocol.Endpoints.LightCollection.LightCollectionOKClickResponse.Empty;
        }
    }
}
