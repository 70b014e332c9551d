/*
 * Registers the select-sheet-item operation of the sheet collection editor. Its request names an
 * index, and its response carries no payload.
 */
namespace GrapeCity.Win.Spread.Protocol.Endpoints.SheetCollection
{
    using System.Composition;
    using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
    using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

    [Shared]
    [ExportEndpoint]
    public class SelectedSheetItemEndpoint : Endpoint<SelectedSheetItemRequest, SelectedSheetItemResponse>
    {
        /// <summary>
        /// This exact string is the key both sides use, so renaming it breaks the match.
        /// </summary>
        public override string Name => "FarPoint.Win.Spread.Design.SheetCollectionEditor/SelectedSheetItem";

        protected override SelectedSheetItemRequest CreateRequest(IDataPipeReader reader) => new SelectedSheetItemRequest(reader);

        protected override SelectedSheetItemResponse CreateResponse(IDataPipeReader reader) => new SelectedSheetItemResponse(reader);
    }
}
