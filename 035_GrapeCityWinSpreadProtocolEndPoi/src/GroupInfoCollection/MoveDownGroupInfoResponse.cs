/*
 * Holds no data. The private constructor makes the static Empty instance the only one built
 * locally, and the reader constructor handles incoming replies.
 */
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.GroupInfoCollection
{
    public class MoveDownGroupInfoResponse : Response.Empty
    {
        private MoveDownGroupInfoResponse() { }

        public MoveDownGroupInfoResponse(IDataPipeReader reader) : base(reader) { }

        public static MoveDownGroupInfoResponse Empty { get; } = new MoveDownGroupInfoResponse();
    }
}
