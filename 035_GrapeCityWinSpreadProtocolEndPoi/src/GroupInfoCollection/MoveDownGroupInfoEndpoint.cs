/*
 * Exports the shared endpoint that moves a group info item down. Its request carries the view
 * model and an index, and its response carries nothing, with both rebuilt from a data pipe reader.
 */
using System.Composition;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.GroupInfoCollection
{
    [Shared]
    [ExportEndpoint]
    public class MoveDownGroupInfoEndpoint : Endpoint<MoveDownGroupInfoRequest, MoveDownGroupInfoResponse>
    {
        public override string Name => "FarPoint.Win.Spread.Design.GroupInfoCollectionEditor/MoveDown";

        protected override MoveDownGroupInfoRequest CreateRequest(IDataPipeReader reader)
            => new MoveDownGroupInfoRequest(reader);

        protected override MoveDownGroupInfoResponse CreateResponse(IDataPipeReader reader)
            => new MoveDownGroupInfoResponse(reader);
    }
}
