/*
 * Declares the shared, exported endpoint that pairs AddBevelRequest with AddBevelResponse under
 * the bevel collection editor's add-item name, and rebuilds each message from a data pipe reader.
 */
using System.Composition;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.BevelCollection
{
    [Shared, ExportEndpoint]
    public class AddBevelEndpoint : Endpoint<AddBevelRequest, AddBevelResponse>
    {
        public override string Name => "FarPoint.Win.Chart.Design.BevelCollectionEditor/AddItem";
        protected override AddBevelRequest CreateRequest(IDataPipeReader reader) => new AddBevelRequest(reader);
        protected override AddBevelResponse CreateResponse(IDataPipeReader reader) => new AddBevelResponse(reader);
    }
}
