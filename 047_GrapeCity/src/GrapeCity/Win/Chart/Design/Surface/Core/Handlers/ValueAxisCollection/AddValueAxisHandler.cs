/*
 * Handles the value axis collection editor's AddItem request. The request's view model adds an
 * item, and the ValueAxisItemData it hands back is returned in the response.
 */
using GrapeCity.Win.Chart.Design.Surface.Core.Editors;
using GrapeCity.Win.Spread.Protocol.Endpoints;
using GrapeCity.Win.Spread.Protocol.Endpoints.ValueAxisCollection;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers.ValueAxisCollection
{
    [ExportRequestHandler("FarPoint.Win.Chart.Design.ValueAxisCollectionEditor/AddItem")]
    internal class AddValueAxisHandler : RequestHandler<AddValueAxisRequest, AddValueAxisResponse>
    {
        public override AddValueAxisResponse HandleRequest(AddValueAxisRequest request)
        {
            // A view model of another type makes this explicit cast throw InvalidCastException.
            ValueAxisCollectionEditor.ViewModel viewModel = (ValueAxisCollectionEditor.ViewModel)request.ViewModel;
            ValueAxisItemData result = viewModel.AddItem();
            return new AddValueAxisResponse(result);
        }
    }
}
