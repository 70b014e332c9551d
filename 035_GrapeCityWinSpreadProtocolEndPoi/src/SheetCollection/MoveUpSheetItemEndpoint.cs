/*
 * Registers the move-up operation of the sheet collection editor. It pairs an index-carrying
 * request with a response that has no payload.
 */
namespace GrapeCity.Win.Spread.Protocol.Endpoints.SheetCollection
{
    using System.Composition;
    using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
    using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

    [Shared]
    [ExportEndpoint]
    public class MoveUpSheetItemEndpoint : Endpoint<MoveUpSheetItemRequest, MoveUpSheetItemResponse>
    {
        /// <summary>
        /// The key ends in MoveUp rather than in the class name, so match it exactly as written
        /// instead of deriving it from the type.
        /// </summary>
        public override string Name => "FarPoint.Win.Spread.Design.SheetCollectionEditor/MoveUp";

        protected override MoveUpSheetItemRequest CreateRequest(IDataPipeReader reader) => new MoveUpSheetItemRequest(reader);

        protected override MoveUpSheetItemResponse CreateResponse(IDataPipeReader reader) => new MoveUpSheetItemResponse(reader);
    }
}
