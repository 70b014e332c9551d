/*
 * Models the empty reply to the group info OK click. Its private constructor leaves the static
 * Empty instance as the only sending-side object, while the reader constructor rebuilds the reply
 * on receipt.
 */
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.GroupInfoCollection
{
    public class GroupInfoCollectionOKClickResponse : Response.Empty
    {
        private GroupInfoCollectionOKClickResponse() { }

        public GroupInfoCollectionOKClickResponse(IDataPipeReader reader) : base(reader) { }

        public static GroupInfoCollectionOKClickResponse Empty { get; } = new GroupInfoCollectionOKClickResponse();
    }
}
