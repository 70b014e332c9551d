/*
 * Holds no data. Its private constructor leaves the static Empty instance as the only locally
 * built value, and the reader constructor rebuilds incoming replies.
 */
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.GroupInfoCollection
{
    public class MoveUpGroupInfoResponse : Response.Empty
    {
        private MoveUpGroupInfoResponse() { }

        public MoveUpGroupInfoResponse(IDataPipeReader reader) : base(reader) { }

        public static MoveUpGroupInfoResponse Empty { get; } = new MoveUpGroupInfoResponse();
    }
}
