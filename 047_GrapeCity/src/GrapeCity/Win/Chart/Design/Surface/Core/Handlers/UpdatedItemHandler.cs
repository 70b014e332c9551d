/*
 * Handles the DoubleCollectionEditor update-item request. It casts the request's view model to the
 * editor's ViewModel, writes the new value at the given index and returns the empty response.
 */
using static GrapeCity.Win.Chart.Design.Surface.Core.Editors.DoubleCollectionEditor;
using GrapeCity.Win.Spread.Protocol.Endpoints.DoubleCollection;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using System;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers
{
    [ExportRequestHandler("FarPoint.Win.Chart.Design.DoubleCollectionEditor/UpdateItem")]
    internal class UpdatedItemHandler : RequestHandler<UpdateDoubleRequest, UpdateDoubleResponse>
    {
        public override UpdateDoubleResponse HandleRequest(UpdateDoubleRequest request)
        {
            var viewmodel = (ViewModel)request.ViewModel;
            viewmodel.UpdateItem(request.Index, request.Value);

            return UpdateDoubleResponse.Empty;
        }
    }
}
