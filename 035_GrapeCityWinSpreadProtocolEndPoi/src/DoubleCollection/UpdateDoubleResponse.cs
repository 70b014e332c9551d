/*
 * Field-free reply to update; the private constructor leaves senders the static Empty instance,
 * and the reader constructor handles deserialization.
 */
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.DoubleCollection
{
    public class UpdateDoubleResponse : Response.Empty
    {
        private UpdateDoubleResponse() { }
        public static UpdateDoubleResponse Empty { get; } = new UpdateDoubleResponse();
        public UpdateDoubleResponse(IDataPipeReader reader) : base(reader) { }
    }
}
