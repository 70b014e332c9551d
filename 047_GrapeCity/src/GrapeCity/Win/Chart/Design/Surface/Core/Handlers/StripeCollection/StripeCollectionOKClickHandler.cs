/*
 * Forwards the stripe collection editor's OK click to the view model's OKClick and replies with
 * the shared empty response. Any effect of the click comes from the view model.
 */
using GrapeCity.Win.Chart.Design.Surface.Core.Editors;
using GrapeCity.Win.Spread.Protocol.Endpoints;
using GrapeCity.Win.Spread.Protocol.Endpoints.StripeCollection;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers.StripeCollection
{
    [ExportRequestHandler("FarPoint.Win.Chart.Design.StripeCollectionEditor/StripeCollectionOKClick")]
    internal class StripeCollectionOKClickHandler : RequestHandler<StripeCollectionOKClickRequest, StripeCollectionOKClickResponse>
    {
        public override StripeCollectionOKClickResponse HandleRequest(StripeCollectionOKClickRequest request)
        {
            // The explicit cast throws if the request carries a view model that is not
            // StripeCollectionEditor.ViewModel.
            StripeCollectionEditor.ViewModel viewModel = (StripeCollectionEditor.ViewModel)request.ViewModel;
            viewModel.OKClick();
            return StripeCollectionOKClickResponse.Empty;
        }
    }
}
