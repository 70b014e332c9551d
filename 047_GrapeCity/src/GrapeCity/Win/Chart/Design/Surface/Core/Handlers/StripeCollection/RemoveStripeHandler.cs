/*
 * Removes the stripe at the request's Index by calling the view model's RemoveItem. It returns the
 * shared empty response, since the client receives no data.
 */
using GrapeCity.Win.Chart.Design.Surface.Core.Editors;
using GrapeCity.Win.Spread.Protocol.Endpoints;
using GrapeCity.Win.Spread.Protocol.Endpoints.StripeCollection;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers.StripeCollection
{
    [ExportRequestHandler("FarPoint.Win.Chart.Design.StripeCollectionEditor/RemoveItem")]
    internal class RemoveStripeHandler : RequestHandler<RemoveStripeRequest, RemoveStripeResponse>
    {
        public override RemoveStripeResponse HandleRequest(RemoveStripeRequest request)
        {
            StripeCollectionEditor.ViewModel viewModel = (StripeCollectionEditor.ViewModel)request.ViewModel;
            // The index goes to RemoveItem as received; this handler does not validate it.
            viewModel.RemoveItem(request.Index);
            return RemoveStripeResponse.Empty;
        }
    }
}
