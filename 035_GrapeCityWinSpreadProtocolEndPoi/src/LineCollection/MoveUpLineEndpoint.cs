/*
 * Registers the move-up endpoint of a line collection editor, pairing MoveUpLineRequest with
 * MoveUpLineResponse and rebuilding them from a data pipe reader.
 */
using System.Composition;
using GrapeCity.Win.Spread.Protocol.Endpoints.LineCollection;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.LineCollection
{
    /// <summary>
    /// Exported and shared, giving one instance per composition host.
    /// </summary>
    [ExportEndpoint]
    [Shared]
    public class MoveUpLineEndpoint : Endpoint<MoveUpLineRequest, MoveUpLineResponse>
    {
        public override string Name => "FarPoint.Win.Chart.Design.LineCollectionEditor/MoveUp";
        
        protected override MoveUpLineRequest CreateRequest(IDataPipeReader reader) =>
            new MoveUpLineRequest(reader);
        
        protected override MoveUpLineResponse CreateResponse(IDataPipeReader reader) =>
            new MoveUpLineResponse(reader);
    }
}
