/*
 * Fetches one legend area item from the editor's view model, chosen by the index on the request,
 * and returns it in the response so a single entry can be re-read.
 */
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using static GrapeCity.Win.Chart.Design.Surface.Core.Editors.LegendAreaCollectionEditor;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers.LegendAreaCollection
{
    [ExportRequestHandler("FarPoint.Win.Chart.Design.LegendAreaCollectionEditor/GetUpdatedItem")]
    internal class GetUpdatedLegendAreaHandler : RequestHandler<Spread.Protocol.Endpoints.LegendAreaCollection.GetUpdatedLegendAreaRequest, Spread.Protocol.Endpoints.LegendAreaCollection.GetUpdatedLegendAreaResponse>
    {
        public override Spread.Protocol.Endpoints.LegendAreaCollection.GetUpdatedLegendAreaResponse HandleRequest(Spread.Protocol.Endpoints.LegendAreaCollection.GetUpdatedLegendAreaRequest request)
        {
            ViewModel viewModel = (ViewModel)request.ViewModel;
            // No range check is made here; whatever GetItem does with an index outside the list
            // decides the outcome.
            var item = viewModel.GetItem(request.Index);
            return new Spread.Protocol.Endpoints.LegendAreaCollection.GetUpdatedLegendAreaResponse(item);
        }
    }
}
