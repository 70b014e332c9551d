/*
 * Moves the stripe at the request's Index up through the view model's MoveUp. It replies with the
 * shared empty response because nothing is returned.
 */
using GrapeCity.Win.Chart.Design.Surface.Core.Editors;
using GrapeCity.Win.Spread.Protocol.Endpoints;
using GrapeCity.Win.Spread.Protocol.Endpoints.StripeCollection;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers.StripeCollection
{
    [ExportRequestHandler("FarPoint.Win.Chart.Design.StripeCollectionEditor/MoveUp")]
    internal class MoveUpStripeHandler : RequestHandler<MoveUpStripeRequest, MoveUpStripeResponse>
    {
        public override MoveUpStripeResponse HandleRequest(MoveUpStripeRequest request)
        {
            StripeCollectionEditor.ViewModel viewModel = (StripeCollectionEditor.ViewModel)request.ViewModel;
            // The index is forwarded unchecked, so limits at the first item are up to MoveUp.
            viewModel.MoveUp(request.Index);
            return MoveUpStripeResponse.Empty;
        }
    }
}
