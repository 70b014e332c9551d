/*
 * Field-free reply to fill move-down; senders reuse the static Empty instance, and the reader
 * constructor rebuilds it.
 */
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.FillCollection
{
    public class MoveDownFillResponse : Response.Empty
    {
        private MoveDownFillResponse() { }
        public static MoveDownFillResponse Empty { get; } = new MoveDownFillResponse();
        public MoveDownFillResponse(IDataPipeReader reader) : base(reader) { }
    }
}
