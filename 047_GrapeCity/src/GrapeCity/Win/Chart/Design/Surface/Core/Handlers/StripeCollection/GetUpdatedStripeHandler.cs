/*
 * Fetches the StripeItemData at the request's Index from the stripe collection editor's view model
 * and returns it in the response.
 */
using GrapeCity.Win.Chart.Design.Surface.Core.Editors;
using GrapeCity.Win.Spread.Protocol.Endpoints;
using GrapeCity.Win.Spread.Protocol.Endpoints.StripeCollection;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers.StripeCollection
{
    [ExportRequestHandler("FarPoint.Win.Chart.Design.StripeCollectionEditor/GetUpdatedItem")]
    internal class GetUpdatedStripeHandler : RequestHandler<GetUpdatedStripeRequest, GetUpdatedStripeResponse>
    {
        public override GetUpdatedStripeResponse HandleRequest(GetUpdatedStripeRequest request)
        {
            StripeCollectionEditor.ViewModel viewModel = (StripeCollectionEditor.ViewModel)request.ViewModel;
            // Index is passed through without a range check here, so out-of-range handling is left
            // to the view model's GetItem.
            StripeItemData updatedItem = viewModel.GetItem(request.Index);
            return new GetUpdatedStripeResponse(updatedItem);
        }
    }
}
