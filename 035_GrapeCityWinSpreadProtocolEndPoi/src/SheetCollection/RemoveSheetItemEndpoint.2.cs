/*
 * Registers the sheet collection editor's remove-item operation, rebuilding RemoveSheetItemRequest
 * and the data-free RemoveSheetItemResponse from pipe data.
 */
using System.Composition;
using Microsoft.DotNet.DesignTools.Protocol;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.SheetCollection
{
    /// <summary>
    /// シートコレクションの要素削除エンドポイント。
    /// </summary>
    [Shared]
    [ExportEndpoint]
    public class RemoveSheetItemEndpoint : Endpoint<RemoveSheetItemRequest, RemoveSheetItemResponse>
    {
        /// <summary>
        /// This name has a different prefix from the series and plot area endpoints, and callers
        /// must send it exactly.
        /// </summary>
        public override string Name => "FarPoint.Win.Spread.Design.SheetCollectionEditor/RemoveItem";
        protected override RemoveSheetItemRequest CreateRequest(IDataPipeReader reader) => new RemoveSheetItemRequest(reader);
        protected override RemoveSheetItemResponse CreateResponse(IDataPipeReader reader) => new RemoveSheetItemResponse(reader);
    }
}
