/*
 * Holds no data; replies use the single Empty instance, since the parameterless constructor is
 * private.
 */
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.LineSeriesCollection
{
    public class MoveDownLineSeriesResponse : Response.Empty
    {
        public static MoveDownLineSeriesResponse Empty { get; } = new MoveDownLineSeriesResponse();
        private MoveDownLineSeriesResponse() {}
        
        public MoveDownLineSeriesResponse(IDataPipeReader reader) : base(reader) {}
    }
}
