/*
 * Handles the alternating-row editor's OK request by committing the working list to the edited
 * collection.
 */
using GrapeCity.Win.Spread.Design.Surface.Core.Editors;
using GrapeCity.Win.Spread.Protocol.Endpoints.AlternatingRowCollection;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Design.Surface.Core.Handlers.AlternatingRowCollection;

[ExportRequestHandler("FarPoint.Win.Spread.Design.AlternatingRowCollectionEditor/AlternatingRowCollectionOKClick")]
internal class AlternatingRowCollectionOKClickHandler : RequestHandler<AlternatingRowCollectionOKClickRequest, AlternatingRowCollectionOKClickResponse>
{
    public override AlternatingRowCollectionOKClickResponse HandleRequest(AlternatingRowCollectionOKClickRequest request)
    {
        // The request's view model must be this editor's ViewModel; any other type throws
        // InvalidCastException.
        AlternatingRowCollectionEditor.ViewModel viewModel = (AlternatingRowCollectionEditor.ViewModel)request.ViewModel;
        viewModel.OKClick();
        // The empty response carries no items back to the caller.
        return AlternatingRowCollectionOKClickResponse.Empty;
    }
}
