/*
 * Registers the move-down endpoint of a line series collection editor, linking
 * MoveDownLineSeriesRequest to MoveDownLineSeriesResponse and building both from a data pipe
 * reader.
 */
using System.Composition;
using GrapeCity.Win.Spread.Protocol.Endpoints.LineSeriesCollection;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.LineSeriesCollection
{
    /// <summary>
    /// Exported for discovery and shared, giving one instance per composition host.
    /// </summary>
    [ExportEndpoint]
    [Shared]
    public class MoveDownLineSeriesEndpoint : Endpoint<MoveDownLineSeriesRequest, MoveDownLineSeriesResponse>
    {
        public override string Name => "FarPoint.Win.Chart.Design.LineSeriesCollectionEditor/MoveDown";
        
        protected override MoveDownLineSeriesRequest CreateRequest(IDataPipeReader reader) =>
            new MoveDownLineSeriesRequest(reader);
        
        protected override MoveDownLineSeriesResponse CreateResponse(IDataPipeReader reader) =>
            new MoveDownLineSeriesResponse(reader);
    }
}
