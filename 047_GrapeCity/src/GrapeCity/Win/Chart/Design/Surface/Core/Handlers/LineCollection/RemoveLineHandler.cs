/*
 * Removes the line at the requested index through the editor's view model and replies with the
 * Empty response; no item is sent back.
 */
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using static GrapeCity.Win.Chart.Design.Surface.Core.Editors.LineCollectionEditor;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers.LineCollection
{
    [ExportRequestHandler("FarPoint.Win.Chart.Design.LineCollectionEditor/RemoveItem")]
    internal class RemoveLineHandler : RequestHandler<Spread.Protocol.Endpoints.LineCollection.RemoveLineRequest, Spread.Protocol.Endpoints.LineCollection.RemoveLineResponse>
    {
        public override Spread.Protocol.Endpoints.LineCollection.RemoveLineResponse HandleRequest(Spread.Protocol.Endpoints.LineCollection.RemoveLineRequest request)
        {
            ViewModel viewModel = (ViewModel)request.ViewModel;
            // No bounds check is made here; RemoveItem alone decides what an invalid index does.
            viewModel.RemoveItem(request.Index);
            return Spread.Protocol.Endpoints.LineCollection.RemoveLineResponse.Empty;
        }
    }
}
