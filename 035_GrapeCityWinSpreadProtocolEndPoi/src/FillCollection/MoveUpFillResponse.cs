/*
 * Field-free reply to fill move-up; senders reuse the static Empty instance, and the reader
 * constructor rebuilds it.
 */
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.FillCollection
{
    public class MoveUpFillResponse : Response.Empty
    {
        private MoveUpFillResponse() { }
        public static MoveUpFillResponse Empty { get; } = new MoveUpFillResponse();
        public MoveUpFillResponse(IDataPipeReader reader) : base(reader) { }
    }
}
