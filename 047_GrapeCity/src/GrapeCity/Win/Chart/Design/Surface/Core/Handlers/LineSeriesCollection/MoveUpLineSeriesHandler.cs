/*
 * Asks the line series editor's view model to move the entry at the requested index up, then
 * replies with the Empty response since nothing is returned.
 */
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using static GrapeCity.Win.Chart.Design.Surface.Core.Editors.LineSeriesCollectionEditor;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers.LineSeriesCollection
{
    [ExportRequestHandler("FarPoint.Win.Chart.Design.LineSeriesCollectionEditor/MoveUp")]
    internal class MoveUpLineSeriesHandler : RequestHandler<Spread.Protocol.Endpoints.LineSeriesCollection.MoveUpLineSeriesRequest, Spread.Protocol.Endpoints.LineSeriesCollection.MoveUpLineSeriesResponse>
    {
        public override Spread.Protocol.Endpoints.LineSeriesCollection.MoveUpLineSeriesResponse HandleRequest(Spread.Protocol.Endpoints.LineSeriesCollection.MoveUpLineSeriesRequest request)
        {
            ViewModel viewModel = (ViewModel)request.ViewModel;
            // The index is passed on unchecked; what happens for the first entry or an invalid
            // index is left to MoveUp.
            viewModel.MoveUp(request.Index);
            return Spread.Protocol.Endpoints.LineSeriesCollection.MoveUpLineSeriesResponse.Empty;
        }
    }
}
