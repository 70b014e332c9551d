/*
 * Registers the editor operation that returns a SheetItemData for the item at an index given in
 * the request. The request and the response are each rebuilt from a data pipe reader.
 */
namespace GrapeCity.Win.Spread.Protocol.Endpoints.SheetCollection
{
    using System.Composition;
    using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
    using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

    [Shared]
    [ExportEndpoint]
    public class GetUpdatedSheetItemEndpoint : Endpoint<GetUpdatedSheetItemRequest, GetUpdatedSheetItemResponse>
    {
        /// <summary>
        /// Both ends look the endpoint up by this exact string, so a changed string no longer
        /// matches.
        /// </summary>
        public override string Name => "FarPoint.Win.Spread.Design.SheetCollectionEditor/GetUpdatedSheetItem";

        protected override GetUpdatedSheetItemRequest CreateRequest(IDataPipeReader reader) => new GetUpdatedSheetItemRequest(reader);

        protected override GetUpdatedSheetItemResponse CreateResponse(IDataPipeReader reader) => new GetUpdatedSheetItemResponse(reader);
    }
}
