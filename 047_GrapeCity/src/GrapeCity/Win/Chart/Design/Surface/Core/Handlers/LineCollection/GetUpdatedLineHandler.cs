/*
 * Looks up one line by the index on the request through the editor's view model and returns it, so
 * a single entry can be re-read.
 */
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using static GrapeCity.Win.Chart.Design.Surface.Core.Editors.LineCollectionEditor;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers.LineCollection
{
    [ExportRequestHandler("FarPoint.Win.Chart.Design.LineCollectionEditor/GetUpdatedItem")]
    internal class GetUpdatedLineHandler : RequestHandler<Spread.Protocol.Endpoints.LineCollection.GetUpdatedLineRequest, Spread.Protocol.Endpoints.LineCollection.GetUpdatedLineResponse>
    {
        public override Spread.Protocol.Endpoints.LineCollection.GetUpdatedLineResponse HandleRequest(Spread.Protocol.Endpoints.LineCollection.GetUpdatedLineRequest request)
        {
            ViewModel viewModel = (ViewModel)request.ViewModel;
            // The index is not checked here; GetItem alone decides what an out-of-range value
            // does.
            var item = viewModel.GetItem(request.Index);
            return new Spread.Protocol.Endpoints.LineCollection.GetUpdatedLineResponse(item);
        }
    }
}
