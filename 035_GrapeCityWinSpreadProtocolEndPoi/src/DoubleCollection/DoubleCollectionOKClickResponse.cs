/*
 * Field-free reply to the OK click: the private constructor leaves senders the static Empty
 * instance, and the reader constructor serves deserialization.
 */
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.DoubleCollection
{
    public class DoubleCollectionOKClickResponse : Response.Empty
    {
        private DoubleCollectionOKClickResponse() { }
        public static DoubleCollectionOKClickResponse Empty { get; } = new DoubleCollectionOKClickResponse();
        public DoubleCollectionOKClickResponse(IDataPipeReader reader) : base(reader) { }
    }
}
