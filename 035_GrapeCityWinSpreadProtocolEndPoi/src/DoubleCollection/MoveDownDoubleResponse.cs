/*
 * Field-free reply to move-down; the private constructor leaves senders the static Empty instance,
 * and the reader constructor serves deserialization.
 */
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.DoubleCollection
{
    public class MoveDownDoubleResponse : Response.Empty
    {
        private MoveDownDoubleResponse() { }
        public static MoveDownDoubleResponse Empty { get; } = new MoveDownDoubleResponse();
        public MoveDownDoubleResponse(IDataPipeReader reader) : base(reader) { }
    }
}
