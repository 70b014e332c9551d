/*
 * Registers the sheet-list query of the sheet collection editor. Its request carries the view
 * model, and its response carries an array of SheetItemData.
 */
namespace GrapeCity.Win.Spread.Protocol.Endpoints.SheetCollection
{
    using System.Composition;
    using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
    using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

    [Shared]
    [ExportEndpoint]
    public class GetSheetItemsEndpoint : Endpoint<GetSheetItemsRequest, GetSheetItemsResponse>
    {
        /// <summary>
        /// This identifier is matched across the pipe, so keep it identical on both ends.
        /// </summary>
        public override string Name => "FarPoint.Win.Spread.Design.SheetCollectionEditor/GetSheetItems";

        protected override GetSheetItemsRequest CreateRequest(IDataPipeReader reader) => new GetSheetItemsRequest(reader);

        protected override GetSheetItemsResponse CreateResponse(IDataPipeReader reader) => new GetSheetItemsResponse(reader);
    }
}
