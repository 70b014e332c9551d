/*
 * Answers the line editor's request for its items by asking the view model on the request for them
 * and passing the result to the response constructor.
 */
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using static GrapeCity.Win.Chart.Design.Surface.Core.Editors.LineCollectionEditor;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers.LineCollection
{
    [ExportRequestHandler("FarPoint.Win.Chart.Design.LineCollectionEditor/GetItems")]
    internal class GetLineCollectionHandler : RequestHandler<Spread.Protocol.Endpoints.LineCollection.GetLineCollectionRequest, Spread.Protocol.Endpoints.LineCollection.GetLineCollectionResponse>
    {
        public override Spread.Protocol.Endpoints.LineCollection.GetLineCollectionResponse HandleRequest(Spread.Protocol.Endpoints.LineCollection.GetLineCollectionRequest request)
        {
            // The cast throws if the request's view model is not this editor's ViewModel type; a
            // null value fails at GetItems.
            ViewModel viewModel = (ViewModel)request.ViewModel;
            var items = viewModel.GetItems();
            return new Spread.Protocol.Endpoints.LineCollection.GetLineCollectionResponse(items);
        }
    }
}
