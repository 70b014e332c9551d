/*
 * Registers the remove-sheet-item operation of the sheet collection editor. It builds the request
 * and the response from a data pipe reader.
 */
namespace GrapeCity.Win.Spread.Protocol.Endpoints.SheetCollection
{
    using System.Composition;
    using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
    using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

    [Shared]
    [ExportEndpoint]
    public class RemoveSheetItemEndpoint : Endpoint<RemoveSheetItemRequest, RemoveSheetItemResponse>
    {
        /// <summary>
        /// Both ends match on this exact string, including its RemoveSheetItem suffix.
        /// </summary>
        public override string Name => "FarPoint.Win.Spread.Design.SheetCollectionEditor/RemoveSheetItem";
        protected override RemoveSheetItemRequest CreateRequest(IDataPipeReader reader) => new RemoveSheetItemRequest(reader);
        protected override RemoveSheetItemResponse CreateResponse(IDataPipeReader reader) => new RemoveSheetItemResponse(reader);
    }
}
