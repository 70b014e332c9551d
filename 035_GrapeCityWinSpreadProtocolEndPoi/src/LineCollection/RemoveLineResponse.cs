/*
 * Payload-free line removal response derived from Response.Empty. Outside the class it comes from
 * the static Empty instance or from the reader constructor.
 */
using System.Composition;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.LineCollection
{
    public class RemoveLineResponse : Response.Empty
    {
        public static RemoveLineResponse Empty { get; } = new RemoveLineResponse();

        private RemoveLineResponse()
        {
        }

        public RemoveLineResponse(IDataPipeReader reader) : base(reader)
        {
        }
    }
}
