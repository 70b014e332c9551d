/*
 * Handles the add-line request: the line type sent by the client is passed to the editor's view
 * model, and the item its AddItem returns goes back in the response.
 */
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using static GrapeCity.Win.Chart.Design.Surface.Core.Editors.LineCollectionEditor;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers.LineCollection
{
    [ExportRequestHandler("FarPoint.Win.Chart.Design.LineCollectionEditor/AddItem")]
    internal class AddLineHandler : RequestHandler<Spread.Protocol.Endpoints.LineCollection.AddLineRequest, Spread.Protocol.Endpoints.LineCollection.AddLineResponse>
    {
        public override Spread.Protocol.Endpoints.LineCollection.AddLineResponse HandleRequest(Spread.Protocol.Endpoints.LineCollection.AddLineRequest request)
        {
            ViewModel viewModel = (ViewModel)request.ViewModel;
            // The Type value from the request is passed on unchecked; the view model decides what
            // each type produces.
            var item = viewModel.AddItem(request.Type);
            return new Spread.Protocol.Endpoints.LineCollection.AddLineResponse(item);
        }
    }
}
