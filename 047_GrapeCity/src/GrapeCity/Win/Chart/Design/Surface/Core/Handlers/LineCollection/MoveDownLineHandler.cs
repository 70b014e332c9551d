/*
 * Asks the line editor's view model to move the entry at the requested index down, then replies
 * with the Empty response since nothing is returned.
 */
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using static GrapeCity.Win.Chart.Design.Surface.Core.Editors.LineCollectionEditor;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers.LineCollection
{
    [ExportRequestHandler("FarPoint.Win.Chart.Design.LineCollectionEditor/MoveDown")]
    internal class MoveDownLineHandler : RequestHandler<Spread.Protocol.Endpoints.LineCollection.MoveDownLineRequest, Spread.Protocol.Endpoints.LineCollection.MoveDownLineResponse>
    {
        public override Spread.Protocol.Endpoints.LineCollection.MoveDownLineResponse HandleRequest(Spread.Protocol.Endpoints.LineCollection.MoveDownLineRequest request)
        {
            ViewModel viewModel = (ViewModel)request.ViewModel;
            // The index goes through unchecked; what happens for the last entry or an invalid
            // index is left to MoveDown.
            viewModel.MoveDown(request.Index);
            return Spread.Protocol.Endpoints.LineCollection.MoveDownLineResponse.Empty;
        }
    }
}
