/*
 * Answers the legend area editor's request for its items by asking the view model on the request
 * for them and passing the result to the response constructor.
 */
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using static GrapeCity.Win.Chart.Design.Surface.Core.Editors.LegendAreaCollectionEditor;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers.LegendAreaCollection
{
    [ExportRequestHandler("FarPoint.Win.Chart.Design.LegendAreaCollectionEditor/GetItems")]
    internal class GetLegendAreaCollectionHandler : RequestHandler<Spread.Protocol.Endpoints.LegendAreaCollection.GetLegendAreaCollectionRequest, Spread.Protocol.Endpoints.LegendAreaCollection.GetLegendAreaCollectionResponse>
    {
        public override Spread.Protocol.Endpoints.LegendAreaCollection.GetLegendAreaCollectionResponse HandleRequest(Spread.Protocol.Endpoints.LegendAreaCollection.GetLegendAreaCollectionRequest request)
        {
            // The cast throws unless the request holds this editor's nested ViewModel type; a null
            // value fails at GetItems.
            ViewModel viewModel = (ViewModel)request.ViewModel;
            var items = viewModel.GetItems();
            return new Spread.Protocol.Endpoints.LegendAreaCollection.GetLegendAreaCollectionResponse(items);
        }
    }
}
