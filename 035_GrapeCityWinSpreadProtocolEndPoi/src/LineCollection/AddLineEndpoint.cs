/*
 * Registers the add-item endpoint of a line collection editor, pairing AddLineRequest with
 * AddLineResponse and rebuilding each from an incoming data pipe reader.
 */
using System.Composition;
using GrapeCity.Win.Spread.Protocol.Endpoints.LineCollection;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.LineCollection
{
    /// <summary>
    /// [Shared] makes the composition container give every import the same instance.
    /// </summary>
    [ExportEndpoint]
    [Shared]
    public class AddLineEndpoint : Endpoint<AddLineRequest, AddLineResponse>
    {
        public override string Name => "FarPoint.Win.Chart.Design.LineCollectionEditor/AddItem";
        
        protected override AddLineRequest CreateRequest(IDataPipeReader reader) =>
            new AddLineRequest(reader);
        
        protected override AddLineResponse CreateResponse(IDataPipeReader reader) =>
            new AddLineResponse(reader);
    }
}
