/*
 * Removes the line series entry at the requested index through the editor's view model and replies
 * with the Empty response; no item is sent back.
 */
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using static GrapeCity.Win.Chart.Design.Surface.Core.Editors.LineSeriesCollectionEditor;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers.LineSeriesCollection
{
    [ExportRequestHandler("FarPoint.Win.Chart.Design.LineSeriesCollectionEditor/RemoveItem")]
    internal class RemoveLineSeriesHandler : RequestHandler<Spread.Protocol.Endpoints.LineSeriesCollection.RemoveLineSeriesRequest, Spread.Protocol.Endpoints.LineSeriesCollection.RemoveLineSeriesResponse>
    {
        public override Spread.Protocol.Endpoints.LineSeriesCollection.RemoveLineSeriesResponse HandleRequest(Spread.Protocol.Endpoints.LineSeriesCollection.RemoveLineSeriesRequest request)
        {
            ViewModel viewModel = (ViewModel)request.ViewModel;
            // No bounds check is made here; RemoveItem alone decides what an invalid index does.
            viewModel.RemoveItem(request.Index);
            return Spread.Protocol.Endpoints.LineSeriesCollection.RemoveLineSeriesResponse.Empty;
        }
    }
}
