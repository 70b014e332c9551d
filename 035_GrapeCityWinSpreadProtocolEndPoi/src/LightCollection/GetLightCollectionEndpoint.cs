/*
 * Declares the shared, exported endpoint for listing the light items. It binds the endpoint name
 * to factories that rebuild GetLightCollectionRequest and GetLightCollectionResponse from a data
 * pipe reader, and System.Composition makes one instance serve its container.
 */
using System;
using System.Composition;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.LightCollection
{
    [ExportEndpoint]
    [Shared]
    public class GetLightCollectionEndpoint : Endpoint<GetLightCollectionRequest, GetLightCollectionResponse>
    {
        public override String Name => "FarPoint.Win.Chart.Design.LightEditor/GetItems";

        protected override GetLightCollectionRequest CreateRequest(IDataPipeReader reader)
            => new GetLightCollectionRequest(reader);

        protected override GetLightCollectionResponse CreateResponse(IDataPipeReader reader)
            => new GetLightCollectionResponse(reader);
    }
}
