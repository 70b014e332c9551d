/*
 * Payload-free move-down response derived from Response.Empty. Code outside the class uses the
 * shared static Empty instance, since the only other public constructor takes a pipe reader.
 */
using System.Composition;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.LightCollection
{
    public class MoveDownLightResponse : Response.Empty
    {
        public static MoveDownLightResponse Empty { get; } = new MoveDownLightResponse();

        private MoveDownLightResponse()
        {
        }

        public MoveDownLightResponse(IDataPipeReader reader) : base(reader)
        {
        }
    }
}
