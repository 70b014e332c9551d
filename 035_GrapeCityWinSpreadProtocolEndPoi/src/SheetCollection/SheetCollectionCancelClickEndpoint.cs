/*
 * Registers the sheet collection editor's Cancel button operation. It takes the editor's view
 * model in SheetCollectionCancelClickRequest and answers with a data-free
 * SheetCollectionCancelClickResponse.
 */
using System.Composition;
using Microsoft.DotNet.DesignTools.Protocol;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.SheetCollection
{
    /// <summary>
    /// ダイアログのキャンセルボタンがクリックされた際のエンドポイント。
    /// </summary>
    [Shared]
    [ExportEndpoint]
    public class SheetCollectionCancelClickEndpoint : Endpoint<SheetCollectionCancelClickRequest, SheetCollectionCancelClickResponse>
    {
        /// <summary>
        /// Callers reach this operation by sending this exact string; the OK endpoint's name
        /// differs only in its suffix.
        /// </summary>
        public override string Name => "FarPoint.Win.Spread.Design.SheetCollectionEditor/SheetCollectionCancelClick";
        protected override SheetCollectionCancelClickRequest CreateRequest(IDataPipeReader reader) => new SheetCollectionCancelClickRequest(reader);
        protected override SheetCollectionCancelClickResponse CreateResponse(IDataPipeReader reader) => new SheetCollectionCancelClickResponse(reader);
    }
}
