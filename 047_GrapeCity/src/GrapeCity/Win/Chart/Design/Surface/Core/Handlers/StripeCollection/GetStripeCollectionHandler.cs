/*
 * Returns every stripe in the stripe collection editor. It asks the request's view model for its
 * items as a StripeItemData array and wraps that array in the response.
 */
using GrapeCity.Win.Chart.Design.Surface.Core.Editors;
using GrapeCity.Win.Spread.Protocol.Endpoints;
using GrapeCity.Win.Spread.Protocol.Endpoints.StripeCollection;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers.StripeCollection
{
    [ExportRequestHandler("FarPoint.Win.Chart.Design.StripeCollectionEditor/GetItems")]
    internal class GetStripeCollectionHandler : RequestHandler<GetStripeCollectionRequest, GetStripeCollectionResponse>
    {
        public override GetStripeCollectionResponse HandleRequest(GetStripeCollectionRequest request)
        {
            // The handler keeps no state of its own; each call works on whatever view model the
            // request carries.
            StripeCollectionEditor.ViewModel viewModel = (StripeCollectionEditor.ViewModel)request.ViewModel;
            StripeItemData[] items = viewModel.GetItems();
            return new GetStripeCollectionResponse(items);
        }
    }
}
