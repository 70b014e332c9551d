/*
 * Registers the get-items endpoint of a line collection editor, linking GetLineCollectionRequest
 * to GetLineCollectionResponse and rebuilding both from a data pipe reader.
 */
using System.Composition;
using GrapeCity.Win.Spread.Protocol.Endpoints.LineCollection;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.LineCollection
{
    /// <summary>
    /// Marks the class for export so the composition host can discover the endpoint.
    /// </summary>
    [ExportEndpoint]
    [Shared]
    public class GetLineCollectionEndpoint : Endpoint<GetLineCollectionRequest, GetLineCollectionResponse>
    {
        public override string Name => "FarPoint.Win.Chart.Design.LineCollectionEditor/GetItems";
        
        protected override GetLineCollectionRequest CreateRequest(IDataPipeReader reader) =>
            new GetLineCollectionRequest(reader);
        
        protected override GetLineCollectionResponse CreateResponse(IDataPipeReader reader) =>
            new GetLineCollectionResponse(reader);
    }
}
