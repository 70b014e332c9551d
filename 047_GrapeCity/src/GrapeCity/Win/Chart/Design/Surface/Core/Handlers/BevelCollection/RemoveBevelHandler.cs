/*
 * Handles the RemoveItem request for the bevel editor by removing the working-list item at the
 * request's index. The chart changes only when OK writes the list back.
 */
using GrapeCity.Win.Chart.Design.Surface.Core.Editors;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using GrapeCity.Win.Spread.Protocol.Endpoints.BevelCollection;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers.BevelCollection
{
    [ExportRequestHandler("FarPoint.Win.Chart.Design.BevelCollectionEditor/RemoveItem")]
    internal class RemoveBevelHandler : RequestHandler<RemoveBevelRequest, RemoveBevelResponse>
    {
        public override RemoveBevelResponse HandleRequest(RemoveBevelRequest request)
        {
            var collection = (BevelCollectionEditor.ViewModel)request.ViewModel;
            collection.RemoveItem(request.Index);

            return RemoveBevelResponse.Empty;
        }
    }
}
