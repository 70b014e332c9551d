/*
 * Passes the value axis collection editor's OK click to the view model's OKClick and answers with
 * the shared empty response. Whatever the click does is carried out in the view model.
 */
using GrapeCity.Win.Chart.Design.Surface.Core.Editors;
using GrapeCity.Win.Spread.Protocol.Endpoints;
using GrapeCity.Win.Spread.Protocol.Endpoints.ValueAxisCollection;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers.ValueAxisCollection
{
    [ExportRequestHandler("FarPoint.Win.Chart.Design.ValueAxisCollectionEditor/ValueAxisCollectionOKClick")]
    internal class ValueAxisCollectionOKClickHandler : RequestHandler<ValueAxisCollectionOKClickRequest, ValueAxisCollectionOKClickResponse>
    {
        public override ValueAxisCollectionOKClickResponse HandleRequest(ValueAxisCollectionOKClickRequest request)
        {
            // The explicit cast throws InvalidCastException when the request holds something other
            // than ValueAxisCollectionEditor.ViewModel.
            ValueAxisCollectionEditor.ViewModel viewModel = (ValueAxisCollectionEditor.ViewModel)request.ViewModel;
            viewModel.OKClick();
            return ValueAxisCollectionOKClickResponse.Empty;
        }
    }
}
