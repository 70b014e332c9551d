/*
 * Registers the remove-item endpoint of a line series collection editor, binding
 * RemoveLineSeriesRequest to RemoveLineSeriesResponse and building each from a data pipe reader.
 */
using System.Composition;
using GrapeCity.Win.Spread.Protocol.Endpoints.LineSeriesCollection;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.LineSeriesCollection
{
    /// <summary>
    /// Exported for discovery and shared, so all imports receive one instance.
    /// </summary>
    [ExportEndpoint]
    [Shared]
    public class RemoveLineSeriesEndpoint : Endpoint<RemoveLineSeriesRequest, RemoveLineSeriesResponse>
    {
        public override string Name => "FarPoint.Win.Chart.Design.LineSeriesCollectionEditor/RemoveItem";
        
        protected override RemoveLineSeriesRequest CreateRequest(IDataPipeReader reader) =>
            new RemoveLineSeriesRequest(reader);
        
        protected override RemoveLineSeriesResponse CreateResponse(IDataPipeReader reader) =>
            new RemoveLineSeriesResponse(reader);
    }
}
