/*
 * Holds no data. Its private constructor makes the static Empty instance the only locally built
 * value, and the reader constructor serves the receiving side.
 */
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.GroupInfoCollection
{
    public class RemoveGroupInfoResponse : Response.Empty
    {
        private RemoveGroupInfoResponse() { }

        public RemoveGroupInfoResponse(IDataPipeReader reader) : base(reader) { }

        public static RemoveGroupInfoResponse Empty { get; } = new RemoveGroupInfoResponse();
    }
}
