/*
 * Carries no data; code replying uses the single Empty instance, since the parameterless
 * constructor is private.
 */
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.LineSeriesCollection
{
    public class RemoveLineSeriesResponse : Response.Empty
    {
        public static RemoveLineSeriesResponse Empty { get; } = new RemoveLineSeriesResponse();
        private RemoveLineSeriesResponse() {}
        
        public RemoveLineSeriesResponse(IDataPipeReader reader) : base(reader) {}
    }
}
