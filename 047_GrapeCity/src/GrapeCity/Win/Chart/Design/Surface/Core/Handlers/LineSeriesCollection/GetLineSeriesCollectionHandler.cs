/*
 * Answers the line series editor's request for its items by asking the view model on the request
 * for them and passing the result unchanged to the response constructor.
 */
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using static GrapeCity.Win.Chart.Design.Surface.Core.Editors.LineSeriesCollectionEditor;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers.LineSeriesCollection
{
    [ExportRequestHandler("FarPoint.Win.Chart.Design.LineSeriesCollectionEditor/GetItems")]
    internal class GetLineSeriesCollectionHandler : RequestHandler<Spread.Protocol.Endpoints.LineSeriesCollection.GetLineSeriesCollectionRequest, Spread.Protocol.Endpoints.LineSeriesCollection.GetLineSeriesCollectionResponse>
    {
        public override Spread.Protocol.Endpoints.LineSeriesCollection.GetLineSeriesCollectionResponse HandleRequest(Spread.Protocol.Endpoints.LineSeriesCollection.GetLineSeriesCollectionRequest request)
        {
            // The cast throws unless the request holds this editor's nested ViewModel type; a null
            // value fails at GetItems instead.
            ViewModel viewModel = (ViewModel)request.ViewModel;
            var items = viewModel.GetItems();
            return new Spread.Protocol.Endpoints.LineSeriesCollection.GetLineSeriesCollectionResponse(items);
        }
    }
}
