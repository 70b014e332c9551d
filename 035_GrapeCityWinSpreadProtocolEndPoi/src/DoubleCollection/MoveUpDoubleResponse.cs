/*
 * Field-free reply to move-up; senders use the static Empty instance, since the parameterless
 * constructor is private, and the reader constructor rebuilds it.
 */
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.DoubleCollection
{
    public class MoveUpDoubleResponse : Response.Empty
    {
        private MoveUpDoubleResponse() { }
        public static MoveUpDoubleResponse Empty { get; } = new MoveUpDoubleResponse();
        public MoveUpDoubleResponse(IDataPipeReader reader) : base(reader) { }
    }
}
