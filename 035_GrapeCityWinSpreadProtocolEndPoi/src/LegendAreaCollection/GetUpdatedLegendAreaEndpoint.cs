/*
 * Declares the shared, exported endpoint for fetching one updated legend area item by position.
 * Like its siblings, it only supplies the endpoint name and the factories that rebuild
 * GetUpdatedLegendAreaRequest and GetUpdatedLegendAreaResponse from a data pipe.
 */
using System;
using System.Composition;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.LegendAreaCollection
{
    [ExportEndpoint]
    [Shared]
    public class GetUpdatedLegendAreaEndpoint : Endpoint<GetUpdatedLegendAreaRequest, GetUpdatedLegendAreaResponse>
    {
        public override String Name => "FarPoint.Win.Chart.Design.LegendAreaCollectionEditor/GetUpdatedItem";

        protected override GetUpdatedLegendAreaRequest CreateRequest(IDataPipeReader reader) 
            => new GetUpdatedLegendAreaRequest(reader);

        protected override GetUpdatedLegendAreaResponse CreateResponse(IDataPipeReader reader)
            => new GetUpdatedLegendAreaResponse(reader);
    }
}
