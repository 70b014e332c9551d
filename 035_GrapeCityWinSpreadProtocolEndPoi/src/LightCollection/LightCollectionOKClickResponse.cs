/*
 * Payload-free response for the OK action, derived from Response.Empty. The private constructor
 * means code outside the class reuses the static Empty instance, while the public reader
 * constructor rebuilds it from a pipe.
 */
using System.Composition;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.LightCollection
{
    public class LightCollectionOKClickResponse : Response.Empty
    {
        public static LightCollectionOKClickResponse Empty { get; } = new LightCollectionOKClickResponse();

        private LightCollectionOKClickResponse()
        {
        }

        public LightCollectionOKClickResponse(IDataPipeReader reader) : base(reader)
        {
        }
    }
}
