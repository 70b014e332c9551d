/*
 * Declares the shared, exported endpoint for the call that returns the legend area items as an
 * array. It binds the endpoint name to factories that rebuild GetLegendAreaCollectionRequest and
 * GetLegendAreaCollectionResponse from a data pipe reader. No other logic lives here.
 */
using System;
using System.Composition;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.LegendAreaCollection
{
    [ExportEndpoint]
    [Shared]
    public class GetLegendAreaCollectionEndpoint : Endpoint<GetLegendAreaCollectionRequest, GetLegendAreaCollectionResponse>
    {
        public override String Name => "FarPoint.Win.Chart.Design.LegendAreaCollectionEditor/GetItems";

        protected override GetLegendAreaCollectionRequest CreateRequest(IDataPipeReader reader)
            => new GetLegendAreaCollectionRequest(reader);

        protected override GetLegendAreaCollectionResponse CreateResponse(IDataPipeReader reader)
            => new GetLegendAreaCollectionResponse(reader);
    }
}
