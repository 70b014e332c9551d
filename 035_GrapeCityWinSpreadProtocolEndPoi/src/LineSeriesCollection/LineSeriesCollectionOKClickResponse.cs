/*
 * Carries no payload; with the parameterless constructor private, a reply is built from the shared
 * Empty instance.
 */
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.LineSeriesCollection
{
    public class LineSeriesCollectionOKClickResponse : Response.Empty
    {
        public static LineSeriesCollectionOKClickResponse Empty { get; } = new LineSeriesCollectionOKClickResponse();
        private LineSeriesCollectionOKClickResponse() {}
        
        public LineSeriesCollectionOKClickResponse(IDataPipeReader reader) : base(reader) {}
    }
}
