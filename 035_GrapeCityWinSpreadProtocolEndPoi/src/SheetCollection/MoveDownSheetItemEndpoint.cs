/*
 * Registers the move-down operation of the sheet collection editor. It pairs an index-carrying
 * request with a response that has no payload.
 */
namespace GrapeCity.Win.Spread.Protocol.Endpoints.SheetCollection
{
    using System.Composition;
    using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
    using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

    [Shared]
    [ExportEndpoint]
    public class MoveDownSheetItemEndpoint : Endpoint<MoveDownSheetItemRequest, MoveDownSheetItemResponse>
    {
        /// <summary>
        /// The key ends in MoveDown rather than in the class name, so match it exactly as written
        /// instead of deriving it from the type.
        /// </summary>
        public override string Name => "FarPoint.Win.Spread.Design.SheetCollectionEditor/MoveDown";

        protected override MoveDownSheetItemRequest CreateRequest(IDataPipeReader reader) => new MoveDownSheetItemRequest(reader);

        protected override MoveDownSheetItemResponse CreateResponse(IDataPipeReader reader) => new MoveDownSheetItemResponse(reader);
    }
}
