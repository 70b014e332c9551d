/*
 * Registers the move-down endpoint of a line collection editor, linking MoveDownLineRequest to
 * MoveDownLineResponse and building each from a data pipe reader.
 */
using System.Composition;
using GrapeCity.Win.Spread.Protocol.Endpoints.LineCollection;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.LineCollection
{
    /// <summary>
    /// Exported for discovery and shared, so the host creates one instance.
    /// </summary>
    [ExportEndpoint]
    [Shared]
    public class MoveDownLineEndpoint : Endpoint<MoveDownLineRequest, MoveDownLineResponse>
    {
        public override string Name => "FarPoint.Win.Chart.Design.LineCollectionEditor/MoveDown";
        
        protected override MoveDownLineRequest CreateRequest(IDataPipeReader reader) =>
            new MoveDownLineRequest(reader);
        
        protected override MoveDownLineResponse CreateResponse(IDataPipeReader reader) =>
            new MoveDownLineResponse(reader);
    }
}
