/*
 * Handles the AddItem request for the bevel editor. It casts the request's view model to
 * BevelCollectionEditor.ViewModel, appends a bevel of the named type to the working list, and
 * returns that item's data. Any other view model type makes the cast throw.
 */
using GrapeCity.Win.Chart.Design.Surface.Core.Editors;
using GrapeCity.Win.Spread.Protocol.Endpoints;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using GrapeCity.Win.Spread.Protocol.Endpoints.BevelCollection;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers.BevelCollection
{
    [ExportRequestHandler("FarPoint.Win.Chart.Design.BevelCollectionEditor/AddItem")]
    internal class AddBevelHandler : RequestHandler<AddBevelRequest, AddBevelResponse>
    {
        public override AddBevelResponse HandleRequest(AddBevelRequest request)
        {
            var collection = (BevelCollectionEditor.ViewModel)request.ViewModel;
            var data = collection.AddItem(request.Type);

            return new AddBevelResponse(data);
        }
    }
}
