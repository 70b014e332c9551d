/*
 * Has no payload; the private constructor leaves the static Empty instance as the one to reply
 * with.
 */
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.LineCollection
{
    public class MoveUpLineResponse : Response.Empty
    {
        public static MoveUpLineResponse Empty { get; } = new MoveUpLineResponse();
        private MoveUpLineResponse() {}
        
        public MoveUpLineResponse(IDataPipeReader reader) : base(reader) {}
    }
}
