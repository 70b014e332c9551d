/*
 * Moves the value axis at the request's Index down by calling the view model's MoveDown. It
 * answers with the shared empty response, since nothing is sent back.
 */
using GrapeCity.Win.Chart.Design.Surface.Core.Editors;
using GrapeCity.Win.Spread.Protocol.Endpoints;
using GrapeCity.Win.Spread.Protocol.Endpoints.ValueAxisCollection;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers.ValueAxisCollection
{
    [ExportRequestHandler("FarPoint.Win.Chart.Design.ValueAxisCollectionEditor/MoveDown")]
    internal class MoveDownValueAxisHandler : RequestHandler<MoveDownValueAxisRequest, MoveDownValueAxisResponse>
    {
        public override MoveDownValueAxisResponse HandleRequest(MoveDownValueAxisRequest request)
        {
            ValueAxisCollectionEditor.ViewModel viewModel = (ValueAxisCollectionEditor.ViewModel)request.ViewModel;
            // The index is forwarded as is; any check for the last position is left to MoveDown.
            viewModel.MoveDown(request.Index);
            return MoveDownValueAxisResponse.Empty;
        }
    }
}
