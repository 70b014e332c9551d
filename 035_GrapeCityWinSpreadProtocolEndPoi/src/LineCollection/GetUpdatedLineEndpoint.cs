/*
 * Registers the get-updated-item endpoint of a line collection editor, binding
 * GetUpdatedLineRequest to GetUpdatedLineResponse and building each from a data pipe reader.
 */
using System.Composition;
using GrapeCity.Win.Spread.Protocol.Endpoints.LineCollection;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.LineCollection
{
    /// <summary>
    /// Exported and shared, so the composition host creates one instance.
    /// </summary>
    [ExportEndpoint]
    [Shared]
    public class GetUpdatedLineEndpoint : Endpoint<GetUpdatedLineRequest, GetUpdatedLineResponse>
    {
        public override string Name => "FarPoint.Win.Chart.Design.LineCollectionEditor/GetUpdatedItem";
        
        protected override GetUpdatedLineRequest CreateRequest(IDataPipeReader reader) =>
            new GetUpdatedLineRequest(reader);
        
        protected override GetUpdatedLineResponse CreateResponse(IDataPipeReader reader) =>
            new GetUpdatedLineResponse(reader);
    }
}
