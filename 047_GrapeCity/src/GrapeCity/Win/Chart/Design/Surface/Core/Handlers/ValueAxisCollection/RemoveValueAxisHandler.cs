/*
 * Removes the value axis at the request's Index by calling the view model's RemoveItem. It replies
 * with the shared empty response, since no data goes back.
 */
using GrapeCity.Win.Chart.Design.Surface.Core.Editors;
using GrapeCity.Win.Spread.Protocol.Endpoints;
using GrapeCity.Win.Spread.Protocol.Endpoints.ValueAxisCollection;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers.ValueAxisCollection
{
    [ExportRequestHandler("FarPoint.Win.Chart.Design.ValueAxisCollectionEditor/RemoveItem")]
    internal class RemoveValueAxisHandler : RequestHandler<RemoveValueAxisRequest, RemoveValueAxisResponse>
    {
        public override RemoveValueAxisResponse HandleRequest(RemoveValueAxisRequest request)
        {
            ValueAxisCollectionEditor.ViewModel viewModel = (ValueAxisCollectionEditor.ViewModel)request.ViewModel;
            // RemoveItem receives the index unvalidated, so out-of-range input is handled, or not,
            // by the view model.
            viewModel.RemoveItem(request.Index);
            return RemoveValueAxisResponse.Empty;
        }
    }
}
