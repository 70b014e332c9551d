/*
 * Registers the add-sheet-item operation of the sheet collection editor as a design tools
 * endpoint. It pairs AddSheetItemRequest with AddSheetItemResponse and rebuilds each of them from
 * a data pipe reader.
 */
namespace GrapeCity.Win.Spread.Protocol.Endpoints.SheetCollection
{
    using System.Composition;
    using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
    using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

    [Shared]
    [ExportEndpoint]
    public class AddSheetItemEndpoint : Endpoint<AddSheetItemRequest, AddSheetItemResponse>
    {
        /// <summary>
        /// This string identifies the endpoint on the pipe, so both sides must use exactly the same
        /// text.
        /// </summary>
        public override string Name => "FarPoint.Win.Spread.Design.SheetCollectionEditor/AddSheetItem";

        protected override AddSheetItemRequest CreateRequest(IDataPipeReader reader) => new AddSheetItemRequest(reader);

        protected override AddSheetItemResponse CreateResponse(IDataPipeReader reader) => new AddSheetItemResponse(reader);
    }
}
