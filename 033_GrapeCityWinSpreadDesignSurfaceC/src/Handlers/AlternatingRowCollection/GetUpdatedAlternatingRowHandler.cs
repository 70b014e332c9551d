/*
 * Returns the data for one alternating row, looked up by the request's index in the working list.
 */
using GrapeCity.Win.Spread.Design.Surface.Core.Editors;
using GrapeCity.Win.Spread.Protocol.Endpoints.AlternatingRowCollection;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Design.Surface.Core.Handlers.AlternatingRowCollection;

[ExportRequestHandler("FarPoint.Win.Spread.Design.AlternatingRowCollectionEditor/GetUpdatedItem")]
internal class GetUpdatedAlternatingRowHandler : RequestHandler<GetUpdatedAlternatingRowRequest, GetUpdatedAlternatingRowResponse>
{
    public override GetUpdatedAlternatingRowResponse HandleRequest(GetUpdatedAlternatingRowRequest request)
    {
        AlternatingRowCollectionEditor.ViewModel viewModel = (AlternatingRowCollectionEditor.ViewModel)request.ViewModel;
        // The index must be 0 to Count-1, or the list indexer throws. A new data object is built
        // on every call.
        var data = viewModel.GetItem(request.Index);

        return new GetUpdatedAlternatingRowResponse(data);
    }
}
