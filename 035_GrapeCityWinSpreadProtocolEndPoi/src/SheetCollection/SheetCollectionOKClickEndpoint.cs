/*
 * Registers the sheet collection editor's OK button operation. It has the same request and
 * response shape as the Cancel endpoint: the view model goes in, and an empty reply comes back.
 */
using System.Composition;
using Microsoft.DotNet.DesignTools.Protocol;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.SheetCollection
{
    /// <summary>
    /// ダイアログのOKボタンがクリックされた際のエンドポイント。
    /// </summary>
    [Shared]
    [ExportEndpoint]
    public class SheetCollectionOKClickEndpoint : Endpoint<SheetCollectionOKClickRequest, SheetCollectionOKClickResponse>
    {
        /// <summary>
        /// Callers must send exactly this string to reach this operation.
        /// </summary>
        public override string Name => "FarPoint.Win.Spread.Design.SheetCollectionEditor/SheetCollectionOKClick";
        protected override SheetCollectionOKClickRequest CreateRequest(IDataPipeReader reader) => new SheetCollectionOKClickRequest(reader);
        protected override SheetCollectionOKClickResponse CreateResponse(IDataPipeReader reader) => new SheetCollectionOKClickResponse(reader);
    }
}
