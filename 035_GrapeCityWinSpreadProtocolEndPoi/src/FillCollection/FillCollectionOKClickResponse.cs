/*
 * Models the payload-free reply to the fill OK click. Its constructor is private, so the sending
 * side can only use the static Empty instance, while the reader constructor rebuilds the reply on
 * receipt.
 */
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.FillCollection
{
    public class FillCollectionOKClickResponse : Response.Empty
    {
        private FillCollectionOKClickResponse() { }

        public FillCollectionOKClickResponse(IDataPipeReader reader) : base(reader) { }

        public static FillCollectionOKClickResponse Empty { get; } = new FillCollectionOKClickResponse();
    }
}
