/*
 * Forwards the line series editor's OK action to its view model and replies with the Empty
 * response, because the action gives back no data.
 */
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using static GrapeCity.Win.Chart.Design.Surface.Core.Editors.LineSeriesCollectionEditor;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers.LineSeriesCollection
{
    [ExportRequestHandler("FarPoint.Win.Chart.Design.LineSeriesCollectionEditor/LineSeriesCollectionOKClick")]
    internal class LineSeriesCollectionOKClickHandler : RequestHandler<Spread.Protocol.Endpoints.LineSeriesCollection.LineSeriesCollectionOKClickRequest, Spread.Protocol.Endpoints.LineSeriesCollection.LineSeriesCollectionOKClickResponse>
    {
        public override Spread.Protocol.Endpoints.LineSeriesCollection.LineSeriesCollectionOKClickResponse HandleRequest(Spread.Protocol.Endpoints.LineSeriesCollection.LineSeriesCollectionOKClickRequest request)
        {
            // An explicit cast, so a request holding a different view model type raises an
            // exception before OKClick runs.
            ViewModel viewModel = (ViewModel)request.ViewModel;
            viewModel.OKClick();
            return Spread.Protocol.Endpoints.LineSeriesCollection.LineSeriesCollectionOKClickResponse.Empty;
        }
    }
}
