/*
 * Handles the designer's add-item request for the legend area collection editor: the view model
 * carried on the request creates the item, and that item is returned in the response.
 */
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using static GrapeCity.Win.Chart.Design.Surface.Core.Editors.LegendAreaCollectionEditor;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers.LegendAreaCollection
{
    [ExportRequestHandler("FarPoint.Win.Chart.Design.LegendAreaCollectionEditor/AddItem")]
    internal class AddLegendAreaHandler : RequestHandler<Spread.Protocol.Endpoints.LegendAreaCollection.AddLegendAreaRequest, Spread.Protocol.Endpoints.LegendAreaCollection.AddLegendAreaResponse>
    {
        public override Spread.Protocol.Endpoints.LegendAreaCollection.AddLegendAreaResponse HandleRequest(Spread.Protocol.Endpoints.LegendAreaCollection.AddLegendAreaRequest request)
        {
            // The explicit cast throws if the request holds another view model type; a null view
            // model fails at the AddItem call instead.
            ViewModel viewModel = (ViewModel)request.ViewModel;
            var item = viewModel.AddItem();
            return new Spread.Protocol.Endpoints.LegendAreaCollection.AddLegendAreaResponse(item);
        }
    }
}
