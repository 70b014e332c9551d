/*
 * Answers the string collection editor's GetItems request. It casts the request's view model to
 * StringCollectionEditor.StringCollectionViewModel and returns that model's GetText result as a
 * single string.
 */
using GrapeCity.Win.Chart.Design.Surface.Core.Editors;
using GrapeCity.Win.Spread.Protocol.Endpoints;
using GrapeCity.Win.Spread.Protocol.Endpoints.StringCollection;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers.StringCollection
{
    [ExportRequestHandler("FarPoint.Win.Chart.Design.StringCollectionEditor/GetItems")]
    internal class GetStringCollectionHandler : RequestHandler<GetStringCollectionRequest, GetStringCollectionResponse>
    {
        public override GetStringCollectionResponse HandleRequest(GetStringCollectionRequest request)
        {
            // A view model of any other type makes this explicit cast throw InvalidCastException.
            StringCollectionEditor.StringCollectionViewModel viewModel = (StringCollectionEditor.StringCollectionViewModel)request.ViewModel;
            string s = viewModel.GetText();
            return new GetStringCollectionResponse(s);
        }
    }
}
