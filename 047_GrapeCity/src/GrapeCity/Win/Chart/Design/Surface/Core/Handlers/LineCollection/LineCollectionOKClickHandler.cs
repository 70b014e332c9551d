/*
 * Forwards the line editor's OK action to its view model and answers with the Empty response,
 * because the action yields no data.
 */
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using static GrapeCity.Win.Chart.Design.Surface.Core.Editors.LineCollectionEditor;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers.LineCollection
{
    [ExportRequestHandler("FarPoint.Win.Chart.Design.LineCollectionEditor/LineCollectionOKClick")]
    internal class LineCollectionOKClickHandler : RequestHandler<Spread.Protocol.Endpoints.LineCollection.LineCollectionOKClickRequest, Spread.Protocol.Endpoints.LineCollection.LineCollectionOKClickResponse>
    {
        public override Spread.Protocol.Endpoints.LineCollection.LineCollectionOKClickResponse HandleRequest(Spread.Protocol.Endpoints.LineCollection.LineCollectionOKClickRequest request)
        {
            // The cast raises an exception for any other view model type, so OKClick is not
            // reached in that case.
            ViewModel viewModel = (ViewModel)request.ViewModel;
            viewModel.OKClick();
            return Spread.Protocol.Endpoints.LineCollection.LineCollectionOKClickResponse.Empty;
        }
    }
}
