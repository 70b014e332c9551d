/*
 * Moves the stripe at the request's Index down by calling the view model's MoveDown. It answers
 * with the shared empty response, since no data goes back.
 */
using GrapeCity.Win.Chart.Design.Surface.Core.Editors;
using GrapeCity.Win.Spread.Protocol.Endpoints;
using GrapeCity.Win.Spread.Protocol.Endpoints.StripeCollection;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers.StripeCollection
{
    [ExportRequestHandler("FarPoint.Win.Chart.Design.StripeCollectionEditor/MoveDown")]
    internal class MoveDownStripeHandler : RequestHandler<MoveDownStripeRequest, MoveDownStripeResponse>
    {
        public override MoveDownStripeResponse HandleRequest(MoveDownStripeRequest request)
        {
            StripeCollectionEditor.ViewModel viewModel = (StripeCollectionEditor.ViewModel)request.ViewModel;
            // No bounds check happens here; the index reaches MoveDown exactly as received.
            viewModel.MoveDown(request.Index);
            return MoveDownStripeResponse.Empty;
        }
    }
}
