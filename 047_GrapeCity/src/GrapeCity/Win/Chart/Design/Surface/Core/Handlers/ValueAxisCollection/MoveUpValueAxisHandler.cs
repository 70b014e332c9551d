/*
 * Moves the value axis at the request's Index up through the view model's MoveUp. It then returns
 * the shared empty response, because there is no data to send.
 */
using GrapeCity.Win.Chart.Design.Surface.Core.Editors;
using GrapeCity.Win.Spread.Protocol.Endpoints;
using GrapeCity.Win.Spread.Protocol.Endpoints.ValueAxisCollection;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers.ValueAxisCollection
{
    [ExportRequestHandler("FarPoint.Win.Chart.Design.ValueAxisCollectionEditor/MoveUp")]
    internal class MoveUpValueAxisHandler : RequestHandler<MoveUpValueAxisRequest, MoveUpValueAxisResponse>
    {
        public override MoveUpValueAxisResponse HandleRequest(MoveUpValueAxisRequest request)
        {
            ValueAxisCollectionEditor.ViewModel viewModel = (ValueAxisCollectionEditor.ViewModel)request.ViewModel;
            // No bounds check happens here; MoveUp receives the index unchanged.
            viewModel.MoveUp(request.Index);
            return MoveUpValueAxisResponse.Empty;
        }
    }
}
