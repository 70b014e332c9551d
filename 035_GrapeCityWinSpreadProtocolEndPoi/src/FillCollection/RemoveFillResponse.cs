/*
 * Field-free reply to fill removal; senders reuse the static Empty instance, and the reader
 * constructor rebuilds it.
 */
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.FillCollection
{
    public class RemoveFillResponse : Response.Empty
    {
        private RemoveFillResponse() { }
        public static RemoveFillResponse Empty { get; } = new RemoveFillResponse();
        public RemoveFillResponse(IDataPipeReader reader) : base(reader) { }
    }
}
