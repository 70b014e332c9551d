/*
 * Declares the shared, exported endpoint for fetching one updated light item. Its only members are
 * the endpoint name and the factories that rebuild GetUpdatedLightRequest and
 * GetUpdatedLightResponse from a data pipe reader.
 */
using System;
using System.Composition;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.LightCollection
{
    [ExportEndpoint]
    [Shared]
    public class GetUpdatedLightEndpoint : Endpoint<GetUpdatedLightRequest, GetUpdatedLightResponse>
    {
        public override String Name => "FarPoint.Win.Chart.Design.LightEditor/GetUpdatedItem";

        protected override GetUpdatedLightRequest CreateRequest(IDataPipeReader reader) 
            => new GetUpdatedLightRequest(reader);

        protected override GetUpdatedLightResponse CreateResponse(IDataPipeReader reader)
            => new GetUpdatedLightResponse(reader);
    }
}
