/*
 * An empty reply to the sheet Cancel click that carries no properties, only the fact that the call
 * returned.
 */
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.SheetCollection
{
    /// <summary>
    /// ダイアログのキャンセルボタンがクリックされた際のレスポンス。
    /// </summary>
    public class SheetCollectionCancelClickResponse : Response.Empty
    {
        /// <summary>
        /// Cached instance; the private constructor blocks other local instances.
        /// </summary>
        public static SheetCollectionCancelClickResponse Empty { get; } = new SheetCollectionCancelClickResponse();

        private SheetCollectionCancelClickResponse() { }
        public SheetCollectionCancelClickResponse(IDataPipeReader reader) : base(reader) { }
    }
}
