/*
 * Handles the OK request for the bevel editor by having the view model write its working list back
 * as the editor's Items, then returns the empty response. Until this call, all edits stay in the
 * working list.
 */
using GrapeCity.Win.Chart.Design.Surface.Core.Editors;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using GrapeCity.Win.Spread.Protocol.Endpoints.BevelCollection;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers.BevelCollection
{
    [ExportRequestHandler("FarPoint.Win.Chart.Design.BevelCollectionEditor/BevelCollectionOKClick")]
    internal class BevelCollectionOKClickHandler : RequestHandler<BevelCollectionOKClickRequest, BevelCollectionOKClickResponse>
    {
        public override BevelCollectionOKClickResponse HandleRequest(BevelCollectionOKClickRequest request)
        {
            var collection = (BevelCollectionEditor.ViewModel)request.ViewModel;
            collection.OKClick();

            return BevelCollectionOKClickResponse.Empty;
        }
    }
}
