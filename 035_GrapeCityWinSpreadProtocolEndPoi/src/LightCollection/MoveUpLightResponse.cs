/*
 * Payload-free move-up response derived from Response.Empty. The private constructor leaves the
 * static Empty instance as the way to obtain one outside the class, alongside the reader
 * constructor.
 */
using System.Composition;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.LightCollection
{
    public class MoveUpLightResponse : Response.Empty
    {
        public static MoveUpLightResponse Empty { get; } = new MoveUpLightResponse();

        private MoveUpLightResponse()
        {
        }

        public MoveUpLightResponse(IDataPipeReader reader) : base(reader)
        {
        }
    }
}
