/*
 * Payload-free removal response derived from Response.Empty. Outside the class it is reached
 * through the static Empty instance or rebuilt from a pipe reader.
 */
using System.Composition;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.LightCollection
{
    public class RemoveLightResponse : Response.Empty
    {
        public static RemoveLightResponse Empty { get; } = new RemoveLightResponse();

        private RemoveLightResponse()
        {
        }

        public RemoveLightResponse(IDataPipeReader reader) : base(reader)
        {
        }
    }
}
