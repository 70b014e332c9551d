/*
 * Handles RemoveItem for named styles: the view model removes the entry at the request's Index,
 * and an empty response is returned.
 */
using static GrapeCity.Win.Spread.Design.Surface.Core.Editors.NamedStyleCollectionEditor;
using GrapeCity.Win.Spread.Protocol.Endpoints.NamedStyleCollection;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Design.Surface.Core.Handlers.NamedStyleCollection
{
    [ExportRequestHandler("FarPoint.Win.Spread.Design.NamedStyleCollectionEditor/RemoveItem")]
    internal class RemoveNamedStyleHandler : RequestHandler<RemoveNamedStyleRequest, RemoveNamedStyleResponse>
    {
        public override RemoveNamedStyleResponse HandleRequest(RemoveNamedStyleRequest request)
        {
            var viewModel = (ViewModel)request.ViewModel;
            // The Index is forwarded unchanged; if RemoveItem throws, the exception leaves
            // HandleRequest and no response object is built.
            viewModel.RemoveItem(request.Index);

            return RemoveNamedStyleResponse.Empty;
        }
    }
}
