/*
 * Declares the shared, exported endpoint for adding a light item. It only supplies the endpoint
 * name and the factories that rebuild AddLightRequest and AddLightResponse from a data pipe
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
    public class AddLightEndpoint : Endpoint<AddLightRequest, AddLightResponse>
    {
        public override String Name => "FarPoint.Win.Chart.Design.LightEditor/AddItem";

        protected override AddLightRequest CreateRequest(IDataPipeReader reader)
            => new AddLightRequest(reader);

        protected override AddLightResponse CreateResponse(IDataPipeReader reader)
            => new AddLightResponse(reader);
    }
}
