/*
 * Asks the line series editor's view model to move the entry at the requested index down, then
 * replies with the Empty response since nothing is returned.
 */
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using static GrapeCity.Win.Chart.Design.Surface.Core.Editors.LineSeriesCollectionEditor;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers.LineSeriesCollection
{
    [ExportRequestHandler("FarPoint.Win.Chart.Design.LineSeriesCollectionEditor/MoveDown")]
    internal class MoveDownLineSeriesHandler : RequestHandler<Spread.Protocol.Endpoints.LineSeriesCollection.MoveDownLineSeriesRequest, Spread.Protocol.Endpoints.LineSeriesCollection.MoveDownLineSeriesResponse>
    {
        public override Spread.Protocol.Endpoints.LineSeriesCollection.MoveDownLineSeriesResponse HandleRequest(Spread.Protocol.Endpoints.LineSeriesCollection.MoveDownLineSeriesRequest request)
        {
            ViewModel viewModel = (ViewModel)request.ViewModel;
            // The index is passed on unchecked; what happens for the last entry or an invalid
            // index is left to MoveDown.
            viewModel.MoveDown(request.Index);
            return Spread.Protocol.Endpoints.LineSeriesCollection.MoveDownLineSeriesResponse.Empty;
        }
    }
}
