/*
 * Fetches one line series entry from the editor's view model, chosen by the index on the request,
 * and returns it in the response so a single entry can be re-read.
 */
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using static GrapeCity.Win.Chart.Design.Surface.Core.Editors.LineSeriesCollectionEditor;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers.LineSeriesCollection
{
    [ExportRequestHandler("FarPoint.Win.Chart.Design.LineSeriesCollectionEditor/GetUpdatedItem")]
    internal class GetUpdatedLineSeriesHandler : RequestHandler<Spread.Protocol.Endpoints.LineSeriesCollection.GetUpdatedLineSeriesRequest, Spread.Protocol.Endpoints.LineSeriesCollection.GetUpdatedLineSeriesResponse>
    {
        public override Spread.Protocol.Endpoints.LineSeriesCollection.GetUpdatedLineSeriesResponse HandleRequest(Spread.Protocol.Endpoints.LineSeriesCollection.GetUpdatedLineSeriesRequest request)
        {
            ViewModel viewModel = (ViewModel)request.ViewModel;
            // No range check is made here; whatever GetItem does with an index outside the list
            // decides the outcome.
            var item = viewModel.GetItem(request.Index);
            return new Spread.Protocol.Endpoints.LineSeriesCollection.GetUpdatedLineSeriesResponse(item);
        }
    }
}
