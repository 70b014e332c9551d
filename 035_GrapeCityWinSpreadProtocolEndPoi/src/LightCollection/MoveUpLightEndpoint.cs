/*
 * Declares the shared, exported endpoint for the light move-up call. It supplies only the endpoint
 * name and the factories that rebuild MoveUpLightRequest and MoveUpLightResponse from a data pipe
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
    public class MoveUpLightEndpoint : Endpoint<MoveUpLightRequest, MoveUpLightResponse>
    {
        public override String Name => "FarPoint.Win.Chart.Design.LightEditor/MoveUp";

        protected override MoveUpLightRequest CreateRequest(IDataPipeReader reader)
            => new MoveUpLightRequest(reader);

        protected override MoveUpLightResponse CreateResponse(IDataPipeReader reader) 
            => new MoveUpLightResponse(reader);
    }
}
