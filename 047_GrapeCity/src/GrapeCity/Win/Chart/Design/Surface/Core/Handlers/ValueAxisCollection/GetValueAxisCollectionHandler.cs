/*
 * Returns all value axes of the value axis collection editor. It asks the request's view model for
 * its items as a ValueAxisItemData array and places that array in the response.
 */
using GrapeCity.Win.Chart.Design.Surface.Core.Editors;
using GrapeCity.Win.Spread.Protocol.Endpoints;
using GrapeCity.Win.Spread.Protocol.Endpoints.ValueAxisCollection;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers.ValueAxisCollection
{
    [ExportRequestHandler("FarPoint.Win.Chart.Design.ValueAxisCollectionEditor/GetItems")]
    internal class GetValueAxisCollectionHandler : RequestHandler<GetValueAxisCollectionRequest, GetValueAxisCollectionResponse>
    {
        public override GetValueAxisCollectionResponse HandleRequest(GetValueAxisCollectionRequest request)
        {
            // The handler holds no fields, so each call depends only on the view model delivered
            // with the request.
            ValueAxisCollectionEditor.ViewModel viewModel = (ValueAxisCollectionEditor.ViewModel)request.ViewModel;
            ValueAxisItemData[] items = viewModel.GetItems();
            return new GetValueAxisCollectionResponse(items);
        }
    }
}
