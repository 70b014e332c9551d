/*
 * Handles the MoveUp request for named styles: the view model's MoveUp receives the request's
 * Index, and an empty response is returned.
 */
using static GrapeCity.Win.Spread.Design.Surface.Core.Editors.NamedStyleCollectionEditor;
using GrapeCity.Win.Spread.Protocol.Endpoints.NamedStyleCollection;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Design.Surface.Core.Handlers.NamedStyleCollection
{
    /// <summary>
    /// The route key must match the client's key exactly; the NamedStyleCollectionEditor prefix is
    /// what keeps this MoveUp apart from the sheet and smart print MoveUp routes.
    /// </summary>
    [ExportRequestHandler("FarPoint.Win.Spread.Design.NamedStyleCollectionEditor/MoveUp")]
    internal class MoveUpNamedStyleHandler : RequestHandler<MoveUpNamedStyleRequest, MoveUpNamedStyleResponse>
    {
        public override MoveUpNamedStyleResponse HandleRequest(MoveUpNamedStyleRequest request)
        {
            var viewModel = (ViewModel)request.ViewModel;
            viewModel.MoveUp(request.Index);

            return MoveUpNamedStyleResponse.Empty;
        }
    }
}
