/*
 * Handles the GetUpdatedItem request for the bevel editor by returning data for the single
 * working-list item at the request's index, which must be in range.
 */
using GrapeCity.Win.Chart.Design.Surface.Core.Editors;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using GrapeCity.Win.Spread.Protocol.Endpoints.BevelCollection;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers.BevelCollection
{
    [ExportRequestHandler("FarPoint.Win.Chart.Design.BevelCollectionEditor/GetUpdatedItem")]
    internal class GetUpdatedBevelHandler : RequestHandler<GetUpdatedBevelRequest, GetUpdatedBevelResponse>
    {
        public override GetUpdatedBevelResponse HandleRequest(GetUpdatedBevelRequest request)
        {
            var collection = (BevelCollectionEditor.ViewModel)request.ViewModel;
            var items = collection.GetItem(request.Index);

            return new GetUpdatedBevelResponse(items);
        }
    }
}
