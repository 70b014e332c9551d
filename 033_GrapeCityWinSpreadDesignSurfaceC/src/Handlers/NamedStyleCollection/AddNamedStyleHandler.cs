/*
 * Serves the named style editor's AddItem request: the view model adds an item, and the data it
 * returns is sent back in the response.
 */
using static GrapeCity.Win.Spread.Design.Surface.Core.Editors.NamedStyleCollectionEditor;
using GrapeCity.Win.Spread.Protocol.Endpoints.NamedStyleCollection;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Design.Surface.Core.Handlers.NamedStyleCollection
{
    [ExportRequestHandler("FarPoint.Win.Spread.Design.NamedStyleCollectionEditor/AddItem")]
    internal class AddNamedStyleHandler : RequestHandler<AddNamedStyleRequest, AddNamedStyleResponse>
    {
        public override AddNamedStyleResponse HandleRequest(AddNamedStyleRequest request)
        {
            // ViewModel is the nested type of NamedStyleCollectionEditor, brought in by the using
            // static; any other object fails this cast with InvalidCastException.
            var viewModel = (ViewModel)request.ViewModel;
            var data = viewModel.AddItem();

            return new AddNamedStyleResponse(data);
        }
    }
}
