/*
 * Has no payload; the private constructor leaves the static Empty instance as the one to reply
 * with.
 */
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.LineSeriesCollection
{
    public class MoveUpLineSeriesResponse : Response.Empty
    {
        public static MoveUpLineSeriesResponse Empty { get; } = new MoveUpLineSeriesResponse();
        private MoveUpLineSeriesResponse() {}
        
        public MoveUpLineSeriesResponse(IDataPipeReader reader) : base(reader) {}
    }
}
