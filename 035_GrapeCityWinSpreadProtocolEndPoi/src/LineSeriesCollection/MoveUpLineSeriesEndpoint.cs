/*
 * Registers the move-up endpoint of a line series collection editor, pairing
 * MoveUpLineSeriesRequest with MoveUpLineSeriesResponse and rebuilding each from a data pipe
 * reader.
 */
using System.Composition;
using GrapeCity.Win.Spread.Protocol.Endpoints.LineSeriesCollection;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.LineSeriesCollection
{
    /// <summary>
    /// Marked for export and shared, so the host creates one instance.
    /// </summary>
    [ExportEndpoint]
    [Shared]
    public class MoveUpLineSeriesEndpoint : Endpoint<MoveUpLineSeriesRequest, MoveUpLineSeriesResponse>
    {
        public override string Name => "FarPoint.Win.Chart.Design.LineSeriesCollectionEditor/MoveUp";
        
        protected override MoveUpLineSeriesRequest CreateRequest(IDataPipeReader reader) =>
            new MoveUpLineSeriesRequest(reader);
        
        protected override MoveUpLineSeriesResponse CreateResponse(IDataPipeReader reader) =>
            new MoveUpLineSeriesResponse(reader);
    }
}
