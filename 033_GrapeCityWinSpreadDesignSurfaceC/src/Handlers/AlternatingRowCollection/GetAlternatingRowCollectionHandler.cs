/*
 * Returns all working items of the alternating-row editor as data in one response.
 */
using GrapeCity.Win.Spread.Design.Surface.Core.Editors;
using GrapeCity.Win.Spread.Protocol.Endpoints.AlternatingRowCollection;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Design.Surface.Core.Handlers.AlternatingRowCollection;

[ExportRequestHandler("FarPoint.Win.Spread.Design.AlternatingRowCollectionEditor/GetItems")]
internal class GetAlternatingRowCollectionHandler : RequestHandler<GetAlternatingRowCollectionRequest, GetAlternatingRowCollectionResponse>
{
    public override GetAlternatingRowCollectionResponse HandleRequest(GetAlternatingRowCollectionRequest request)
    {
        // The cast throws if the request's view model belongs to another editor. An empty working
        // list yields an empty array.
        AlternatingRowCollectionEditor.ViewModel viewModel = (AlternatingRowCollectionEditor.ViewModel)request.ViewModel;
        var data = viewModel.GetItems();

        return new GetAlternatingRowCollectionResponse(data);
    }
}
