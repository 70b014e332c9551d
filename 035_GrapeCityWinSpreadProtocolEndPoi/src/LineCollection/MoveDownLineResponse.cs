/*
 * Holds no data; callers use the single Empty instance, since the parameterless constructor is
 * private.
 */
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.LineCollection
{
    public class MoveDownLineResponse : Response.Empty
    {
        public static MoveDownLineResponse Empty { get; } = new MoveDownLineResponse();
        private MoveDownLineResponse() {}
        
        public MoveDownLineResponse(IDataPipeReader reader) : base(reader) {}
    }
}
