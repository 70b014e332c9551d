/*
 * Registers the get-updated-item endpoint of a line series collection editor, binding
 * GetUpdatedLineSeriesRequest to GetUpdatedLineSeriesResponse and building each from a data pipe
 * reader.
 */
using System.Composition;
using GrapeCity.Win.Spread.Protocol.Endpoints.LineSeriesCollection;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.LineSeriesCollection
{
    /// <summary>
    /// [ExportEndpoint] marks the class for discovery; [Shared] gives all imports the same
    /// instance.
    /// </summary>
    [ExportEndpoint]
    [Shared]
    public class GetUpdatedLineSeriesEndpoint : Endpoint<GetUpdatedLineSeriesRequest, GetUpdatedLineSeriesResponse>
    {
        public override string Name => "FarPoint.Win.Chart.Design.LineSeriesCollectionEditor/GetUpdatedItem";
        
        protected override GetUpdatedLineSeriesRequest CreateRequest(IDataPipeReader reader) =>
            new GetUpdatedLineSeriesRequest(reader);
        
        protected override GetUpdatedLineSeriesResponse CreateResponse(IDataPipeReader reader) =>
            new GetUpdatedLineSeriesResponse(reader);
    }
}
