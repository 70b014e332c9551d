/*
 * Field-free reply to remove; the private constructor leaves senders the static Empty instance,
 * and the reader constructor handles deserialization.
 */
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.DoubleCollection
{
    public class RemoveDoubleResponse : Response.Empty
    {
        private RemoveDoubleResponse() { }
        public static RemoveDoubleResponse Empty { get; } = new RemoveDoubleResponse();
        public RemoveDoubleResponse(IDataPipeReader reader) : base(reader) { }
    }
}
