/*
 * Handles the GetItems request for the bevel editor. It casts the request's view model to the
 * bevel view model and returns data for every item in the working list, in list order.
 */
using GrapeCity.Win.Chart.Design.Surface.Core.Editors;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using GrapeCity.Win.Spread.Protocol.Endpoints.BevelCollection;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers.BevelCollection
{
    [ExportRequestHandler("FarPoint.Win.Chart.Design.BevelCollectionEditor/GetItems")]
    internal class GetBevelCollectionHandler : RequestHandler<GetBevelCollectionRequest, GetBevelCollectionResponse>
    {
        public override GetBevelCollectionResponse HandleRequest(GetBevelCollectionRequest request)
        {
            var collection = (BevelCollectionEditor.ViewModel)request.ViewModel;
            var items = collection.GetItems();

            return new GetBevelCollectionResponse(items);
        }
    }
}
