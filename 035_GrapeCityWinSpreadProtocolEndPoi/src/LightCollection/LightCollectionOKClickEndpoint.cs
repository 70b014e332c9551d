/*
 * Declares the shared, exported endpoint for the light editor's OK action. It supplies only the
 * endpoint name and the factories that rebuild LightCollectionOKClickRequest and
 * LightCollectionOKClickResponse from a data pipe reader.
 */
using System;
using System.Composition;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.LightCollection
{
    [ExportEndpoint]
    [Shared]
    public class LightCollectionOKClickEndpoint : Endpoint<LightCollectionOKClickRequest, LightCollectionOKClickResponse>
    {
        public override String Name => "FarPoint.Win.Chart.Design.LightEditor/LightCollectionOKClick";

        protected override LightCollectionOKClickRequest CreateRequest(IDataPipeReader reader)
            => new LightCollectionOKClickRequest(reader);

        protected override LightCollectionOKClickResponse CreateResponse(IDataPipeReader reader)
            => new LightCollectionOKClickResponse(reader);
    }
}
