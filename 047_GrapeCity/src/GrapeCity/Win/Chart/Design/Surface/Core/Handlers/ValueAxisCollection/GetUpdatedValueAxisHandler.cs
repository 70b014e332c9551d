/*
 * Reads one value axis from the editor's view model at the request's Index and returns that
 * ValueAxisItemData in the response.
 */
using GrapeCity.Win.Chart.Design.Surface.Core.Editors;
using GrapeCity.Win.Spread.Protocol.Endpoints;
using GrapeCity.Win.Spread.Protocol.Endpoints.ValueAxisCollection;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers.ValueAxisCollection
{
    [ExportRequestHandler("FarPoint.Win.Chart.Design.ValueAxisCollectionEditor/GetUpdatedItem")]
    internal class GetUpdatedValueAxisHandler : RequestHandler<GetUpdatedValueAxisRequest, GetUpdatedValueAxisResponse>
    {
        public override GetUpdatedValueAxisResponse HandleRequest(GetUpdatedValueAxisRequest request)
        {
            ValueAxisCollectionEditor.ViewModel viewModel = (ValueAxisCollectionEditor.ViewModel)request.ViewModel;
            // Index is not range-checked here; GetItem decides what happens for a bad index.
            ValueAxisItemData updatedItem = viewModel.GetItem(request.Index);
            return new GetUpdatedValueAxisResponse(updatedItem);
        }
    }
}
