/*
 * Exports the shared endpoint for the group info collection editor's OK click. It pairs a request
 * holding only the view model with an empty response, and it rebuilds each of them from a data
 * pipe reader.
 */
using System.Composition;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.GroupInfoCollection
{
    [Shared]
    [ExportEndpoint]
    public class GroupInfoCollectionOKClickEndpoint : Endpoint<GroupInfoCollectionOKClickRequest, GroupInfoCollectionOKClickResponse>
    {
        public override string Name => "FarPoint.Win.Spread.Design.GroupInfoCollectionEditor/GroupInfoCollectionOKClick";

        protected override GroupInfoCollectionOKClickRequest CreateRequest(IDataPipeReader reader)
            => new GroupInfoCollectionOKClickRequest(reader);

        protected override GroupInfoCollectionOKClickResponse CreateResponse(IDataPipeReader reader)
            => new GroupInfoCollectionOKClickResponse(reader);
    }
}
