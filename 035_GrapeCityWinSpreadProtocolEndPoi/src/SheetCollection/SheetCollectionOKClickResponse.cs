/*
 * An empty reply to the sheet OK click that carries no properties, so only completion is reported.
 */
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.SheetCollection
{
    /// <summary>
    /// ダイアログのOKボタンがクリックされた際のレスポンス。
    /// </summary>
    public class SheetCollectionOKClickResponse : Response.Empty
    {
        /// <summary>
        /// Single cached instance; the private constructor prevents other local instances.
        /// </summary>
        public static SheetCollectionOKClickResponse Empty { get; } = new SheetCollectionOKClickResponse();

        private SheetCollectionOKClickResponse() { }
        public SheetCollectionOKClickResponse(IDataPipeReader reader) : base(reader) { }
    }
}
