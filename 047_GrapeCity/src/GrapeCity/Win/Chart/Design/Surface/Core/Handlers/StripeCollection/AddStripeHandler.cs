/*
 * Handles the stripe collection editor's AddItem request. The view model carried in the request
 * adds an item, and the StripeItemData it returns goes back in the response.
 */
using GrapeCity.Win.Chart.Design.Surface.Core.Editors;
using GrapeCity.Win.Spread.Protocol.Endpoints;
using GrapeCity.Win.Spread.Protocol.Endpoints.StripeCollection;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers.StripeCollection
{
    [ExportRequestHandler("FarPoint.Win.Chart.Design.StripeCollectionEditor/AddItem")]
    internal class AddStripeHandler : RequestHandler<AddStripeRequest, AddStripeResponse>
    {
        public override AddStripeResponse HandleRequest(AddStripeRequest request)
        {
            // The explicit cast throws if the request holds a different view model type.
            StripeCollectionEditor.ViewModel viewModel = (StripeCollectionEditor.ViewModel)request.ViewModel;
            StripeItemData result = viewModel.AddItem();
            return new AddStripeResponse(result);
        }
    }
}
