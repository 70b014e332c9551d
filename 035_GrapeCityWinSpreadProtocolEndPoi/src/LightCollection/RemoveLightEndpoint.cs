/*
 * Declares the shared, exported endpoint for removing a light item. It supplies only the endpoint
 * name and the factories that rebuild RemoveLightRequest and RemoveLightResponse from a data pipe
 * reader.
 */
using System;
using System.Composition;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.LightCollection
{
    [ExportEndpoint]
    [Shared]
    public class RemoveLightEndpoint : Endpoint<RemoveLightRequest, RemoveLightResponse>
    {
        public override String Name => "FarPoint.Win.Chart.Design.LightEditor/RemoveItem";

        protected override RemoveLightRequest CreateRequest(IDataPipeReader reader)
            => new RemoveLightRequest(reader);

        protected override RemoveLightResponse CreateResponse(IDataPipeReader reader)
            => new RemoveLightResponse(reader);
    }
}
