/*
 * Exports the shared endpoint for adding an item in the double collection editor, pairing
 * AddDoubleRequest with AddDoubleResponse and rebuilding both from a data pipe reader.
 */
using System.Composition;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.DoubleCollection
{
    [Shared, ExportEndpoint]
    public class AddDoubleEndpoint : Endpoint<AddDoubleRequest, AddDoubleResponse>
    {
        public override string Name => "FarPoint.Win.Chart.Design.DoubleCollectionEditor/AddItem";
        protected override AddDoubleRequest CreateRequest(IDataPipeReader reader) => new AddDoubleRequest(reader);
        protected override AddDoubleResponse CreateResponse(IDataPipeReader reader) => new AddDoubleResponse(reader);
    }
}
