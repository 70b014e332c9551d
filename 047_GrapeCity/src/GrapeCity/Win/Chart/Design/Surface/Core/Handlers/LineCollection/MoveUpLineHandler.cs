/*
 * Asks the line editor's view model to move the entry at the requested index up, then replies with
 * the Empty response since nothing is returned.
 */
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using static GrapeCity.Win.Chart.Design.Surface.Core.Editors.LineCollectionEditor;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers.LineCollection
{
    [ExportRequestHandler("FarPoint.Win.Chart.Design.LineCollectionEditor/MoveUp")]
    internal class MoveUpLineHandler : RequestHandler<Spread.Protocol.Endpoints.LineCollection.MoveUpLineRequest, Spread.Protocol.Endpoints.LineCollection.MoveUpLineResponse>
    {
        public override Spread.Protocol.Endpoints.LineCollection.MoveUpLineResponse HandleRequest(Spread.Protocol.Endpoints.LineCollection.MoveUpLineRequest request)
        {
            ViewModel viewModel = (ViewModel)request.ViewModel;
            // The index goes through unchecked; what happens for the first entry or an invalid
            // index is left to MoveUp.
            viewModel.MoveUp(request.Index);
            return Spread.Protocol.Endpoints.LineCollection.MoveUpLineResponse.Empty;
        }
    }
}
