/*
 * Declares the shared, exported endpoint for removing a line item. It supplies only the endpoint
 * name and the factories that rebuild RemoveLineRequest and RemoveLineResponse from a data pipe
 * reader.
 */
using System;
using System.Composition;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.LineCollection
{
    [ExportEndpoint]
    [Shared]
    public class RemoveLineEndpoint : Endpoint<RemoveLineRequest, RemoveLineResponse>
    {
        public override String Name => "FarPoint.Win.Chart.Design.LineCollectionEditor/RemoveItem";

        protected override RemoveLineRequest CreateRequest(IDataPipeReader reader)
            => new RemoveLineRequest(reader);

        protected override RemoveLineResponse CreateResponse(IDataPipeReader reader)
            => new RemoveLineResponse(reader);
    }
}
