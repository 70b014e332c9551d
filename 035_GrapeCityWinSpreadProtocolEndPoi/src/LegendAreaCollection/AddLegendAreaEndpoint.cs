/*
 * Declares the protocol endpoint for adding a legend area item. It only supplies the endpoint name
 * and the factories that rebuild AddLegendAreaRequest and AddLegendAreaResponse from a data pipe
 * reader. Because of Shared, one instance serves every lookup in its System.Composition container.
 */
using System;
using System.Composition;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.LegendAreaCollection
{
    [ExportEndpoint]
    [Shared]
    public class AddLegendAreaEndpoint : Endpoint<AddLegendAreaRequest, AddLegendAreaResponse>
    {
        public override String Name => "FarPoint.Win.Chart.Design.LegendAreaCollectionEditor/AddItem";

        protected override AddLegendAreaRequest CreateRequest(IDataPipeReader reader)
            => new AddLegendAreaRequest(reader);

        protected override AddLegendAreaResponse CreateResponse(IDataPipeReader reader)
            => new AddLegendAreaResponse(reader);
    }
}
