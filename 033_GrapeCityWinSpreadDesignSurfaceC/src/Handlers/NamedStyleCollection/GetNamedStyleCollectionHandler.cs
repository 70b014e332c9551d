/*
 * Answers the named style editor's GetItems request with the array of item data that the view
 * model builds, passed to the response without change.
 */
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using static GrapeCity.Win.Spread.Design.Surface.Core.Editors.NamedStyleCollectionEditor;
using GrapeCity.Win.Spread.Protocol.Endpoints.NamedStyleCollection;
using GrapeCity.Win.Spread.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Design.Surface.Core.Handlers.NamedStyleCollection
{
    [ExportRequestHandler("FarPoint.Win.Spread.Design.NamedStyleCollectionEditor/GetItems")]
    internal class GetNamedStyleCollectionHandler : RequestHandler<GetNamedStyleCollectionRequest, GetNamedStyleCollectionResponse>
    {
        public override GetNamedStyleCollectionResponse HandleRequest(GetNamedStyleCollectionRequest request)
        {
            var viewModel = (ViewModel)request.ViewModel;
            // Whatever GetItems returns is wrapped as is, including null or an empty array;
            // nothing is filtered or copied here.
            NamedStyleItemData[] data = viewModel.GetItems();

            return new GetNamedStyleCollectionResponse(data);

        }
    }
}
