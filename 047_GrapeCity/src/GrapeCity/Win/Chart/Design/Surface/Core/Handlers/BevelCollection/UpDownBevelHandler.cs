/*
 * Holds two handlers for the bevel editor, one for MoveUp and one for MoveDown. Each casts the
 * request's view model to the bevel view model, passes on the request's index, and returns an
 * empty response. MoveUp needs an index from 1 to Count-1, and MoveDown one from 0 to Count-2.
 */
using GrapeCity.Win.Chart.Design.Surface.Core.Editors;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using GrapeCity.Win.Spread.Protocol.Endpoints.BevelCollection;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers.BevelCollection
{
    [ExportRequestHandler("FarPoint.Win.Chart.Design.BevelCollectionEditor/MoveUp")]
    internal class MoveUpBevelHandler : RequestHandler<MoveUpBevelRequest, MoveUpBevelResponse>
    {
        public override MoveUpBevelResponse HandleRequest(MoveUpBevelRequest request)
        {
            var collection = (BevelCollectionEditor.ViewModel)request.ViewModel;
            collection.MoveUp(request.Index);

            return MoveUpBevelResponse.Empty;
        }
    }

    /// <summary>
    /// The index here is that of the item that moves down, so index 0 moves the first item to
    /// second place.
    /// </summary>
    [ExportRequestHandler("FarPoint.Win.Chart.Design.BevelCollectionEditor/MoveDown")]
    internal class MoveDownBevelHandler : RequestHandler<MoveDownBevelRequest, MoveDownBevelResponse>
    {
        public override MoveDownBevelResponse HandleRequest(MoveDownBevelRequest request)
        {
            var collection = (BevelCollectionEditor.ViewModel)request.ViewModel;
            collection.MoveDown(request.Index);

            return MoveDownBevelResponse.Empty;
        }
    }
}
