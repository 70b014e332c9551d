/*
 * Carries no payload; a reply is built from the shared Empty instance, because the only public
 * constructor reads from a pipe.
 */
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.LineCollection
{
    public class LineCollectionOKClickResponse : Response.Empty
    {
        public static LineCollectionOKClickResponse Empty { get; } = new LineCollectionOKClickResponse();
        private LineCollectionOKClickResponse() {}
        
        public LineCollectionOKClickResponse(IDataPipeReader reader) : base(reader) {}
    }
}
