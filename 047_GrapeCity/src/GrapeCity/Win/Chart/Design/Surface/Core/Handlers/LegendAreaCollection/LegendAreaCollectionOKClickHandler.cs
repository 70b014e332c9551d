/*
 * Forwards the legend area editor's OK action to its view model and replies with the Empty
 * response, because the action gives back no data.
 */
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using static GrapeCity.Win.Chart.Design.Surface.Core.Editors.LegendAreaCollectionEditor;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers.LegendAreaCollection
{
    [ExportRequestHandler("FarPoint.Win.Chart.Design.LegendAreaCollectionEditor/LegendAreaCollectionOKClick")]
    internal class LegendAreaCollectionOKClickHandler : RequestHandler<Spread.Protocol.Endpoints.LegendAreaCollection.LegendAreaCollectionOKClickRequest, Spread.Protocol.Endpoints.LegendAreaCollection.LegendAreaCollectionOKClickResponse>
    {
        public override Spread.Protocol.Endpoints.LegendAreaCollection.LegendAreaCollectionOKClickResponse HandleRequest(Spread.Protocol.Endpoints.LegendAreaCollection.LegendAreaCollectionOKClickRequest request)
        {
            // An explicit cast, so a request holding a different view model type raises an
            // exception before OKClick runs.
            ViewModel viewModel = (ViewModel)request.ViewModel;
            viewModel.OKClick();
            return Spread.Protocol.Endpoints.LegendAreaCollection.LegendAreaCollectionOKClickResponse.Empty;
        }
    }
}
