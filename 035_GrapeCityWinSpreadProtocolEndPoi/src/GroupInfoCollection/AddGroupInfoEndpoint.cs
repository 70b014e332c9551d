/*
 * Exports the shared endpoint for adding an item in the group info collection editor. Its request
 * carries the view model and its response carries the new GroupInfoItemData, and both are rebuilt
 * from a data pipe reader.
 */
using System.Composition;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.GroupInfoCollection
{
    [Shared]
    [ExportEndpoint]
    public class AddGroupInfoEndpoint : Endpoint<AddGroupInfoRequest, AddGroupInfoResponse>
    {
        public override string Name => "FarPoint.Win.Spread.Design.GroupInfoCollectionEditor/AddItem";

        protected override AddGroupInfoRequest CreateRequest(IDataPipeReader reader)
            => new AddGroupInfoRequest(reader);

        protected override AddGroupInfoResponse CreateResponse(IDataPipeReader reader)
            => new AddGroupInfoResponse(reader);
    }
}
